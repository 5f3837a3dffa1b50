// Stand-in for the engine's WWW download class. file: URLs read the file; http(s) URLs to a loopback host
// (localhost, 127.x, ::1) are fetched with HttpClient; every other host fails with "network unavailable"
// without any network call. A coroutine that yields the WWW resumes once it is done.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

		public string url { get; private set; }
		byte[] data;
		string err;
		Task<(byte[] data, string error)> pending;

		public WWW(string url)
		{
			this.url = url;
			Uri uri;
			if (url != null && url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) && Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				if (File.Exists(uri.LocalPath)) data = File.ReadAllBytes(uri.LocalPath);
				else err = "Couldn't open file " + uri.LocalPath;
			}
			else if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
			{
				if (uri.IsLoopback) pending = Fetch(uri);
				else err = "network unavailable";
			}
			else err = "<url> malformed";
		}

		static async Task<(byte[], string)> Fetch(Uri uri)
		{
			try
			{
				using (HttpResponseMessage r = await client.GetAsync(uri))
				{
					byte[] body = await r.Content.ReadAsByteArrayAsync();
					if (!r.IsSuccessStatusCode) return (body, (int)r.StatusCode + " " + r.ReasonPhrase);
					return (body, null);
				}
			}
			catch (Exception e)
			{
				return (null, e.GetBaseException().Message);
			}
		}

		void Finish()
		{
			if (pending == null) return;
			(byte[] d, string e) = pending.Result;
			pending = null;
			data = d;
			err = e;
		}

		public bool isDone { get { if (pending != null && pending.IsCompleted) Finish(); return pending == null; } }
		public override bool keepWaiting { get { return !isDone; } }

		/// <summary>Reading a result before the download is done waits for it.</summary>
		public string error { get { Finish(); return err; } }
		public byte[] bytes { get { Finish(); return err == null && data != null ? data : new byte[0]; } }

		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(bytes);
				return tex;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }

		public void Dispose()
		{
			pending = null;
			data = null;
		}
	}
}

// Stand-in for the engine's rendering and animation types: Animator, Material, Shader, Renderer, MeshRenderer,
// SpriteRenderer, MeshFilter, Mesh, Sprite, Texture, Texture2D, RenderTexture, Graphics, Camera, Gizmos,
// Rigidbody and ParticleSystem. Nothing is drawn; every value the game sets is kept and can be read back.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string name;
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		/// <summary>
		/// Only an exact match on the short state name counts here. Unity also accepts the
		/// layer-qualified path, such as "Base Layer.Idle".
		/// </summary>
		public bool IsName(string name) { return this.name == name; }
	}

	/// <summary>A played state lasts StandInStateLength seconds of (scaled) game time at speed 1, then the
	/// default state returns. Bool parameters are kept.</summary>
	public class Animator : Behaviour
	{
		[field: SerializeField] public string StandInDefaultState { get; set; } = "Idle";
		[field: SerializeField] public float StandInStateLength { get; set; } = 1f;
		/// <summary>The state entered whenever the object is enabled (the controller's entry state), when set.</summary>
		[field: SerializeField] public string StandInEntryState { get; set; }
		float m_Speed = 1f;
		string state;
		float stateStart, stateOffset;
		readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

		string State { get { return state ?? StandInDefaultState; } }

		void OnEnable()
		{
			if (StandInEntryState != null) StartState(StandInEntryState, 0f);
		}

		float Elapsed()
		{
			return enabled ? stateOffset + (Time.time - stateStart) * m_Speed : stateOffset;
		}

		void Refresh()
		{
			if (state != null && state != StandInDefaultState && Elapsed() >= StandInStateLength)
				StartState(StandInDefaultState, 0f);
		}

		void StartState(string name, float normalizedTime)
		{
			state = name;
			stateStart = Time.time;
			stateOffset = normalizedTime * StandInStateLength;
		}

		public float speed
		{
			get { return m_Speed; }
			set { stateOffset = Elapsed(); stateStart = Time.time; m_Speed = value; }
		}

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		/// <summary>
		/// The layer argument is ignored, because one state is tracked for the whole animator;
		/// GetCurrentAnimatorStateInfo ignores its layer index the same way.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
			Refresh();
			if (float.IsNegativeInfinity(normalizedTime))
			{
				if (State == stateName) return;
				normalizedTime = 0f;
			}
			StartState(stateName, normalizedTime);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Refresh();
			return new AnimatorStateInfo { name = State, length = StandInStateLength, normalizedTime = Elapsed() / StandInStateLength };
		}

		public void SetBool(string name, bool value) { parameters[name] = value; }
		/// <summary>
		/// Any name can be set and read here. Unity only knows the parameters its controller
		/// defines and warns about any other name.
		/// </summary>
		public bool GetBool(string name) { bool v; return parameters.TryGetValue(name, out v) && v; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		/// <summary>
		/// Any name yields a shader, made and cached on first request. Unity returns null for a
		/// shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!shaders.TryGetValue(name, out s) || s == null)
			{
				s = new Shader { name = name };
				shaders[name] = s;
			}
			return s;
		}
	}

	/// <summary>A material keeps every property the game sets, by name.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			foreach (KeyValuePair<string, object> p in source.props) props[p.Key] = p.Value;
		}

		T Get<T>(string name, T fallback) { object v; return props.TryGetValue(name, out v) && v is T ? (T)v : fallback; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		/// <summary>
		/// The offset is kept under its own key, so it and SetVector("_MainTex_ST") never see each
		/// other. In Unity the offset is the z and w of that vector.
		/// </summary>
		public Vector2 mainTextureOffset { get { return Get("_MainTex_ST_offset", Vector2.zero); } set { props["_MainTex_ST_offset"] = value; } }
		public void SetFloat(string name, float value) { props[name] = value; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetVector(string name, Vector4 value) { props[name] = value; }
		public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
		public void SetColor(string name, Color value) { props[name] = value; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetTexture(string name, Texture value) { props[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
	}

	/// <summary>Reading material/materials gives this renderer its own copies of the shared materials
	/// (made once), as the engine does; the arrays returned are copies.</summary>
	public class Renderer : Component
	{
		[SerializeField] Material[] m_Materials = new Material[0];
		[SerializeField] bool m_Enabled = true;
		bool instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; instanced = false; }
		}

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
				instanced = false;
			}
		}

		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					for (int i = 0; i < m_Materials.Length; i++)
						if (m_Materials[i] != null)
						{
							Material copy = new Material(m_Materials[i]);
							copy.name = m_Materials[i].name + " (Instance)";
							m_Materials[i] = copy;
						}
					instanced = true;
				}
				return (Material[])m_Materials.Clone();
			}
			set { sharedMaterials = value; instanced = true; }
		}

		public Material material
		{
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set { sharedMaterial = value; instanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		[field: SerializeField] public Sprite sprite { get; set; }
		[field: SerializeField] public Color color { get; set; } = Color.white;
	}

	/// <summary>mesh gives this filter its own copy of the shared mesh (made once), or a new empty mesh.</summary>
	public class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;
		bool instanced;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; instanced = false; } }

		public Mesh mesh
		{
			get
			{
				if (!instanced)
				{
					m_Mesh = m_Mesh != null ? m_Mesh.Copy() : new Mesh();
					instanced = true;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; instanced = true; }
		}
	}

	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[] m_Triangles = new int[0];

		static T[] Copy<T>(T[] a) { return a != null ? (T[])a.Clone() : new T[0]; }

		internal Mesh Copy()
		{
			Mesh m = new Mesh();
			m.name = name + " Instance";
			m.m_Vertices = Copy(m_Vertices); m.m_Normals = Copy(m_Normals); m.m_Uv = Copy(m_Uv);
			m.m_Colors = Copy(m_Colors); m.m_Triangles = Copy(m_Triangles);
			return m;
		}

		public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); } }
		public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
		public Vector2[] uv { get { return Copy(m_Uv); } set { m_Uv = Copy(value); } }
		public Color[] colors { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }
		/// <summary>
		/// Indices are not checked here. Unity rejects triangles that reference vertices the mesh
		/// lacks; here a bad index only surfaces as an exception in RecalculateNormals.
		/// </summary>
		public int[] triangles { get { return Copy(m_Triangles); } set { m_Triangles = Copy(value); } }
		public int vertexCount { get { return m_Vertices.Length; } }

		public void Clear()
		{
			m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Uv = new Vector2[0];
			m_Colors = new Color[0]; m_Triangles = new int[0];
		}

		/// <summary>Each vertex normal is the normalised sum of the normals of the triangles using it.</summary>
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			for (int t = 0; t + 2 < m_Triangles.Length; t += 3)
			{
				int a = m_Triangles[t], b = m_Triangles[t + 1], c = m_Triangles[t + 2];
				Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				n[a] += face; n[b] += face; n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_Normals = n;
		}

		/// <summary>
		/// The body is empty here; Unity recomputes the mesh's bounds from its vertices.
		/// </summary>
		public void RecalculateBounds() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
		}
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	/// <summary>LoadImage reads a PNG's size from its IHDR chunk; EncodeToPNG writes a valid transparent PNG
	/// of the texture's size.</summary>
	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			format = textureFormat;
		}

		static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		static int ReadInt(byte[] d, int at) { return d[at] << 24 | d[at + 1] << 16 | d[at + 2] << 8 | d[at + 3]; }

		/// <summary>Not an image: the texture becomes the engine's 8x8 placeholder and false is returned.</summary>
		public bool LoadImage(byte[] data)
		{
			// Only the PNG signature and IHDR header are read, and no pixels are decoded. A JPEG,
			// which Unity also loads, takes the failing branch here.
			bool png = data != null && data.Length >= 24;
			for (int i = 0; png && i < 8; i++) png = data[i] == Signature[i];
			if (png && data[12] == 'I' && data[13] == 'H' && data[14] == 'D' && data[15] == 'R')
			{
				width = ReadInt(data, 16);
				height = ReadInt(data, 20);
				return true;
			}
			width = height = 8;
			return false;
		}

		/// <summary>
		/// The body is empty because there are no pixels to upload; Unity sends pixel changes to
		/// the GPU.
		/// </summary>
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			int w = Math.Max(width, 1), h = Math.Max(height, 1);
			MemoryStream png = new MemoryStream();
			png.Write(Signature, 0, 8);
			byte[] ihdr = new byte[13];
			WriteInt(ihdr, 0, w); WriteInt(ihdr, 4, h);
			ihdr[8] = 8; ihdr[9] = 6; // 8 bits per channel, RGBA
			WriteChunk(png, "IHDR", ihdr);
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + w * 4]; // filter byte 0, transparent pixels
				for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
			}
			WriteChunk(png, "IDAT", raw.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteInt(byte[] d, int at, int v) { d[at] = (byte)(v >> 24); d[at + 1] = (byte)(v >> 16); d[at + 2] = (byte)(v >> 8); d[at + 3] = (byte)v; }

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			WriteInt(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
			foreach (byte b in data) crc = Crc(crc, b);
			byte[] tail = new byte[4];
			WriteInt(tail, 0, (int)~crc);
			s.Write(tail, 0, 4);
		}

		static uint Crc(uint crc, byte b)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			return crc;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public static class Graphics
	{
		/// <summary>Every Blit, in order (source, destination, material).</summary>
		public static readonly List<(Texture source, RenderTexture dest, Material mat)> StandInBlits = new List<(Texture, RenderTexture, Material)>();

		public static void Blit(Texture source, RenderTexture dest) { StandInBlits.Add((source, dest, null)); }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { StandInBlits.Add((source, dest, mat)); }
	}

	[Flags]
	public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

	public class Camera : Behaviour
	{
		public delegate void CameraCallback(Camera cam);
		public static CameraCallback onPreCull;
		public static CameraCallback onPreRender;

		[field: SerializeField] public float fieldOfView { get; set; } = 60f;
		[field: SerializeField] public DepthTextureMode depthTextureMode { get; set; }
		[field: SerializeField] public RenderTexture targetTexture { get; set; }

		/// <summary>Width over height of what the camera renders into: its target texture, else the screen.</summary>
		public float aspect => targetTexture != null ? (float)targetTexture.width / targetTexture.height : (float)Screen.width / Screen.height;

		/// <summary>The ray from the camera through a viewport point (0..1 across its view), by its field of view.</summary>
		public Ray ViewportPointToRay(Vector3 position)
		{
			float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			// The ray starts at the camera's own position, while Unity starts it on the near clip
			// plane. Hit distances here therefore include the stretch up to that plane.
			return new Ray(transform.position, transform.rotation * new Vector3((position.x * 2f - 1f) * tan * aspect, (position.y * 2f - 1f) * tan, 1f));
		}

		/// <summary>Where a world point is seen: x and y across the view (0..1), z its depth in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(local.x / (local.z * tan * aspect) * 0.5f + 0.5f, local.y / (local.z * tan) * 0.5f + 0.5f, local.z);
		}

		public void ResetWorldToCameraMatrix() { }
		public void ResetProjectionMatrix() { }

		/// <summary>Renders one frame by hand: onPreCull, onPreRender, then OnRenderImage(src, dst) of this camera's
		/// scripts (image effects, chained).</summary>
		public void Render()
		{
			// Only the two static hooks run. The OnPreCull, OnPreRender and OnPostRender messages
			// that Unity sends to the camera's scripts are not called, and no scene is drawn into
			// src.
			if (onPreCull != null) onPreCull(this);
			if (onPreRender != null) onPreRender(this);
			int w = targetTexture != null ? targetTexture.width : Screen.width;
			int h = targetTexture != null ? targetTexture.height : Screen.height;
			RenderTexture src = new RenderTexture(w, h, 24);
			foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
			{
				if (!mb.isActiveAndEnabled) continue;
				System.Reflection.MethodInfo m = mb.GetType().GetMethod("OnRenderImage",
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
				if (m == null) continue;
				RenderTexture dst = new RenderTexture(w, h, 24);
				m.Invoke(mb, new object[] { src, dst });
				src = dst;
			}
			Graphics.Blit(src, targetTexture);
		}
	}

	/// <summary>Gizmos draw nothing outside the editor; color and matrix are kept.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	/// <summary>No simulation: forces and torques are recorded and change velocity as one fixed step would.</summary>
	public class Rigidbody : Component
	{
		[field: SerializeField] public float mass { get; set; } = 1f;
		[field: SerializeField] public bool useGravity { get; set; } = true;
		[field: SerializeField] public bool isKinematic { get; set; }
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public readonly List<(Vector3 force, ForceMode mode)> StandInForces = new List<(Vector3, ForceMode)>();
		public readonly List<(Vector3 torque, ForceMode mode)> StandInTorques = new List<(Vector3, ForceMode)>();

		const float FixedStep = 0.02f;

		/// <summary>
		/// Velocity changes at once by one assumed 0.02 s step, whereas Unity applies forces at the
		/// next physics step. For example, AddForce((0,10,0)) on a 2 kg body adds 10 × 0.02 / 2 =
		/// 0.1 to velocity.y, and Impulse mode would add 5. Gravity and position are never
		/// integrated.
		/// </summary>
		Vector3 Change(Vector3 f, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: return f * (FixedStep / mass);
				case ForceMode.Acceleration: return f * FixedStep;
				case ForceMode.Impulse: return f / mass;
				default: return f;
			}
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			StandInForces.Add((force, mode));
			if (!isKinematic) velocity += Change(force, mode);
		}

		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			StandInTorques.Add((torque, mode));
			// Torque goes through the same mass-based Change; Unity divides torque by the inertia
			// tensor instead.
			if (!isKinematic) angularVelocity += Change(torque, mode);
		}

		public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddTorque(new Vector3(x, y, z), mode); }

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 d = transform.position - explosionPosition;
			float dist = d.magnitude;
			if (dist > explosionRadius) return;
			AddForce(d.normalized * (explosionForce * (1f - dist / explosionRadius)));
		}
	}

	/// <summary>No particles are simulated: Play/Stop switch isPlaying, Emit adds to particleCount (cleared by Clear).</summary>
	public class ParticleSystem : Component
	{
		bool playing;
		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public int particleCount { get; private set; }

		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Clear() { particleCount = 0; }
		/// <summary>
		/// Particles never expire here, so the count only falls on Clear. Unity removes each
		/// particle when its lifetime ends.
		/// </summary>
		public void Emit(int count) { if (count > 0) particleCount += count; }
	}
}

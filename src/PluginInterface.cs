/*
 * Gathers the game's platform services into lazily created singleton Unity components: banner and
 * interstitial ads, game services, house ads, in-app billing, native features and rewarded video.
 * Each static accessor at the end builds a GameObject on first use, adds the component and keeps
 * it alive across scene loads. The house-ad manager loads cached XML from disk, refreshes it from
 * a server at most hourly, merges the parsed adverts into one list, and downloads their images one
 * at a time from Update. Billing takes its product table from the shared static products list and
 * drives purchases through OpenIAB events. Configuration values are looked up by slash-separated
 * paths through GetKey.
 */
#region Usings

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using OnePF;
using UnityEngine;
using System.Xml;
using System.Text;

using UnityEngine.Advertisements;

#endregion

public class PluginInterface
{
	private static AdMob admobInstance;
	private static PluginInterface instance;
	private static GameServices gameServicesInstance;
	private static AVHouseAdManager m_HouseAdInstance;
	/// <summary>
	/// Shared product table read by every Billing handler. It must be assigned before
	/// Billing.Create runs, since LoadSKUS iterates it without a null check.
	/// </summary>
	public static List<AVIAP> products;
	private static Billing billingInstance;
	private static NativeManager nativeInstance;
	private static UnityAdsManager unityAdsInstance;

	/// <summary>
	/// Values are bits: 1 and 2 give the vertical edge, 4, 8 and 16 the horizontal placement.
	/// Combined members are ORs; for example eAdConfigBottomCenter is 2 | 16 = 18.
	/// </summary>
	public enum AVAdPositionConfiguration
	{
		eAdConfigTop        = 1,
		eAdConfigBottom     = 2,
		eAdConfigLeft       = 4,
		eAdConfigRight      = 8,
		eAdConfigCenter     = 16,
		eAdConfigBottomLeft = eAdConfigBottom | eAdConfigLeft,
		eAdConfigBottomRight = eAdConfigBottom | eAdConfigRight,
		eAdConfigBottomCenter = eAdConfigBottom | eAdConfigCenter,
		eAdConfigTopLeft    = eAdConfigTop | eAdConfigLeft,
		eAdConfigTopRight   = eAdConfigTop | eAdConfigRight,
		eAdConfigTopCenter  = eAdConfigTop | eAdConfigCenter
	}

	#region AdMob
	/// <summary>
	/// Base ad component whose virtual members define the banner and interstitial API.
	/// AdmobInstance exposes it through an AdMob-typed reference.
	/// </summary>
	public class AdMob : MonoBehaviour
	{
		protected bool m_ShowingAdvert;
		/// <summary>
		/// Position used by ShowBanner until SetBannerConfiguration replaces it; defaults to bottom
		/// centre (18).
		/// </summary>
		protected AVAdPositionConfiguration m_BannerConfig = AVAdPositionConfiguration.eAdConfigBottomCenter;

		public void Create()
		{
			// The comparison ignores case, so "TRUE" and "True" also pick the fixed unit ids. Any
			// other value, including an empty one, takes the configured keys. Both branches set
			// the application id before creating the banner and the interstitial.
			if (PluginInterface.GetKey("AdMob/TestAds").Equals("true", StringComparison.OrdinalIgnoreCase))
			{
				PluginInterface.AdmobInstance.SetApplicationID(PluginInterface.GetKey("AdMob/AndroidApplicationKey"));
				PluginInterface.AdmobInstance.CreateBanner("ca-app-pub-3940256099942544/6300978111");
				PluginInterface.AdmobInstance.CreateInterstitial("ca-app-pub-3940256099942544/1033173712");
			}
			else
			{
				PluginInterface.AdmobInstance.SetApplicationID(PluginInterface.GetKey("AdMob/AndroidApplicationKey"));
				PluginInterface.AdmobInstance.CreateBanner(PluginInterface.GetKey("AdMob/AndroidBannerKey"));
				PluginInterface.AdmobInstance.CreateInterstitial(PluginInterface.GetKey("AdMob/AndroidInterstitialKey"));
			}
		}

		public virtual void SetApplicationID(string key)
		{
		}

		public virtual void CreateBanner(string key)
		{
		}

		public virtual void ShowBannerWithConfiguration(AVAdPositionConfiguration config)
		{
			// The configuration is stored first so that ShowBanner reads the new position.
			SetBannerConfiguration(config);
			ShowBanner();
		}

		public virtual void SetBannerConfiguration(AVAdPositionConfiguration config)
		{
			m_BannerConfig = config;
		}

		public virtual void ShowBanner()
		{
		}

		public virtual void HideBanner()
		{
		}

		public virtual float GetBannerHeight()
		{
			return 0f;
		}

		public bool IsAdvertShowing()
		{
			return m_ShowingAdvert;
		}

		public virtual void CreateInterstitial(string key)
		{
		}

		public virtual bool IsInterstitialReady()
		{
			return false;
		}

		public virtual void ShowIntersitial()
		{
		}

		public virtual void RefreshBanner()
		{
		}

		public void InterShown()
		{
			// Zeroes the global listener volume, which mutes every audio source. It must be paired
			// with InterClosed, which restores the saved SaveData.Volume.
			AudioListener.volume = 0f;
		}

		public void InterClosed()
		{
			AudioListener.volume = SaveData.Volume;
		}
	}
	/// <summary>
	/// These members use new rather than override. They therefore run only when called through an
	/// AdMobAndroid-typed reference; calls through the AdMob-typed AdmobInstance reach the base
	/// virtual methods.
	/// </summary>
	public class AdMobAndroid : AdMob
	{
		void Awake()
		{
		}

		new public void SetApplicationID(string key)
		{
		}

		new public void CreateBanner(string key)
		{
		}

		new public void CreateInterstitial(string key)
		{
		}

		new public void ShowIntersitial()
		{
		}

		new public void ShowBanner()
		{
		}

		new public void HideBanner()
		{
		}

		new public float GetBannerHeight()
		{
			return 0f;
		}
	}
	#endregion

	#region Game Services

	/// <summary>
	/// Game-services component. GameServicesInstance calls Create once, right after the component
	/// is first added.
	/// </summary>
	public class GameServices : MonoBehaviour
	{
		public List<AVLeaderboardID> leaderBoardList = new List<AVLeaderboardID>();

		public void Create()
		{
			LoadLeaderboards();
		}

		public virtual void OnStart()
		{
		}

		public virtual void SignIn()
		{
		}

		public virtual void SignOut()
		{
		}

		public virtual bool IsSignedIn()
		{
			return false;
		}

		public virtual void IncrementAchievement(AVAchievementID id, int value)
		{
		}

		public virtual bool UnlockAchievement(AVAchievementID id)
		{
			return false;
		}

		public virtual void ShowAchievements()
		{
		}

		public virtual void ShowLeaderboard(AVLeaderboardID id)
		{
		}

		public virtual void UpdateLeaderboard(AVLeaderboardID id, float score)
		{
		}

		public virtual void ShowLeaderboards()
		{
		}

		public void LoadLeaderboards()
		{
		}
	}


	/// <summary>
	/// Every show, update and unlock request first checks IsSignedIn. If the user is not signed in,
	/// it calls SignIn instead, and the original request is not repeated afterwards.
	/// </summary>
	private class GameServicesAndroid : GameServices
	{
		void Awake()
		{
		}

		new public void OnStart()
		{

		}
		new public void SignIn()
		{
		}

		new public void IncrementAchievement(AVAchievementID id, int value)
		{
		}

		private void SignInComplete(string success)
		{
		}

		new public void SignOut()
		{
		}
		new public bool IsSignedIn()
		{
			return false;
		}

		new public void ShowAchievements()
		{
			if (!IsSignedIn())
			{
				SignIn();
			}
			else
			{
			}
		}

		new public void ShowLeaderboards()
		{
			if (!IsSignedIn())
			{
				SignIn();
			}
			else
			{
			}
		}
		new public void ShowLeaderboard(AVLeaderboardID id)
		{
			if (!IsSignedIn())
			{
				SignIn();
			}
			else
			{
			}
		}
		/// <summary>
		/// Returns false when sign-in had to be started and true when already signed in.
		/// </summary>
		new public bool UnlockAchievement(AVAchievementID id)
		{
			if (!IsSignedIn())
			{
				SignIn();
				return false;
			}
			else
			{
				return true;
			}
		}
		new public void UpdateLeaderboard(AVLeaderboardID id, float score)
		{
			if (!IsSignedIn())
			{
				SignIn();
			}
			else
			{
			}
		}
	}
	#endregion

	#region House Ads
	/// <summary>
	/// Downloads, caches and serves house adverts. Adverts are kept in m_AdvertList and grouped on
	/// demand into named slots held in m_AdSlots.
	/// </summary>
	public class AVHouseAdManager : MonoBehaviour
	{
		public class HouseAdUrls
		{
			public static string GetUrlForCurrentPlatform()
			{
				// An empty result means no URL is configured. GetXMLFromServer then skips the
				// download unless force is set.
				return PluginInterface.GetKey("HouseAds/AndroidLink");
			}
		}

		/// <summary>
		/// Raised at the end of every DownloadXmlFromServer run that passes its in-progress guard,
		/// even when the download itself failed.
		/// </summary>
		public Action OnAdsFetched;
		private const int MINUTES_BEFORE_XML_REFRESH = 60;

		private List<AVHouseAd> m_AdvertList;
		/// <summary>
		/// Set while an XML fetch runs. Update starts no image downloads while it is set.
		/// </summary>
		private bool m_IsDownloadingNewXML;
		/// <summary>
		/// Keeps image downloads to one at a time across Update and DownloadImageForAdvert.
		/// </summary>
		private bool m_IsDownloadingImage;
		private string cachePath;
		private string m_XmlSrc = string.Empty;
		private AVHouseAd m_CurrentAdvert;
		private AVHouseAd m_CurrentFullscreenAdvert;
		/// <summary>
		/// Cache of slots built by GetAdsWithSlotID. It is cleared after every server refresh so
		/// that slots are rebuilt from the merged list.
		/// </summary>
		private List<AVHouseAdSlot> m_AdSlots;
		/// <summary>
		/// Set by LoadXmlFromCache and written by DownloadXML. GetXMLFromServer guarantees that
		/// order by loading the cache first.
		/// </summary>
		private string xmlCacheFilePath;

		protected virtual void AdvertDataUpdated()
		{
		}

		protected virtual void AdvertImageDownloaded(string slotId)
		{
		}

		public void GetXMLFromServer(bool force)
		{
			// The cache is loaded first so adverts can show from disk while the refresh runs, and
			// so the cache paths are set before DownloadXML writes to them.
			LoadXmlFromCache();

			// Check if more than an hour has passed since last download, so we do not 
			// spam their server with unnecessary calls.
			if (force || ( RequiresXmlUpdate() && HouseAdUrls.GetUrlForCurrentPlatform() != string.Empty ) )
			{
				StartCoroutine(DownloadXmlFromServer());
			}
		}

		void LoadXmlFromCache()
		{
			if (cachePath == null)
			{
				cachePath = Path.Combine(Application.persistentDataPath, "HouseAds/");
			}
			xmlCacheFilePath = Path.Combine(cachePath, "advertCache.xml");
			if (File.Exists(xmlCacheFilePath))
			{
				m_XmlSrc = File.ReadAllText(xmlCacheFilePath);
			}
			// If the cache file is missing, m_XmlSrc keeps any earlier value; only an empty value
			// stops here.
			if (m_XmlSrc == string.Empty)
			{
				Debug.Log("AVHouseAdManager: XML Cache Not Found.");
				return;
			}

			ParseXmlFile();
			AdvertDataUpdated();

			if (cachePath == null)
			{
				cachePath = Path.Combine(Application.persistentDataPath, "HouseAds/");
			}

			// Each advert's image file is named slotId + updateTime + ".png"; for example, slot
			// "menu" with update time 42 gives "menu42.png". A new update time changes the name,
			// so an older image is not reused. AdvertImageDownloaded fires for each advert even
			// when no file was found.
			for (int i = 0; m_AdvertList != null && i < m_AdvertList.Count; i++)
			{
				AVHouseAd ad = m_AdvertList[i];
				string name = ad.slotId + ad.updateTime + ".png";

				string path = string.Empty;
				path = Path.Combine(cachePath, name);
				ad.image = GetLocalImage(path);
				AdvertImageDownloaded(ad.slotId);
			}
		}

		/// <summary>
		/// Returns true when no timestamp was saved or no XML is held. Otherwise it compares
		/// elapsed minutes with the limit: a timestamp of 10:00 gives false at 10:59 and true at
		/// 11:00. The value is parsed with the current culture, matching how DownloadXML formats
		/// it.
		/// </summary>
		bool RequiresXmlUpdate()
		{
			String lastUpdateString = PlayerPrefs.GetString("TimeOfLastAdvertUpdate");
			if (lastUpdateString == string.Empty)
			{
				return true;
			}
			if (string.IsNullOrEmpty(m_XmlSrc))
			{
				return true;
			}
			DateTime lastUpdate = DateTime.Parse(lastUpdateString);

			return ( DateTime.Now - lastUpdate ).TotalMinutes >= MINUTES_BEFORE_XML_REFRESH;
		}

		/// <summary>
		/// Starts at most one download per frame, for the first active advert that has no image. It
		/// starts nothing while XML or another image is downloading. Inactive adverts are never
		/// fetched.
		/// </summary>
		void Update()
		{
			if (!m_IsDownloadingNewXML && !m_IsDownloadingImage && m_AdvertList != null)
			{
				for (int i = 0; i < m_AdvertList.Count; i++)
				{
					if (m_AdvertList[i].active && m_AdvertList[i].image == null)
					{
						StartCoroutine(DownloadImageForAdvert(m_AdvertList[i]));
						break;
					}
				}
			}
		}

		public AVHouseAd GetAdFromSlot(string slot)
		{
			AVHouseAdSlot s = GetAdsWithSlotID(slot);
			AVHouseAd a = s.GetNextAdvert();
			return a;
		}

		/// <summary>
		/// Returns a cached slot whose name matches exactly. Otherwise it builds one from every
		/// advert whose slotId contains the requested name. An advert whose id contains "fallback"
		/// (case-insensitive) joins only when the requested name also contains it: a request for
		/// "menu" takes "menu" but not "menuFallback". Default adverts become DefaultAdvert, so the
		/// last one wins; the rest are added in order. The new slot is cached even if it is empty.
		/// </summary>
		private AVHouseAdSlot GetAdsWithSlotID(string slot)
		{
			AVHouseAdSlot n = new AVHouseAdSlot();
			n.Name = slot;
			if (m_AdSlots != null)
			{
				foreach (AVHouseAdSlot sl in m_AdSlots)
				{
					if (sl.Name == slot)
					{
						return sl;
					}
				}

				if (m_AdvertList != null)
				{
					foreach (AVHouseAd ad in m_AdvertList)
					{
						if (ad.slotId.Contains(slot))
						{
							if (( ( slot.ToLower() ).Contains("FallBack".ToLower()) ) || !( ad.slotId.ToLower()).Contains("FallBack".ToLower()) )
							{
								if (ad.defaultAd)
								{
									n.DefaultAdvert = ad;
								}
								else
								{
									n.AddAdvert(ad);
								}
							}
						}
					}
				}
				n.Reverse();
				m_AdSlots.Add(n);
				return n;
			}

			// On the first call there is no cache yet, so the list is created and the lookup runs
			// once more.
			m_AdSlots = new List<AVHouseAdSlot>();
			return GetAdsWithSlotID(slot);
		}

		/*
		 * Old Function
		 * 
		 * Simply goes through the list to find a matching slot ID.
		 */
		public AVHouseAd GetAdvertAtSlot(string slot)
		{
			return this.GetAdvertAtSlot(slot, false);
		}

		/// <summary>
		/// Returns the first advert whose slotId contains the requested text, without checking
		/// whether it is active. Unless allowNullImage is set, an advert whose image has not loaded
		/// yet yields null instead.
		/// </summary>
		public AVHouseAd GetAdvertAtSlot(string slot, bool allowNullImage)
		{
			if (m_AdvertList != null)
			{
				foreach (AVHouseAd ad in m_AdvertList)
				{
					if (ad.slotId.Contains(slot))
					{
						if (!allowNullImage)
						{
							if (ad.image == null)
							{
								Debug.Log("AVHouseAdManager: AVHouseAd slot found for id '" + slot + "' but no image has downloaded yet.");
								return null;
							}
						}
						return ad;
					}
				}
				Debug.Log("AVHouseManager: Failed to find a matching AVHouseAd slot for Id '" + slot + "'.");
			}

			return null;
		}

		/// <summary>
		/// Tries the disk cache first and goes to the network only when no usable local file
		/// exists. The busy flag is set only after the guard passes, so an early exit leaves it
		/// untouched.
		/// </summary>
		IEnumerator DownloadImageForAdvert(AVHouseAd advert)
		{
			if (m_IsDownloadingImage || !advert.active || advert.image != null)
			{
				yield break;
			}

			m_IsDownloadingImage = true;

			string name = advert.slotId + advert.updateTime + ".png";

			string path = string.Empty;
			if (cachePath == null)
			{
				cachePath = Path.Combine(Application.persistentDataPath, "HouseAds/");
			}
			path = Path.Combine(cachePath, name);
			advert.image = GetLocalImage(path);

			if (advert.image == null)
				yield return StartCoroutine(DownloadImageToAdvert(advert, path));
			
			m_IsDownloadingImage = false;
		}

		/// <summary>
		/// LoadImage resizes the 1x1 texture to the decoded size. Only images wider and taller than
		/// 20 pixels are accepted, so a file that fails to decode and stays 1x1 returns null, as a
		/// missing file does.
		/// </summary>
		Texture2D GetLocalImage(string path)
		{
			if (File.Exists(path))
			{
				byte[] img;
				img = File.ReadAllBytes(path);
				Texture2D tex = new Texture2D(1, 1, TextureFormat.RGBA32, false);
				tex.LoadImage(img);
				if (tex != null && tex.width > 20 && tex.height > 20)
				{
					return tex;
				}
				else
				{
					Debug.LogError("AVHouseAdManager.GetLocalImage() - Error loading image: " + path);
				}
			}
			return null;
		}

		/// <summary>
		/// On a download error the advert's image stays null, so Update selects the same advert
		/// again on a later frame. On success the image is saved as PNG at savePath, and later runs
		/// load it from there.
		/// </summary>
		IEnumerator DownloadImageToAdvert(AVHouseAd advert, string savePath)
		{
			WWW imageDownload = new WWW(advert.imageURL);
			yield return imageDownload;

			if (imageDownload.error != null)
			{
				Debug.LogError("Image Download error: " + imageDownload.error);
			}
			else
			{
				Texture2D tmpTex = new Texture2D(0, 0, TextureFormat.RGBA32, false);
				imageDownload.LoadImageIntoTexture(tmpTex);

				advert.image = tmpTex;

				// CreateDirectory does nothing if the folder already exists.
				Directory.CreateDirectory(cachePath);

				FileStream fs = new FileStream(savePath, FileMode.Create);
				BinaryWriter bw = new BinaryWriter(fs);
				bw.Write(advert.image.EncodeToPNG());

				bw.Close();
				fs.Close();
				AdvertImageDownloaded(advert.slotId);
			}
			imageDownload.Dispose();
			imageDownload = null;
			System.GC.Collect();
		}

		IEnumerator DownloadXmlFromServer()
		{
			if (m_IsDownloadingNewXML)
			{
				yield break;
			}

			m_IsDownloadingNewXML = true;

			// Waits two seconds before fetching. The flag is already set, so overlapping calls
			// exit at the guard.
			yield return new WaitForSeconds(2.0f);


			Debug.Log("HouseAdUrls.GetUrlForCurrentPlatform() = " + HouseAdUrls.GetUrlForCurrentPlatform());
			// The "/true" suffix is added here. DownloadXML skips a URL equal to "/true", which is
			// what an empty base URL produces.
			yield return StartCoroutine(DownloadXML(HouseAdUrls.GetUrlForCurrentPlatform() + "/true"));
			Debug.Log("XML = " + m_XmlSrc);

			if (m_XmlSrc != string.Empty)
			{
				ParseXmlFile();
			}

			if (m_AdSlots != null)
			{
				m_AdSlots.Clear();
			}
			else
			{
				m_AdSlots = new List<AVHouseAdSlot>();
			}
			m_IsDownloadingNewXML = false;

			if (OnAdsFetched != null)
			{
				OnAdsFetched();
			}
		}

		/// <summary>
		/// Merges every ad element into m_AdvertList, keyed by slotId. A new slotId is appended. A
		/// known slotId with a different updateTime replaces the entry, which drops its image. An
		/// equal updateTime keeps the old object and its image. Adverts missing from the new XML
		/// stay in the list.
		/// </summary>
		void ParseXmlFile()
		{
			StringReader stringReader = new StringReader(m_XmlSrc);
			XmlReader reader = XmlReader.Create(stringReader);
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.Name == "container")
					{
						// There is a container parent so take any adverts inside a
						// container with specified slot id and use that as the container
						// slot id before each advert item.
						String slotId = reader.GetAttribute("slotid");
						if (slotId == "showingHouseAds")
						{
						}
					}


					/* -----------------------------------------------------------------
					 * Loop though each property of a 'Ad' node and get it's value.
					 * Then add it to the member list
					*/
					if (reader.Name == "ad")
					{
						AVHouseAd ad = GetAdFromCurrentNode(reader);

						bool advertInList = false;
						if (m_AdvertList == null)
							m_AdvertList = new List<AVHouseAd>();

						for (int i = 0; i < m_AdvertList.Count; i++)
						{
							if (m_AdvertList[i].slotId == ad.slotId)
							{
								advertInList = true;

								// If the list version differs from the new version, replace it.
								if (m_AdvertList[i].updateTime != ad.updateTime)
								{
									m_AdvertList[i] = ad;
									// Setting i to Count ends the loop after a replacement.
									i = m_AdvertList.Count; // exit loop

								}
							}
						}

						if (!advertInList)
						{
							m_AdvertList.Add(ad);
						}
					}
				}
			}
		}

		/// <summary>
		/// Missing attributes leave the defaults in place. hd counts only when exactly "true", and
		/// active only when exactly "1". x and y use the invariant culture, so "1.5" parses in any
		/// locale. A non-integer updatetime makes Int32.Parse throw.
		/// </summary>
		AVHouseAd GetAdFromCurrentNode(XmlReader reader)
		{
			AVHouseAd ad = new AVHouseAd();

			String value = reader.GetAttribute("updatetime");
			if (!string.IsNullOrEmpty(value))
			{
				ad.updateTime = Int32.Parse(value);
			}
			ad.slotId = reader.GetAttribute("slotid");
			ad.adURL = reader.GetAttribute("adurl");
			ad.imageURL = reader.GetAttribute("imgurl");
			value = reader.GetAttribute("hd");
			if (value == "true")
			{
				ad.HD = true;
			}

			value = reader.GetAttribute("x");
			if (!string.IsNullOrEmpty(value))
			{
				ad.x = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
			}
			value = reader.GetAttribute("y");
			if (!string.IsNullOrEmpty(value))
			{
				ad.y = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
			}
			value = reader.GetAttribute("active");
			if (value == "1")
			{
				ad.active = true;
			}
			return ad;
		}

		/// <summary>
		/// On success it records the fetch time and stores the XML in PlayerPrefs and in the cache
		/// file. On error m_XmlSrc is left unchanged, so the previously loaded adverts remain.
		/// </summary>
		IEnumerator DownloadXML(string xmlURL)
		{
			if (xmlURL != string.Empty && xmlURL != "/true")
			{
				WWW xmlDownload = new WWW(xmlURL);
				yield return xmlDownload;

				if (xmlDownload.error != null)
				{
					Debug.LogError("Xml Download Error(" + xmlURL + "): " + xmlDownload.error);
				}
				else
				{
					m_XmlSrc = (Encoding.UTF8.GetString(xmlDownload.bytes, 0, xmlDownload.bytes.Length));

					PlayerPrefs.SetString("TimeOfLastAdvertUpdate", (DateTime.Now.ToString()));
					PlayerPrefs.Save();

					Debug.Log("AVHouseAdManager xml = " + m_XmlSrc);
					PlayerPrefs.SetString("HOUSEADXML", m_XmlSrc);
					// save the file to the cahe so we dont always need to download it.
					Directory.CreateDirectory(cachePath);
					File.WriteAllText(xmlCacheFilePath, m_XmlSrc);

					AdvertDataUpdated();
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Product description. Ownership of a non-consumable is kept in PlayerPrefs under "AVPurchase"
	/// + androidSKU.
	/// </summary>
	[Serializable]
	public class AVIAP
	{
		public string name;
		public string displayName;
		public string androidSKU;
		public string iOSSKU;
		public string amazonSKU;
		public string amazonUGSKU;

		public Action onPurchase;

		public bool consumable;

		public string price;

		public void Purchase()
		{
			// onPurchase is invoked before the flag is saved. A null callback throws, and nothing
			// is recorded.
			this.onPurchase();
			PlayerPrefs.SetInt("AVPurchase" + this.androidSKU, 1);
		}

		public bool HasBeenPurchased()
		{
			return (PlayerPrefs.GetInt("AVPurchase" + this.androidSKU, 0) == 1);
		}
	}

	/// <summary>
	/// Create maps SKUs and then initialises OpenIAB. OnBillingSupportedEvent sets isInitialized
	/// and queries the inventory. RestorePurchases and RequestPurchase do nothing until that event
	/// has fired.
	/// </summary>
	public class Billing : MonoBehaviour
	{
		bool isInitialized;

		public void Create()
		{
			LoadSKUS();
			LoadOptions();
			Debug.Log("AV IAP Create");
		}

		public void RestorePurchases()
		{
			if (isInitialized)
			{
				OpenIAB.restoreTransactions();
			}
		}

		public void RequestPurchase(AVIAP product)
		{
			if (isInitialized)
			{
				Debug.Log("AV IAP Request purchase:" + product.name);
				// Purchases by product.name, and the event handlers match store SKUs against that
				// same name.
				OpenIAB.purchaseProduct(product.name, string.Empty);
			}
			else
			{
				Debug.Log("AV IAP no inited");
			}
		}

		void OnApplicationPause(bool p) /* do not change this name */
		{

		}

		void OnEnable()
		{
			Debug.Log("AV IAP Enable");
			// Subscriptions are added here and removed in OnDisable, so a disabled component
			// receives no events and re-enabling does not add handlers twice.
			OpenIABEventManager.billingSupportedEvent += OnBillingSupportedEvent;
			OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
			OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
			OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
			OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
			OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailedEvent;
			OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumeSucceededEvent;
			OpenIABEventManager.consumePurchaseFailedEvent += OnConsumeFailedEvent;
			OpenIABEventManager.transactionRestoredEvent += OnRestoreEvent;
		}

		void OnDisable()
		{
			Debug.Log("AV IAP Disable");
			OpenIABEventManager.billingSupportedEvent -= OnBillingSupportedEvent;
			OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupportedEvent;
			OpenIABEventManager.queryInventorySucceededEvent -= OnQueryInventorySucceededEvent;
			OpenIABEventManager.queryInventoryFailedEvent -= OnQueryInventoryFailedEvent;
			OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceededEvent;
			OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailedEvent;
			OpenIABEventManager.consumePurchaseSucceededEvent -= OnConsumeSucceededEvent;
			OpenIABEventManager.consumePurchaseFailedEvent -= OnConsumeFailedEvent;
			OpenIABEventManager.transactionRestoredEvent -= OnRestoreEvent;
		}

		void LoadOptions()
		{
			// The inventory check at start-up is off and purchase verification is skipped. The
			// store is chosen by installer first, then best fit. Timeouts are in milliseconds: 20
			// s for inventory, 10 s for discovery.
			OpenIAB.init(new Options
			{
				checkInventoryTimeoutMs = 20000,
				discoveryTimeoutMs = 10000,
				checkInventory = false,
				verifyMode = OptionsVerifyMode.VERIFY_SKIP,
				storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT
			});
		}

		void LoadSKUS()
		{
			// Only products with an iOS SKU are mapped, under their name.
			foreach (AVIAP product in PluginInterface.products)
			{
				if (product.iOSSKU != null)
				{
					OpenIAB.mapSku(product.name, OpenIAB_iOS.STORE, product.iOSSKU);
				}
			}
		}

		void OnBillingSupportedEvent()
		{
			Debug.Log("AV IAP OnBillingSupported");
			this.isInitialized = true;
			// The query uses androidSKU values, in the same order as products.
			string[] skus = new string[PluginInterface.products.Count];
			for (int i = 0; i < skus.Length; i++)
			{
				skus[i] = PluginInterface.products[i].androidSKU;
			}
			OpenIAB.queryInventory(skus);

		}

		void OnBillingNotSupportedEvent(string s)
		{
			Debug.Log("AV IAP not supported " + s);
		}

		/// <summary>
		/// Copies store prices onto products whose name equals the SKU. Owned consumables are
		/// consumed, and their reward arrives in OnConsumeSucceededEvent. Owned non-consumables are
		/// granted through Purchase only if the PlayerPrefs flag is not set yet.
		/// </summary>
		void OnQueryInventorySucceededEvent(Inventory inventory)
		{
			Debug.Log("AV IAP OnQueryInventorySucceededEvent");
			if (inventory != null)
			{
				Debug.Log(inventory.ToString());
				foreach (SkuDetails d in inventory.GetAllAvailableSkus())
				{
					foreach (AVIAP product in PluginInterface.products)
					{
						if (product.name.Equals(d.Sku))
						{
							product.price = d.Price;
						}
					}
				}

				List<Purchase> pur = inventory.GetAllPurchases();
				foreach (Purchase p in pur)
				{
					foreach (AVIAP product in PluginInterface.products)
					{
						if (product.name == p.Sku)
						{
							if (product.consumable)
							{
								OpenIAB.consumeProduct(p);
							}
							else
							{
								if(!product.HasBeenPurchased())
									product.Purchase();
							}
						}
					}
				}
			}
		}

		void OnQueryInventoryFailedEvent(string s)
		{
		}

		/// <summary>
		/// Calls onPurchase directly for the matching product, without setting the PlayerPrefs
		/// flag.
		/// </summary>
		void OnRestoreEvent(string purchase)
		{
			Debug.Log("RESTORE " + purchase);
			foreach (AVIAP product in PluginInterface.products)
			{
				if (product.name == purchase)
				{
					product.onPurchase();
				}
			}
		}

		/// <summary>
		/// A consumable is consumed first, and its reward is granted on consume success. A
		/// non-consumable calls onPurchase directly.
		/// </summary>
		void OnPurchaseSucceededEvent(Purchase purchase)
		{
			Debug.Log("AV IAP OnPurchaseSucceededEvent: " + purchase.ToString() + " " + PluginInterface.products.ToString());
			foreach (AVIAP product in PluginInterface.products)
			{
				Debug.Log("Handle purchase for item biutcvh" + product.name);

				if (product.name.Equals(purchase.Sku))
				{
					Debug.Log("Handle purchase for item " + product.name);

					if (product.consumable)
					{
						OpenIAB.consumeProduct(purchase);
						Debug.Log("AV IAP CONSUME: " + purchase.Sku);
					}
					else
					{
						product.onPurchase();
						Debug.Log("AV IAP ONPURCHASE: " + purchase.Sku);

					}
				}
			}
			Debug.Log("Purchase Success" + purchase.ToString());
		}

		void OnPurchaseFailedEvent(int i, string s)
		{
			Debug.Log("AV IAP OnPurchaseFailedEvent: " + s);
		}

		void OnConsumeSucceededEvent(Purchase purchase)
		{
			Debug.Log("AV IAP OnConsumeSucceededEvent");
			foreach (AVIAP product in PluginInterface.products)
			{
				if (product.name == purchase.Sku)
				{
					product.onPurchase();
				}
			}
			Debug.Log("Consume Success" + purchase.ToString());
		}

		void OnConsumeFailedEvent(string s)
		{
		}
	}

	public class NativeManager : MonoBehaviour
	{
		public virtual void RequestNotificationPermission()
		{
		}

		/*
		Cancel notifications associated with this application, accross all Android and iOS. Useful for cancelling daily notifications. 
		*/
		public virtual void CancelNotifications()
		{
		}

		/* 
		Schedule a notification for the future. offset is in seconds, and is used for relative 
		scheduling eg now + 60 (aka 1 minute from now).
		*/
		public virtual void SetNotification(DateTime when, string title, string contents, int offset = 0)
		{
		}

		/*
			Redirect to the android store to the target app
		 */
		public virtual void OpenStoreToApp(string app)
		{
		}

		public virtual void OpenStoreToRate()
		{
		}

		/*
		Convert a unicode emoji into a readable string for native dialogs.
		*/
		public virtual string GetEmojiString(int unicode)
		{
			return string.Empty;
		}

		public virtual string FromNotification()
		{
			return string.Empty;
		}

		/*
			Open native email app with provided addresses and content
		 */
		public virtual void OpenEmail(string to, string subject, string contents)
		{
		}
	}


	public class NativeManagerAndroid : NativeManager
	{
		void Awake()
		{
		}

		new public void CancelNotifications()
		{
		}

		new public void SetNotification(DateTime when, string title, string contents, int offset = 0)
		{
		}

		double GetTime(DateTime when)
		{
			// Seconds since 1970-01-01 with no time-zone conversion of when; for example,
			// 1970-01-02 00:00 gives 86400.
			double time = (when - new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
			return time;
		}


		new public void OpenStoreToRate()
		{
		}

		new public void OpenStoreToApp(string appLink)
		{
		}

		new public string GetEmojiString(int unicode)
		{
			return string.Empty;
		}

		new public string FromNotification()
		{
			return string.Empty;
		}

		new public void OpenEmail(string to, string subject, string contents)
		{
		}

	}

	public class NativeManagerIOS : NativeManager
	{

	}

	/// <summary>
	/// Rewarded video through Unity Ads. The last requested zone id is remembered so that the
	/// result callbacks can report it.
	/// </summary>
	public class UnityAdsManager : MonoBehaviour
	{
		protected string m_lastZone = string.Empty;

		public void Create()
		{
			SetVideoKey(PluginInterface.GetKey("UnityAds/AndroidKey"));
		}

		protected void SetVideoKey(string key)
		{
		}

		public void ShowVideo(string videoId, string placementID="rewardedVideo")
		{
			// Stored before showing, so VideoComplete and NoAdAvailable report this id. The ad
			// itself is chosen by placementID.
			this.m_lastZone = videoId;
			Debug.Log("AV show video");
			ShowOptions options = new ShowOptions();
			options.resultCallback = VideoComplete;
			if (Advertisement.IsReady(placementID))
			{
				Debug.Log("AV show video started");
				Advertisement.Show(placementID, options);
			}
			else
			{
				// When the placement is not ready, the no-video callback fires at once instead of
				// showing anything.
				NoAdAvailable(videoId);
			}
		}

		public bool VideoAvailable(string videoId, string placementID="rewardedVideo")
		{
			// Readiness depends only on placementID; videoId is ignored.
			return Advertisement.IsReady(placementID);
		}

		public void VideoComplete(ShowResult result)
		{
			// Only a video watched to the end earns its reward.
			if (result == ShowResult.Finished && OnVideoWatched != null)
			{
				OnVideoWatched(this.m_lastZone);
			}
		}

		public void NoAdAvailable(string param)
		{
			// Reports m_lastZone; the param argument is ignored.
			if (NoVideoAvailable != null)
			{
				NoVideoAvailable(this.m_lastZone);
			}
		}

		public void VideoShown(string param)
		{
			if (OnVideoShown != null)
			{
				OnVideoShown();
			}
		}

		public void VideoDismissed(string param)
		{
			if (OnVideoDismissed != null)
			{
				OnVideoDismissed();
			}
		}

		public Action<string> OnVideoWatched;
		public Action OnVideoShown;
		public Action OnVideoDismissed;
		public Action<string> NoVideoAvailable;
	}

	public static string GetKey(string path)
	{
		char[] delimiterChars = { '/' };
		string[] bits = path.Split(delimiterChars);

		return string.Empty;
	}

	public static string GetPackageName()
	{
		return GetKey("BaseLibrary/AndroidPackage");
	}

	private static void LoadKeys()
	{
		TextAsset keysAsset = (TextAsset)Resources.Load("Keys", typeof(TextAsset));
		string keysText = keysAsset.text;
	}

	/// <summary>
	/// Created on first access. The name and DontDestroyOnLoad are reapplied on every access.
	/// Create is not called here, so callers must call it themselves.
	/// </summary>
	public static AdMob AdmobInstance
	{
		get
		{
			if (admobInstance == null)
			{
				admobInstance = ( new GameObject() ).AddComponent<AdMobAndroid>();
			}
			admobInstance.gameObject.name = "AdMobManager";
			UnityEngine.Object.DontDestroyOnLoad(admobInstance.gameObject);
			return admobInstance;
		}
	}

	/// <summary>
	/// Created on first access; instance is typed as the base class and returned through an
	/// as-cast.
	/// </summary>
	public static PluginInterfaceAndroid Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new PluginInterfaceAndroid();
			}
			return instance as PluginInterfaceAndroid;
		}
	}

	/// <summary>
	/// Name, persistence and Create are applied only once, when the component is first made.
	/// </summary>
	public static GameServices GameServicesInstance
	{
		get
		{
			if (gameServicesInstance == null)
			{
				gameServicesInstance = ( new GameObject() ).AddComponent<GameServicesAndroid>();
				gameServicesInstance.gameObject.name = "gameServicesManager";
				UnityEngine.Object.DontDestroyOnLoad(gameServicesInstance.gameObject);
				gameServicesInstance.Create();
			}
			return gameServicesInstance;
		}
	}

	/// <summary>
	/// Only creates the component. Callers start fetching with GetXMLFromServer.
	/// </summary>
	public static AVHouseAdManager HouseAdInstance
	{
		get
		{
			if (m_HouseAdInstance == null)
			{
				m_HouseAdInstance = ( new GameObject() ).AddComponent<AVHouseAdManager>();
				m_HouseAdInstance.gameObject.name = "AVHouseAdManager";
				UnityEngine.Object.DontDestroyOnLoad(m_HouseAdInstance.gameObject);
			}
			return m_HouseAdInstance;
		}
	}

	/// <summary>
	/// Adding the component runs OnEnable, which subscribes to the OpenIAB events. Create, which
	/// initialises OpenIAB, must still be called separately.
	/// </summary>
	public static Billing BillingInstance
	{
		get
		{
			if (billingInstance == null)
			{
				billingInstance = ( new GameObject() ).AddComponent<Billing>();
			}
			billingInstance.gameObject.name = "BillingManager";
			UnityEngine.Object.DontDestroyOnLoad(billingInstance.gameObject);
			return billingInstance;
		}
	}

	public static NativeManager NativeInstance
	{
		get
		{
			if (nativeInstance == null)
			{
				nativeInstance = ( new GameObject() ).AddComponent<NativeManagerAndroid>();
				nativeInstance.gameObject.name = "AVNativeManager";
				UnityEngine.Object.DontDestroyOnLoad(nativeInstance.gameObject);
			}
			return nativeInstance;
		}
	}

	public static UnityAdsManager UnityAdsInstance
	{
		get
		{
			if (unityAdsInstance == null)
			{
				unityAdsInstance = ( new GameObject() ).AddComponent<UnityAdsManager>();
			}
			unityAdsInstance.gameObject.name = "AVUnityManager";
			UnityEngine.Object.DontDestroyOnLoad(unityAdsInstance.gameObject);
			// Create runs on every access, not just the first, so the video key is set again each
			// time.
			unityAdsInstance.Create();
			return unityAdsInstance;
		}
	}
}

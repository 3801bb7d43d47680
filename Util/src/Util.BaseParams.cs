/*
 * Keeps program settings in five singletons: the root class and its nested server, client, Wi-Fi
 * and update groups, each with its own XML file whose path is fixed when the type initializes.
 * Public instance fields carry the defaults, and static properties read (and a few write) the
 * single instance through UniqueInstance, so callers never hold an instance. Each group's Load
 * replaces values only when its file exists, leaving the field defaults otherwise, and each
 * group's OnInit hook calls that Load. SaveAll and LoadAll handle the root first and then the four
 * nested groups in a fixed order, and setters change memory only until a Save runs.
 */
using System;
using System.Reflection;
using System.IO;

using System.Windows.Forms;
using System.Drawing;

using System.Net;

namespace Util
{
	/// <summary>
	/// Root singleton for logging switches, byte lengths, assembly names and versions; it also
	/// nests the four setting groups, whose files are saved and loaded apart from params.xml.
	/// </summary>
	public class BaseParams : GenericSingleton<BaseParams>
	{
		/// <summary>
		/// Being const, this value is baked in at compile time and cannot be changed by Load;
		/// SWVersion loads the assembly by this name.
		/// </summary>
		public const string m_MainAssemblyName = "TelteRexSrv";
		public const string m_GUIAssemblyName = "TelteRex";

		public class SrvrMan : GenericSingleton<SrvrMan>
		{
			/// <summary>
			/// Resolves the gateway host through DNS on every call, with no caching, and returns
			/// the first address in the list. Any DNS exception is swallowed and UnresolvedIP is
			/// returned, so callers test the result instead of catching errors.
			/// </summary>
			public static IPAddress GetFixedGateWayIP()
			{
				Log.SrvrLog("Rslv IPAddress for {0}", UniqueInstance.m_FixedGatewayIP);
				IPAddress rtrnIP = UnresolvedIP;

				IPHostEntry rslvdIPHostEnt = null;

				try
				{
					// GetHostEntry accepts a host name or an address literal, so the setting may
					// also hold a plain IP.
					rslvdIPHostEnt = Dns.GetHostEntry(UniqueInstance.m_FixedGatewayIP);
				}
				catch
				{
				}

				if (rslvdIPHostEnt != null)
				{
					if (rslvdIPHostEnt.AddressList != null)
					{
						// Only the first entry is used, even when DNS returns several addresses.
						rtrnIP = rslvdIPHostEnt.AddressList[0];
						Log.SrvrLog("Found IP: {0}", rtrnIP.ToString());
					}
				}
				else
				{
					Log.SrvrLog("GetFixedGateWayIP: IP not found");
				}
				return rtrnIP;
			}

			/// <summary>
			/// The failure path returns this same object, so callers can detect it with Equals or
			/// by reference.
			/// </summary>
			public static readonly IPAddress UnresolvedIP = new IPAddress(new byte[] { 0, 0, 0, 1 });

			/// <summary>
			/// Kept as text and only turned into an address by GetFixedGateWayIP.
			/// </summary>
			public string m_FixedGatewayIP = "gk.hotspot-gateway.example";
			/// <summary>
			/// The port is stored as a string, so callers must parse it before use.
			/// </summary>
			public string m_FixedGatewayPort = "80";

			public static string FixedGatewayIP
			{
				get { return UniqueInstance.m_FixedGatewayIP; }
			}
			public static string FixedGatewayPort
			{
				get { return UniqueInstance.m_FixedGatewayPort; }
			}

			public string m_HessianServiceUrl = "remoting/HessianService";
			public static string HessianServiceUrl
			{
				get { return UniqueInstance.m_HessianServiceUrl; }
			}

			/// <summary>
			/// Ten minutes: 0 hours, 10 minutes, 0 seconds.
			/// </summary>
			public System.TimeSpan m_KeepAliveMaxTime = new System.TimeSpan(0, 10, 0);

			/// <summary>
			/// Millisecond values: 90000 is 90 s, 45000 is 45 s and 5000 is 5 s.
			/// </summary>
			public int m_MilliSecBetweenTplgys = 90000;
			public int m_MilliSecRetryTimeOutRegular = 45000;
			public int m_MilliSecRetryTimeOutSuspend = 5000;
			public int m_MaxTplgyWaitWhileSuspend = 45000;
			/// <summary>
			/// A byte, so the count ranges from 0 to 255.
			/// </summary>
			public byte m_NumOfTriesWhileSuspend = 2;
			
			public static int MilliSecRetryTimeOutRegular
			{
				get { return UniqueInstance.m_MilliSecRetryTimeOutRegular; }
			}
			public static int MilliSecRetryTimeOutSuspend
			{
				get { return UniqueInstance.m_MilliSecRetryTimeOutSuspend; }
			}
			/// <summary>
			/// Setters here change only the in-memory instance; a new value reaches Sparams.xml
			/// only when Save or SaveAll runs.
			/// </summary>
			public static int MilliSecBetweenTplgys
			{
				get { return UniqueInstance.m_MilliSecBetweenTplgys; }
				set{UniqueInstance.m_MilliSecBetweenTplgys=value;}
			}
			public static System.TimeSpan KeepAliveMaxTime
			{
				get { return UniqueInstance.m_KeepAliveMaxTime; }
				set { UniqueInstance.m_KeepAliveMaxTime=value; }
			}
			public static byte NumOfTriesWhileSuspend
			{
				get { return UniqueInstance.m_NumOfTriesWhileSuspend; }
				set { UniqueInstance.m_NumOfTriesWhileSuspend = value; }
			}
			public static int MaxTplgyWaitWhileSuspend
			{
				get { return UniqueInstance.m_MaxTplgyWaitWhileSuspend; }
				set { UniqueInstance.m_MaxTplgyWaitWhileSuspend = value; }
			}

			public string m_CommCacheFolder = "CommCache";
			public string m_CatalogPrefix = "p_";

			public static string CommCacheFolder
			{
				get { return UniqueInstance.m_CommCacheFolder; }
			}
			public static string CatalogPrefix
			{
				get { return UniqueInstance.m_CatalogPrefix; }
			}


			public int m_DwnldMaxAttempts = 2;
			/// <summary>
			/// 30000 ms is 30 s, and 200000 ms is 200 s.
			/// </summary>
			public int m_DwnldWaitTimePeriod = 30000;
			public int m_DwnldHttpTimeout = 200000;
			public int m_MaxCommCacheFilesOfEachType = 3;

			public static int DwnldMaxAttempts
			{
				get { return UniqueInstance.m_DwnldMaxAttempts; }
			}
			public static int DwnldWaitTimePeriod
			{
				get { return UniqueInstance.m_DwnldWaitTimePeriod; }
			}
			public static int DwnldHttpTimeout
			{
				get { return UniqueInstance.m_DwnldHttpTimeout; }
			}
			public static int MaxCommCacheFilesOfEachType
			{
				get { return UniqueInstance.m_MaxCommCacheFilesOfEachType; }
			}

			/// <summary>
			/// The path is fixed when the type initializes, so changing Globals.TelteRexPath later
			/// does not move this file.
			/// </summary>
			public static readonly string SrvrParamsFileName = Globals.TelteRexPath("Sparams.xml");
			/// <summary>
			/// Writes unconditionally, creating or overwriting the file with the current in-memory
			/// values.
			/// </summary>
			public static void Save()
			{
				GenericSingleton<SrvrMan>.Save(SrvrParamsFileName);
			}
			/// <summary>
			/// With no file present, nothing is read and the field defaults stay in effect.
			/// </summary>
			public static void Load()
			{
				if (File.Exists(SrvrParamsFileName) )
				{
					GenericSingleton<SrvrMan>.Load(SrvrParamsFileName);
				}
			}

			/// <summary>
			/// Reloads this group through the static Load, so a present file replaces the defaults.
			/// </summary>
			protected override void OnInit()
			{
				BaseParams.SrvrMan.Load();
			}

		}

		/// <summary>
		/// Client-side settings: fallback identifiers, guest account, connectivity-check URLs and
		/// the application-data folder layout, plus machine facts captured once in the static
		/// constructor.
		/// </summary>
		public class InitCfg : GenericSingleton<InitCfg>
		{
			/// <summary>
			/// Six bytes, matching the six-byte MAC lengths set in BaseParams and WiFi.
			/// </summary>
			public byte[] m_UnknownMacAddress = new byte[6];
			public int m_UnknownUserID = 0;
			public int m_UnknownClientID = 0;
			public uint m_UnknownAccessPointID = 2022202;
			public string m_GuestUserName = "guest@hotspot-gateway.example";
			public string m_GuestPswd = "GUEST_PASSWORD";
			public int m_GuestUserID = -1;
			public string m_CurrUserFileName = "User";
			/// <summary>
			/// The property returns this same array, so element changes made by callers alter the
			/// shared list and are written out by Save.
			/// </summary>
			public string[] m_InternetCheckWebSites = { "http://www.hotspot-gateway.example/test.html", "http://www.cnn.com/", "http://www.bbc.com/" };
			public string m_UnknownSpotPassword = "14_characters_";

			/// <summary>
			/// Evaluated when the instance is constructed; Load can replace it, so the folder may
			/// differ from the current user's profile.
			/// </summary>
			public string m_AppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			public string m_OneTouchFolderName = "TelteRex OneTouch";
			public string m_TelteRexDataFolderName = "TelteRex";
			public string m_TelteRexLinksFolderName = "Links";

			/// <summary>
			/// Readonly statics assigned only in the static constructor below, so they keep the
			/// values read at startup.
			/// </summary>
			private static readonly string m_RunningExeFullPath;
			private static readonly string m_TelteRexInstallPath;
			private static readonly int m_resX;
			private static readonly int m_resY;
			public static readonly string ClientParamsFileName;

			public static uint UnknownAccessPointID
			{
				get { return UniqueInstance.m_UnknownAccessPointID; }
			}
			/// <summary>
			/// Returns the stored array itself, not a copy.
			/// </summary>
			public static byte[] UnknownMacAddress
			{
				get { return UniqueInstance.m_UnknownMacAddress; }
			}
			public static int UnknownClientID
			{
				get { return UniqueInstance.m_UnknownClientID; }
			}
			public static int GuestUserID
			{
				get { return UniqueInstance.m_GuestUserID; }
			}
			public static int UnknownUserID
			{
				get { return UniqueInstance.m_UnknownUserID; }
			}
			public static string GuestUserName
			{
				get { return UniqueInstance.m_GuestUserName; }
			}
			public static string GuestPswd
			{
				get { return UniqueInstance.m_GuestPswd; }
			}
			public static string CurrUserFileName
			{
				get { return UniqueInstance.m_CurrUserFileName; }
			}
			public static string[] InternetCheckWebSites
			{
				get { return UniqueInstance.m_InternetCheckWebSites; }
			}
			public static string UnknownSpotPassword
			{
				get { return UniqueInstance.m_UnknownSpotPassword; }
			}

			public static string AppDataFolder
			{
				get { return UniqueInstance.m_AppDataFolder; }
			}
			public static string OneTouchFolderName
			{
				get { return UniqueInstance.m_OneTouchFolderName; }
			}

			/// <summary>
			/// Computed on each read from AppDataFolder and OneTouchFolderName, so it follows any
			/// loaded change to either.
			/// </summary>
			public static string OneTouchFolderFullPath
			{
				get
				{
					return Path.Combine(AppDataFolder, OneTouchFolderName);
				}
			}

			public static string TelteRexDataFolderName
			{
				get { return UniqueInstance.m_TelteRexDataFolderName; }
			}

			public static string TelteRexLinksFolderName
			{
				get { return UniqueInstance.m_TelteRexLinksFolderName; }
			}

			public static string TelteRexDataFolderFullPath
			{
				get
				{
					return Path.Combine(AppDataFolder, TelteRexDataFolderName);
				}
			}

			/// <summary>
			/// For example, AppData\TelteRex\Links, built from the data folder plus the links
			/// folder name.
			/// </summary>
			public static string OneTouchLinksFolder
			{
				get
				{
					return Path.Combine(TelteRexDataFolderFullPath, TelteRexLinksFolderName);
				}
			}

			public static string TelteRexInstallPath
			{
				get { return m_TelteRexInstallPath; }
			}
			public static string RunningExeFullPath
			{
				get { return m_RunningExeFullPath; }
			}
			/// <summary>
			/// Primary display size captured once at type initialization; later resolution changes
			/// are not reflected.
			/// </summary>
			public static int ResX
			{
				get { return m_resX; }
			}
			public static int ResY
			{
				get { return m_resY; }
			}

			public static void Load()
			{
				if ( File.Exists(ClientParamsFileName) )
				{
					GenericSingleton<InitCfg>.Load(ClientParamsFileName);
				}
			}
			public static void Save()
			{
				GenericSingleton<InitCfg>.Save(ClientParamsFileName);
			}

			protected override void OnInit()
			{
				BaseParams.InitCfg.Load();
			}
			/// <summary>
			/// Runs once, before any static member of InitCfg is first used; an exception here
			/// surfaces as TypeInitializationException on every later access to the type.
			/// </summary>
			static InitCfg()
			{
				// GetExecutingAssembly is the assembly containing this code, so this is the path
				// of the library file holding InitCfg, and the next line takes its folder.
				m_RunningExeFullPath = Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName;
				m_TelteRexInstallPath = Path.GetDirectoryName(m_RunningExeFullPath);
				m_resX = Screen.PrimaryScreen.Bounds.Width;
				m_resY = Screen.PrimaryScreen.Bounds.Height;
				ClientParamsFileName = Globals.TelteRexPath("CfgParams.xml");
			}
		}

		/// <summary>
		/// Wi-Fi sizes and limits; its static properties are all read-only, so values change only
		/// through the public fields or Load.
		/// </summary>
		public class WiFi : GenericSingleton<WiFi>
		{
			public byte m_MacAddrLength = 6;
			/// <summary>
			/// 2 * 4 = 8, twice the four bytes of BaseParams.m_IPAddressLength.
			/// </summary>
			public byte m_IPAddrLength = 2 * 4;
			public byte m_SsidLength = 32;

			public int m_NdisStartBufferSize = 4192;
			public int m_NdisBufferChunk = 256;
			public int m_NdisMaxAllowedBufferSize = 120000;
			public int m_WaitAfterScanClear = 1000;
			public int m_MaxReasonableAmountOfSpots = 10000;
			public int m_MinimumTimeBetweenScans = 550;

			public static byte MacAddrLength
			{
				get { return UniqueInstance.m_MacAddrLength; }
			}
			public static byte IPAddrLength
			{
				get { return UniqueInstance.m_IPAddrLength; }
			}
			public static byte SsidLength
			{
				get { return UniqueInstance.m_SsidLength; }
			}
			public static int NdisStartBufferSize
			{
				get { return UniqueInstance.m_NdisStartBufferSize; }
			}
			
			public static int NdisBufferChunk
			{
				get { return UniqueInstance.m_NdisBufferChunk; }
			}
			public static int NdisMaxAllowedBufferSize
			{
				get { return UniqueInstance.m_NdisMaxAllowedBufferSize; }
			}
			public static int WaitAfterScanClear
			{
				get { return UniqueInstance.m_WaitAfterScanClear; }
			}
			public static int MaxReasonableAmountOfSpots
			{
				get { return UniqueInstance.m_MaxReasonableAmountOfSpots; }
			}

			public static int MinimumTimeBetweenScans
			{
				get {return UniqueInstance.m_MinimumTimeBetweenScans; }
			}

			public static readonly string WiFiParamsFileName = Globals.TelteRexPath("WParams.xml");
			public static void Load()
			{
				if ( File.Exists(WiFiParamsFileName) )
				{
					GenericSingleton<WiFi>.Load(WiFiParamsFileName);
				}
			}
			public static void Save()
			{
				GenericSingleton<WiFi>.Save(WiFiParamsFileName);
			}

			protected override void OnInit()
			{
				WiFi.Load();
			}
		}

		/// <summary>
		/// Holds update details set through the static setters, plus notification timing and a
		/// completion flag; values reach UpdtParams.xml only through Save.
		/// </summary>
		public class Update : GenericSingleton<Update>
		{
			public byte m_Flags = 0x00;
			public long m_TelterexVer = 0;
			public string m_Title = String.Empty;
			public string m_Descr = String.Empty;
			public string m_Host = String.Empty;
			public string m_Path = String.Empty;
			/// <summary>
			/// A short, so ports above 32767 cannot be stored.
			/// </summary>
			public short m_Port = 0;
			public int m_KBytes = 0;

			/// <summary>
			/// Stays MinValue until a caller records a time, so any elapsed-time check against it
			/// sees a very large gap.
			/// </summary>
			public DateTime m_LastNotifTime = DateTime.MinValue;
			/// <summary>
			/// 7 × 24 × 60 × 60 = 604800 seconds.
			/// </summary>
			public uint m_SecToShowNotif = 7 * 24 * 60 * 60; //7 days

			public bool m_UpdateComplete = false;

			public static readonly string UpdateParamsFileName = Globals.TelteRexPath("UpdtParams.xml");
			public static void Load()
			{
				if ( File.Exists(UpdateParamsFileName) )
				{
					GenericSingleton<Update>.Load(UpdateParamsFileName);
				}
			}
			public static void Save()
			{
				GenericSingleton<Update>.Save(UpdateParamsFileName);
			}

			protected override void OnInit()
			{
				Update.Load();
			}

			public static byte Flags
			{
				set { UniqueInstance.m_Flags = value; }
				get { return UniqueInstance.m_Flags; }
			}
			public static long TelterexVer
			{
				set { UniqueInstance.m_TelterexVer = value; }
				get { return UniqueInstance.m_TelterexVer; }
			}
			public static string Title
			{
				set { UniqueInstance.m_Title = value; }
				get { return UniqueInstance.m_Title; }
			}
			public static string Descr
			{
				set { UniqueInstance.m_Descr = value; }
				get { return UniqueInstance.m_Descr; }
			}
			public static string Host
			{
				set { UniqueInstance.m_Host = value; }
				get { return UniqueInstance.m_Host; }
			}
			/// <summary>
			/// Inside Update the simple name Path now means this string property, so System.IO.Path
			/// must be written fully qualified in this class.
			/// </summary>
			public static string Path
			{
				set { UniqueInstance.m_Path = value; }
				get { return UniqueInstance.m_Path; }
			}
			public static short Port
			{
				set { UniqueInstance.m_Port = value; }
				get { return UniqueInstance.m_Port; }
			}
			public static int KBytes
			{
				set { UniqueInstance.m_KBytes = value; }
				get { return UniqueInstance.m_KBytes; }
			}
			
			public static bool UpdateComplete
			{
				set { UniqueInstance.m_UpdateComplete = value; }
				get { return UniqueInstance.m_UpdateComplete; }
			}
			public static DateTime LastNotifTime
			{
				set { UniqueInstance.m_LastNotifTime = value; }
				get { return UniqueInstance.m_LastNotifTime; }
			}
			public static uint SecToShowNotif
			{
				get { return UniqueInstance.m_SecToShowNotif; }
			}
		}

		/// <summary>
		/// Saves the root only; nested groups are written by their own Save or by SaveAll.
		/// </summary>
		public static void Save()
		{
			GenericSingleton<BaseParams>.Save(ParamsFileName);
		}
		public static void Load()
		{
			if ( File.Exists(ParamsFileName) )
			{
				GenericSingleton<BaseParams>.Load(ParamsFileName);
			}
		}

		/// <summary>
		/// Writes params.xml, Sparams.xml, CfgParams.xml, WParams.xml and UpdtParams.xml in that
		/// order; an exception from one Save stops the rest.
		/// </summary>
		public static void SaveAll()
		{
			GenericSingleton<BaseParams>.Save(ParamsFileName);
			BaseParams.SrvrMan.Save();
			BaseParams.InitCfg.Save();
			BaseParams.WiFi.Save();
			BaseParams.Update.Save();
		}
		/// <summary>
		/// Unlike Load, the root file is read here without a File.Exists check; the nested loads
		/// keep their own checks.
		/// </summary>
		public static void LoadAll()
		{
			GenericSingleton<BaseParams>.Load(ParamsFileName);
			BaseParams.SrvrMan.Load();
			BaseParams.InitCfg.Load();
			BaseParams.WiFi.Load();
			BaseParams.Update.Load();

		}

		protected override void OnInit()
		{
			Load();
		}

		public static readonly string ParamsFileName = Globals.TelteRexPath("params.xml");
		public bool m_LogActivated = false;
		public bool m_ReportStackActivated = false;
		public bool m_DoCnctLstLog = false;

		public static bool LogActivated
		{
			get { return UniqueInstance.m_LogActivated; }
		}
		/// <summary>
		/// Reads m_MaxLogFileLength, declared further down with a default of 1500000.
		/// </summary>
		public static int MaxLogFileLength { get { return UniqueInstance.m_MaxLogFileLength; } }
		public static bool ReportStackActivated
		{
			get { return UniqueInstance.m_ReportStackActivated; }
		}

		public static string MainAssemblyName
		{
			get { return m_MainAssemblyName; }
		}

		public static string GUIAssemblyName
		{
			get { return m_GUIAssemblyName; }
		}

		/// <summary>
		/// Four bytes, half of WiFi.m_IPAddrLength.
		/// </summary>
		public byte m_IPAddressLength = 4;
		public int m_MaxLogFileLength = 1500000;
		public byte m_MacByteLngth = 6;

		public static byte MACByteLngth
		{
			get { return UniqueInstance.m_MacByteLngth; }
		}
		public static byte IPAddressLength
		{
			get { return UniqueInstance.m_IPAddressLength; }
		}

		private static System.Version m_SWVersion = null;
		private static System.Version m_GUIVersion = null;

		public static System.Version SWVersion
		{
			get
			{
				if (m_SWVersion == null)
				{
					//default version
					try
					{
						m_SWVersion = new System.Version(0,0,0,1);
						m_SWVersion = System.Reflection.Assembly.Load(m_MainAssemblyName).GetName().Version; 
					}
					catch {}
				}
				return m_SWVersion;
			}
		}

		/// <summary>
		/// Same lazy pattern as SWVersion, using the GUI assembly name.
		/// </summary>
		public static System.Version GUIVersion
		{
			get
			{
				if (m_GUIVersion == null)
				{
					//default version
					try
					{
						m_GUIVersion = new System.Version(0,0,0,1);
						m_GUIVersion = System.Reflection.Assembly.Load(m_GUIAssemblyName).GetName().Version; 
					}
					catch {}
				}
				return m_GUIVersion;
			}
		}

		public string m_TmpExtension = ".tmp";
		public static string TmpExtension
		{
			get { return UniqueInstance.m_TmpExtension; }
		}

		public static bool DoCnctLstLog
		{
			get { return UniqueInstance.m_DoCnctLstLog; }
		}

		public int  m_GuiScanRefreshTime = 3000;
		public static int GuiScanRefreshTime
		{
			get { return UniqueInstance.m_GuiScanRefreshTime; }
		}

	}
}

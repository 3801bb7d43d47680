using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using BelraBex;
using CommEngine;
using Comm;
using FenneTia;
using Prot.Enums;
using Prot.ServerObjs.Req;
using SolveTo;
using Util;
using Vendors;
using Xunit;
using EServiceMessages = FenneTia.EServiceMessages;

/// <summary>
/// A client window as the stand-in transport makes one (a UDP port registered in the windows
/// folder): keeps what it is sent, posts through the coredll stand-in.
/// </summary>
public class TestWindow : IDisposable
{
	[DllImport("coredll.dll")]
	private static extern int PostMessage(IntPtr HWND, uint Msg, IntPtr wParam, long lParam);

	private readonly UdpClient m_Socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
	private readonly string m_RegFile;
	private readonly List<long[]> m_Msgs = new List<long[]>();
	public IntPtr Service;

	public TestWindow()
	{
		// The transport finds a window by a file named after its handle, which is the UDP port.
		m_RegFile = Path.Combine(Path.GetTempPath(), "msgwindows", Hwnd.ToString());
		Directory.CreateDirectory(Path.GetDirectoryName(m_RegFile));
		File.WriteAllText(m_RegFile, string.Empty);
		new Thread(delegate()
		{
			IPEndPoint from = null;
			try
			{
				while (true)
				{
					byte[] d = m_Socket.Receive(ref from);
					lock (m_Msgs)
						m_Msgs.Add(new long[] { BitConverter.ToInt32(d, 0), BitConverter.ToInt64(d, 4), BitConverter.ToInt64(d, 12) });
				}
			}
			catch (Exception)
			{
			}
		}) { IsBackground = true }.Start();
	}

	public IntPtr Hwnd
	{
		get { return new IntPtr(((IPEndPoint)m_Socket.Client.LocalEndPoint).Port); }
	}

	public void Post(EClientMessages _Msg)
	{
		// wParam carries this window's handle so the service knows where to answer.
		PostMessage(Service, (uint)_Msg, Hwnd, 0);
	}

	public void Clear()
	{
		lock (m_Msgs)
			m_Msgs.Clear();
	}

	/// <summary>
	/// The first _Msg after the one found before (or after Clear); its wParam and lParam.
	/// </summary>
	public long[] WaitFor(EServiceMessages _Msg)
	{
		// Up to 300 tries 100 ms apart, about 30 s; the sleep runs after each miss.
		for (int i = 0; i < 300; i++, Thread.Sleep(100))
			lock (m_Msgs)
			{
				int at = m_Msgs.FindIndex(delegate(long[] _M) { return _M[0] == (int)_Msg; });
				if (at >= 0)
				{
					long[] m = m_Msgs[at];
					// Drops the match and everything before it. A later WaitFor sees only newer
					// messages, so a series of WaitFor calls checks their order.
					m_Msgs.RemoveRange(0, at + 1);
					return m;
				}
			}
		throw new TimeoutException(_Msg + " not received");
	}

	public void Dispose()
	{
		File.Delete(m_RegFile);
		m_Socket.Close();
	}
}

/// <summary>
/// TelteRexSrv.exe as a process of its own: it comes up, answers a GUI and quits when told.
/// </summary>
public class ServiceProcessTests
{
	[Fact]
	public void Service_ComesUpAnswersTheGuiAndQuits()
	{
		string air = Path.Combine(Path.GetTempPath(), "telterex_service_empty_air.txt");
		// An empty air file: the service starts with no AP in sight.
		File.WriteAllText(air, string.Empty);
		using (TestWindow gui = new TestWindow())
		{
			ProcessStartInfo psi = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TelteRexSrv.exe"));
			psi.UseShellExecute = false;
			psi.EnvironmentVariables["TELTEREX_RADIO_FILE"] = air;
			using (Process srv = Process.Start(psi))
			{
				try
				{
					// The service's handle comes in the wParam of the UP message.
					gui.Service = new IntPtr(gui.WaitFor(EServiceMessages.TELTEREX_SERVICE_UP_MSG)[1]);
					gui.Post(EClientMessages.TELTEREX_CLIENT_GUI_UP_MSG);
					Assert.Equal((long)gui.Service, gui.WaitFor(EServiceMessages.TELTEREX_SERVICE_HWND_MSG)[1]);
					RegKey reg = new RegKey();
					// 1 while the service runs; after quitting the value is gone and the default
					// -1 is read.
					Assert.Equal(1, reg.GetInt(Consts.Reg.WiFiState, -1));
					Assert.Equal(1, reg.GetInt(Consts.Reg.AutuMode, -1));

					gui.Post(EClientMessages.TELTEREX_CLIENT_QUIT_SERVICE_MSG);
					gui.WaitFor(EServiceMessages.TELTEREX_SERVICE_TERMINATED_MSG);
					Assert.True(srv.WaitForExit(20000));
					Assert.Equal(-1, reg.GetInt(Consts.Reg.WiFiState, -1));
				}
				finally
				{
					if (!srv.HasExited)
						srv.Kill();
					ServiceFixture.DeleteLists();
				}
			}
		}
	}
}

/// <summary>
/// The service as Engine joins it, in this process, with the server stand-in and a GUI client window; Local.bin starts with HomeNet's key.
/// </summary>
public class ServiceFixture : IDisposable
{
	public static readonly byte[] Cafe = { 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x01 };
	public static readonly byte[] Airport = { 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x02 };
	public static readonly byte[] Home = { 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x03 };
	public static readonly byte[] Library = { 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x05 };
	public const string CafeLine = "CafeFree, 00-1A-2B-3C-4D-01, -48, OPEN,";
	public const string AirportLine = "AirportWiFi, 00-1A-2B-3C-4D-02, -63, OPEN,";
	public const string HomeLine = "HomeNet, 00-1A-2B-3C-4D-03, -57, WPA, secret123";
	public const string OldLine = "OldRouter, 00-1A-2B-3C-4D-04, -81, WEP, 12345";
	public const string LibraryLine = "CityLibrary, 00-1A-2B-3C-4D-05, -70, OPEN,";

	private static readonly string Root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..");
	public readonly string State = Path.Combine(Path.GetTempPath(), "telterex_service_" + Guid.NewGuid().ToString("N"));
	public readonly TelteRexServer.Server Server;
	public readonly TestWindow Gui = new TestWindow();
	private readonly Thread m_Engine = new Thread(Engine.Main);
	/// <summary>
	/// Kept so Dispose can restore the settings this fixture overrides.
	/// </summary>
	private readonly string[] m_Sites = BaseParams.InitCfg.InternetCheckWebSites;
	private readonly string m_Gateway = BaseParams.SrvrMan.FixedGatewayIP;

	public ServiceFixture()
	{
		SetAir(CafeLine, AirportLine, HomeLine);
		// The update's port is an Int16, so the server is below 32768.
		int port = 20000 + (Process.GetCurrentProcess().Id + 1) % 10000;
		// pid + 1 keeps this port apart from the one the protocol test derives from the same pid.
		Server = new TelteRexServer.Server(new string[] { Path.Combine(Root, "stubs", "TelteRexServer", "server.cfg"), "Port=" + port,
			"StateFolder=" + State });
		Server.Start();
		BaseParams.InitCfg.UniqueInstance.m_InternetCheckWebSites = new string[] { Server.BaseUrl + "test.html" };
		BaseParams.SrvrMan.UniqueInstance.m_FixedGatewayIP = "127.0.0.1";
		BaseParams.SrvrMan.UniqueInstance.m_FixedGatewayPort = port.ToString();
		// A topology every 3 s and a 1 s download wait keep the session tests within their waits.
		BaseParams.SrvrMan.MilliSecBetweenTplgys = 3000;
		BaseParams.SrvrMan.UniqueInstance.m_DwnldWaitTimePeriod = 1000;
		BaseParams.Update.UpdateComplete = false;
		BaseParams.Update.LastNotifTime = DateTime.MinValue;
		// Client id 0 and an unresolved server address make the service register anew; the session
		// test expects a non-zero id afterwards.
		Prot.Profs.Client.CurrClientID = 0;
		Prot.Profs.Server.CurrCommSrvrIP = Prot.Profs.Server.UnresolvedIPAddr;
		Prot.Profs.SaveAll(true);
		// No catalogs at start, so the session test can wait for exactly one.
		if (Directory.Exists(Globals.TelteRexDataPath("CommCache")))
			Directory.Delete(Globals.TelteRexDataPath("CommCache"), true);
		// Written before the engine starts, so the service loads HomeNet's key from Local.bin.
		APCache cache = new APCache("Local.bin", ESavingFlagAttribute.Both);
		APInfo home = new APInfo();
		home.MacAddr = Home;
		home.Password = "secret123";
		cache.Add(home);
		cache.Save();

		// Handshake: wait for UP, send GUI_UP, then wait for the HWND answer before any test
		// posts.
		m_Engine.Start();
		Gui.Service = new IntPtr(Gui.WaitFor(EServiceMessages.TELTEREX_SERVICE_UP_MSG)[1]);
		Gui.Post(EClientMessages.TELTEREX_CLIENT_GUI_UP_MSG);
		Gui.WaitFor(EServiceMessages.TELTEREX_SERVICE_HWND_MSG);
	}

	public static void SetAir(params string[] _Lines)
	{
		string file = Path.Combine(Path.GetTempPath(), "telterex_service_air.txt");
		File.WriteAllLines(file, _Lines);
		Environment.SetEnvironmentVariable("TELTEREX_RADIO_FILE", file);
	}

	/// <summary>
	/// Waits up to 15 s for _Cond to hold once.
	/// </summary>
	public static void Until(Func<bool> _Cond)
	{
		bool met;
		// Checks the condition before each sleep, up to 150 times 100 ms; the last result is
		// asserted.
		for (int i = 0; !(met = _Cond()) && (i < 150); i++)
			Thread.Sleep(100);
		Assert.True(met);
	}

	public void Dispose()
	{
		// The service has to confirm termination before the engine thread is joined.
		Gui.Post(EClientMessages.TELTEREX_CLIENT_QUIT_SERVICE_MSG);
		Gui.WaitFor(EServiceMessages.TELTEREX_SERVICE_TERMINATED_MSG);
		// Mono posts the end of a message loop to the thread that first used WinForms: when that
		// was another test's thread, the engine's loop is ended here.
		if (!m_Engine.Join(5000))
			m_Engine.Abort();
		// After an Abort, this waits for the thread to actually end.
		m_Engine.Join();
		Gui.Dispose();
		Server.Stop();
		Directory.Delete(State, true);
		BaseParams.InitCfg.UniqueInstance.m_InternetCheckWebSites = m_Sites;
		BaseParams.SrvrMan.UniqueInstance.m_FixedGatewayIP = m_Gateway;
		// Files that the update download in the session test leaves behind.
		File.Delete(Globals.TelteRexPath("TelteRexUpdate.cab"));
		File.Delete(BaseParams.Update.UpdateParamsFileName);
		DeleteLists();
	}

	/// <summary>
	/// The list files a GUI would have read and deleted.
	/// </summary>
	public static void DeleteLists()
	{
		foreach (string list in Directory.GetFiles(Globals.TelteRexDataPath(string.Empty), "*List*"))
			File.Delete(list);
	}
}

public class ServiceTests : IClassFixture<ServiceFixture>
{
	private class ListReader : IObjCreator
	{
		public readonly List<APInfo> APs = new List<APInfo>();

		/// <summary>
		/// Deserialize asks for a new object per item, so both lists collect into APs.
		/// </summary>
		public object CreateNew()
		{
			APInfo ap = new APInfo();
			APs.Add(ap);
			return ap;
		}
	}

	private readonly ServiceFixture m_Srv;
	private readonly TestWindow m_Gui;

	public ServiceTests(ServiceFixture _Srv)
	{
		m_Srv = _Srv;
		m_Gui = _Srv.Gui;
		// The fixture is shared across tests, so each test starts from the three APs and no old
		// messages.
		ServiceFixture.SetAir(ServiceFixture.CafeLine, ServiceFixture.AirportLine, ServiceFixture.HomeLine);
		m_Gui.Clear();
	}

	private static void SetReg(string _Name, string _Value)
	{
		new RegKey().Set(_Name, _Value);
	}

	[Fact]
	public void Scan_WritesTheListsTheTotalsAndKeepsTheCache()
	{
		m_Gui.Post(EClientMessages.TELTEREX_CLIENT_SCAN_REQ_MSG);
		long scan = m_Gui.WaitFor(EServiceMessages.TELTEREX_SERVICE_SCAN_UPDATED_MSG)[2];

		ListReader lists = new ListReader();
		SmartSerializer.Deserialize(Globals.TelteRexDataPath("ConList" + scan), lists, ESavingFlagAttribute.ZIP_SERIALIZACION, true);
		SmartSerializer.Deserialize(Globals.TelteRexDataPath("LockedList" + scan), lists, ESavingFlagAttribute.ZIP_SERIALIZACION, true);
		// Only APs seen in this scan are counted.
		List<string> names = lists.APs.FindAll(delegate(APInfo _Ap) { return _Ap.Seen; }).ConvertAll<string>(delegate(APInfo _Ap) { return _Ap.Name; });
		names.Sort();
		Assert.Equal(new string[] { "AirportWiFi", "CafeFree", "HomeNet" }, names.ToArray());
		RegKey reg = new RegKey();
		int total = 0;
		foreach (string cat in Enum.GetNames(typeof(ECommonCategories)))
			total += reg.GetInt(Consts.Reg.CommonCategoryPrefix + cat, 0);
		// Three APs in sight, each counted once over the common categories.
		Assert.Equal(3, total);
		// HomeNet's key came from Local.bin, written before the service started.
		Assert.True(Engine.APListMan.FindAPInList(ServiceFixture.Home).HasPassword);
	}

	[Fact]
	public void AutoMode_ConnectsToTheBestAPAndChecksTheInternet()
	{
		SetReg(Consts.Reg.GeneralOptions[(int)Thesis.GENERAL_OPTIONS.ALWAYS_VERIFY_INTERNET], "1");
		try
		{
			m_Gui.Post(EClientMessages.TELTEREX_CLIENT_RELOAD_PARAMS_MSG);
			APInfo verified = new APInfo();
			verified.Verified = true;
			// Waits until the reloaded options require the Internet check even for a verified AP.
			ServiceFixture.Until(delegate() { return !Vendor.Current.SkipInternetCheck(verified); });
			// Auto mode has to start from no association.
			WiFiImpl.Disconnect();
			m_Gui.Post(EClientMessages.TELTEREX_CLIENT_AUTU_MODE_MSG);

			// Because WaitFor drops earlier messages, these four must arrive in this order.
			m_Gui.WaitFor(EServiceMessages.TELTEREX_SERVICE_TRYING_TO_CONNECT_MSG);
			m_Gui.WaitFor(EServiceMessages.TELTEREX_SERVICE_WIFI_ASSOCIATE_MSG);
			m_Gui.WaitFor(EServiceMessages.TELTEREX_SERVICE_VERIFYING_AP_MSG);
			m_Gui.WaitFor(EServiceMessages.TELTEREX_SERVICE_WIFI_CONNECT_MSG);
			Assert.NotEqual(string.Empty, WiFiImpl.GetAssociatedSSID());
			Assert.Equal(WiFiImpl.GetAssociatedSSID(), new RegKey().GetStr(Consts.Reg.SSID));
		}
		finally
		{
			new RegKey().DeleteValue(Consts.Reg.GeneralOptions[(int)Thesis.GENERAL_OPTIONS.ALWAYS_VERIFY_INTERNET]);
			m_Gui.Post(EClientMessages.TELTEREX_CLIENT_RELOAD_PARAMS_MSG);
		}
	}

	[Fact]
	public void WiFiOffAndOn_SwitchTheRadioAndAutoModeFailsWithNoUsableAP()
	{
		// Only a WEP AP with no known key is in the air, so no AP is usable.
		ServiceFixture.SetAir(ServiceFixture.OldLine);
		// Auto mode is asked for before the radio goes off; it fails only once the radio is on
		// again.
		m_Gui.Post(EClientMessages.TELTEREX_CLIENT_AUTU_MODE_MSG);
		m_Gui.Post(EClientMessages.TELTEREX_CLIENT_TURN_WIFI_OFF_MSG);
		m_Gui.WaitFor(EServiceMessages.TELTEREX_SERVICE_WIFI_OFF_MSG);
		Assert.False(WiFiImpl.Power);
		Assert.Equal(0, new RegKey().GetInt(Consts.Reg.WiFiState, -1));

		m_Gui.Clear();
		m_Gui.Post(EClientMessages.TELTEREX_CLIENT_TURN_WIFI_ON_MSG);
		m_Gui.WaitFor(EServiceMessages.TELTEREX_SERVICE_WIFI_ON_MSG);
		Assert.True(WiFiImpl.Power);
		Assert.Equal(1, new RegKey().GetInt(Consts.Reg.WiFiState, -1));
		m_Gui.WaitFor(EServiceMessages.TELTEREX_SERVICE_AUTO_CONNECT_FAILED_MSG);
	}

	[Fact]
	public void ManualConnect_WithTheRightKeyAssociatesAndWithAWrongOneFails()
	{
		SetReg(Consts.Reg.MacAddrToCon, "00-1A-2B-3C-4D-03");
		SetReg(Consts.Reg.PasswordToCon, "wrong");
		m_Gui.Post(EClientMessages.TELTEREX_CLIENT_MANUAL_CONNECT_MSG);
		m_Gui.WaitFor(EServiceMessages.TELTEREX_SERVICE_MAN_CONNECT_FAILED_MSG);
		// A failed manual connect leaves auto mode off.
		Assert.Equal(0, new RegKey().GetInt(Consts.Reg.AutuMode, -1));

		SetReg(Consts.Reg.PasswordToCon, "secret123");
		m_Gui.Post(EClientMessages.TELTEREX_CLIENT_MANUAL_CONNECT_MSG);
		m_Gui.WaitFor(EServiceMessages.TELTEREX_SERVICE_WIFI_ASSOCIATE_MSG);
		m_Gui.WaitFor(EServiceMessages.TELTEREX_SERVICE_WIFI_CONNECT_MSG);
		Assert.Equal("HomeNet", WiFiImpl.GetAssociatedSSID());
	}

	[Fact]
	public void ServerSession_RegistersOnceAppliesTopologyCatalogsAndUpdate()
	{
		SetReg(Consts.Reg.MacAddrToCon, "00-1A-2B-3C-4D-01");
		SetReg(Consts.Reg.PasswordToCon, string.Empty);
		m_Gui.Post(EClientMessages.TELTEREX_CLIENT_MANUAL_CONNECT_MSG);
		m_Gui.WaitFor(EServiceMessages.TELTEREX_SERVICE_WIFI_CONNECT_MSG);
		SetReg(Consts.Reg.UserNameToCon, BaseParams.InitCfg.GuestUserName);
		SetReg(Consts.Reg.UserPasswordToCon, BaseParams.InitCfg.GuestPswd);
		m_Gui.Clear();
		m_Gui.Post(EClientMessages.TELTEREX_CLIENT_SERVER_LOGIN_MSG);

		// Register result 1 and three topology entries, one per AP in the air.
		Assert.Equal(1, m_Gui.WaitFor(EServiceMessages.TELTEREX_SERVICE_CLIENT_REG_RES_MSG)[2]);
		Assert.Equal((long)ECStatus.STATUS_OK, m_Gui.WaitFor(EServiceMessages.TELTEREX_SERVICE_LOGIN_RES_MSG)[2]);
		Assert.Equal(3, m_Gui.WaitFor(EServiceMessages.TELTEREX_SERVICE_TOPLOGY_RES_MSG)[2]);
		// One line in clients.txt: the client registered once.
		Assert.Single(File.ReadAllLines(Path.Combine(m_Srv.State, "clients.txt")));
		Assert.NotEqual(0, Prot.Profs.Client.CurrClientID);
		APInfo cafe = Engine.APListMan.FindAPInList(ServiceFixture.Cafe);
		APInfo airport = Engine.APListMan.FindAPInList(ServiceFixture.Airport);
		Assert.Equal(Prot.ECategories.COFFEESHOP, cafe.Category);
		Assert.Equal(ELoginType.ACCEPT_TERMS, cafe.LoginType);
		Assert.True(airport.IsCP && airport.Paid);

		// The catalog the server offered places an AP the lists meet later.
		ServiceFixture.Until(delegate() { return Engine.ServerRes.CommCacheMngr.CatalogFiles.Count == 1; });
		// Library is in the catalog and not in the topology answer; it appears only after this
		// scan.
		ServiceFixture.SetAir(ServiceFixture.CafeLine, ServiceFixture.AirportLine, ServiceFixture.HomeLine, ServiceFixture.LibraryLine);
		m_Gui.Post(EClientMessages.TELTEREX_CLIENT_SCAN_REQ_MSG);
		ServiceFixture.Until(delegate() { return Engine.APListMan.FindAPInList(ServiceFixture.Library) != null; });
		Assert.Equal(ELoginType.SIGN_IN, Engine.APListMan.FindAPInList(ServiceFixture.Library).LoginType);

		// The update came with the first connect; it is told again after the next cycle.
		BaseParams.Update.LastNotifTime = DateTime.MinValue;
		m_Gui.WaitFor(EServiceMessages.TELTEREX_SERVICE_VERSION_UPDATE);
		Assert.True(File.Exists(new RegKey().GetStr(Consts.Reg.UpdatePath)));

		// In regular mode the service reports the update to the server.
		Engine.ServerRes.SetActiveMode(EActiveMode.REGULAR);
		ServiceFixture.Until(delegate() { return File.ReadAllText(Path.Combine(m_Srv.State, "reports.txt")).Contains("reportUpdate"); });
	}

	[Fact]
	public void RemoveApproveAndClearCache_ChangeTheCache()
	{
		APInfo cafe = Engine.APListMan.FindAPInList(ServiceFixture.Cafe);
		cafe.Preferred = true;
		SetReg(Consts.Reg.RemoveApproveMacAddr, cafe.MacAddrStr);
		m_Gui.Post(EClientMessages.TELTEREX_CLIENT_REMOVE_MY_APPROVE_MSG);
		ServiceFixture.Until(delegate() { return !cafe.Preferred; });

		// An AP out of sight, preferred in the cache only.
		APCache cache = (APCache)typeof(APListMan).GetField("m_LocalCache", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Engine.APListMan);
		APInfo gone = new APInfo();
		// A MAC that is not in the air, so it exists only in the cache.
		gone.MacAddr = new byte[] { 0x02, 0, 0, 0, 0, 0x47 };
		gone.Preferred = true;
		cache.Add(gone);
		SetReg(Consts.Reg.RemoveApproveMacAddr, gone.MacAddrStr);
		m_Gui.Post(EClientMessages.TELTEREX_CLIENT_REMOVE_MY_APPROVE_MSG);
		ServiceFixture.Until(delegate() { return !gone.Preferred; });
		// Withdrawing approval for an AP that is out of sight removes it from the cache entirely.
		Assert.Null(cache.Find(gone.MacAddr));

		Assert.NotEmpty(Engine.APListMan.GetLockedHash());
		m_Gui.Post(EClientMessages.TELTEREX_CLIENT_CLEAR_CACHE_MSG);
		ServiceFixture.Until(delegate() { return Engine.APListMan.GetLockedHash().Count == 0; });
	}

	[Fact]
	public void InternetCheck_AnotherPageBodyMeansACaptivePortal()
	{
		string[] sites = BaseParams.InitCfg.InternetCheckWebSites;
		try
		{
			// The catalog page's body differs from the test page, which counts as a captive
			// portal.
			BaseParams.InitCfg.UniqueInstance.m_InternetCheckWebSites = new string[] { m_Srv.Server.BaseUrl + "catalogs/p_local" };
			WiFiMan probe = new WiFiMan();
			Assert.False(probe.TestInternet(false));
			Assert.True(probe.WasCPDetected);

			BaseParams.InitCfg.UniqueInstance.m_InternetCheckWebSites = sites;
			probe = new WiFiMan();
			Assert.True(probe.TestInternet(false));
			Assert.False(probe.WasCPDetected);

			// The only site answers nothing that settles it (no such page): no Internet, at once.
			BaseParams.InitCfg.UniqueInstance.m_InternetCheckWebSites = new string[] { m_Srv.Server.BaseUrl + "missing.html" };
			probe = new WiFiMan();
			// Run as a task with a 20 s limit, so a hang fails the test instead of blocking it.
			System.Threading.Tasks.Task<bool> check = System.Threading.Tasks.Task.Run(() => probe.TestInternet(false));
			Assert.True(check.Wait(20000));
			Assert.False(check.Result);
		}
		finally
		{
			BaseParams.InitCfg.UniqueInstance.m_InternetCheckWebSites = sites;
		}
	}

	[Fact]
	public void TopologyAnswer_IsAppliedToTheAP()
	{
		APInfo home = Engine.APListMan.FindAPInList(ServiceFixture.Home);
		home.Password = "secret123";
		home.Verified = true;
		CCMP_IE_TopologyRspV3 rsp = new CCMP_IE_TopologyRspV3();
		rsp.MacAddr = new CT_MacAddr(ServiceFixture.Home);
		rsp.SsId = new CT_SSID(Encoding.ASCII.GetBytes("HomeNet"));
		rsp.CnrId = new CT_CnrID(77);
		rsp.CategoryId = Prot.ECategories.HOTEL;
		rsp.LoginType = ELoginType.SIGN_IN;
		rsp.Paid = true;
		rsp.Accessability = new CT_Accessibility(EApAccessibilityIds.BAD);
		rsp.ApServiceType = new CT_ApServiceType();
		rsp.EncType = new CT_Cipher(ECipher.WPA);
		rsp.MeasurmentMask = new CT_MeasurementType();
		rsp.ConnectedUsers = new CT_Uint16();
		// A private method called by name. The second argument is six zero bytes.
		typeof(ServerMan).GetMethod("HandleTopologySingleApInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.Invoke(Engine.ServerRes, new object[] { rsp, new byte[6] });

		Assert.Equal(77, home.CnrID);
		Assert.Equal(Prot.ECategories.HOTEL, home.Category);
		Assert.Equal(ELoginType.SIGN_IN, home.LoginType);
		Assert.True(home.Paid);
		Assert.False(home.IsCP);
		// The answer clears IsCP and Verified even though the AP was verified before.
		Assert.False(home.Verified);
	}

	private static APInfo AP(string _Name, int _Rssi, bool _Locked, bool _Verified)
	{
		APInfo ap = new APInfo();
		ap.Name = _Name;
		// The last MAC byte is the first letter of the name, so names in one list must differ in
		// their first letter.
		ap.MacAddr = new byte[] { 0x02, 0, 0, 0, 0, (byte)_Name[0] };
		ap.Rssi = _Rssi;
		ap.Locked = _Locked;
		ap.Verified = _Verified;
		ap.Category = Prot.ECategories.HOTEL;
		return ap;
	}

	[Fact]
	public void NextAP_FollowsPriorityPassesTriedAPsAndLockedWithoutKey()
	{
		BaseAPList list = new BaseAPList();
		APInfo locked = AP("Locked", -40, true, false);
		APInfo verified = AP("Verified", -70, false, true);
		APInfo open = AP("Open", -50, false, false);
		list.Add(open);
		list.Add(locked);
		list.Add(verified);
		list.Sort();

		// Verified comes first, ahead of stronger signals (-40 and -50 against -70).
		Assert.Same(verified, list[0]);
		Assert.Same(verified, list.NextPossibleAP);
		verified.ConAttempted = true;
		Assert.Same(open, list.NextPossibleAP);
		open.ConAttempted = true;
		// The locked AP has no key, so it is skipped and nothing is left.
		Assert.Null(list.NextPossibleAP);
		Assert.Same(verified, list.NextPossibleTriedAP);
		Assert.Same(open, list.NextPossibleTriedAP);
		// Tried APs are returned once each, in list order, then null.
		Assert.Null(list.NextPossibleTriedAP);
		locked.Password = "key";
		list.ResetConAttempt();
		list.Sort();
		// With a key, the locked AP now comes before the verified one.
		Assert.Same(locked, list.NextPossibleAP);
	}

	[Fact]
	public void Aging_RemovesAnAPMissingFromMoreThanThreeScans()
	{
		BaseAPList list = new BaseAPList();
		APInfo ap = AP("Gone", -60, false, false);
		list.Add(ap);
		// Missing from three scans keeps the AP listed but not seen; the fourth removes it.
		for (int scan = 1; scan <= 3; scan++)
		{
			list.AgeAPs();
			list.RemoveAgedAPs();
		}
		Assert.False(ap.Seen);
		Assert.Equal(0, list.SeenAPs);
		Assert.Same(ap, list.Find(ap.MacAddr));
		list.AgeAPs();
		list.RemoveAgedAPs();
		Assert.Null(list.Find(ap.MacAddr));
		Assert.Null(list.Find(null));
	}
}

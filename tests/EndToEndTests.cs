using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelraBex;
using Comm;
using FenneTia;
using PelnoDor;
using Prot.ServerObjs.Req;
using SolleRio;
using SolleRio.Resources;
using Util;
using Xunit;
using GuiMsg = BelraBex.EServiceMessages;

/// <summary>
/// TelteRexSrv.exe as a process of its own, installed in a folder of its own whose settings point
/// it at the server stand-in (which offers no update); Local.bin starts with HomeNet's key and
/// CafeFree in My Approved. A client window of the tests hears what it tells its clients.
/// </summary>
public class ServiceProcess : IDisposable
{
	private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "srv" + Guid.NewGuid().ToString("N"));
	private readonly TelteRexServer.Server m_Server;
	private readonly Process m_Srv;
	public readonly TestWindow Client = new TestWindow();

	public ServiceProcess()
	{
		Directory.CreateDirectory(m_Dir);
		foreach (string f in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory).Where(_F => _F.EndsWith(".dll") || _F.EndsWith("TelteRexSrv.exe")))
			File.Copy(f, Path.Combine(m_Dir, Path.GetFileName(f)));
		m_Server = new TelteRexServer.Server(new string[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "stubs", "TelteRexServer", "server.cfg"),
			"Port=" + (30000 + Process.GetCurrentProcess().Id % 2000), "StateFolder=" + Path.Combine(m_Dir, "state"), "UpdateVersion=0.0.0.1" });
		m_Server.Start();
		File.WriteAllText(Path.Combine(m_Dir, "Sparams.xml"), "<SrvrMan><m_FixedGatewayIP>127.0.0.1</m_FixedGatewayIP><m_FixedGatewayPort>" + m_Server.Port +
			"</m_FixedGatewayPort><m_HessianServiceUrl>remoting/HessianService</m_HessianServiceUrl></SrvrMan>");
		File.WriteAllText(Path.Combine(m_Dir, "CfgParams.xml"), "<InitCfg><m_InternetCheckWebSites><string>" + m_Server.BaseUrl + "test.html</string></m_InternetCheckWebSites></InitCfg>");
		ServiceFixture.DeleteLists();
		APCache cache = new APCache("Local.bin", ESavingFlagAttribute.Both);
		APInfo home = new APInfo();
		home.MacAddr = ServiceFixture.Home;
		home.Password = "secret123";
		cache.Add(home);
		APInfo cafe = new APInfo();
		cafe.MacAddr = ServiceFixture.Cafe;
		cafe.Preferred = true;
		cache.Add(cafe);
		cache.Save();

		ServiceFixture.SetAir(ServiceFixture.CafeLine, ServiceFixture.AirportLine, ServiceFixture.HomeLine, ServiceFixture.OldLine);
		m_Srv = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(m_Dir, "TelteRexSrv.exe") + "\"") { UseShellExecute = false });
		Client.Service = new IntPtr(Client.WaitFor(FenneTia.EServiceMessages.TELTEREX_SERVICE_UP_MSG)[1]);
		Client.Post(EClientMessages.TELTEREX_CLIENT_UP_MSG);
		Client.WaitFor(FenneTia.EServiceMessages.TELTEREX_SERVICE_HWND_MSG);
	}

	public void Dispose()
	{
		Client.Post(EClientMessages.TELTEREX_CLIENT_QUIT_SERVICE_MSG);
		if (!m_Srv.WaitForExit(20000))
			m_Srv.Kill();
		Client.Dispose();
		m_Server.Stop();
		Directory.Delete(m_Dir, true);
		ServiceFixture.DeleteLists();
	}
}

// The GUI (WelriNiaFrm and its form logic) in this process against the service process, joined as
// the program joins them: window messages through the stand-in transport, the shared registry key
// and the list files.
public class EndToEndTests : IClassFixture<ServiceProcess>, IDisposable
{
	private readonly ServiceProcess m_Srv;
	private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "e2e" + Guid.NewGuid().ToString("N"));
	private readonly Process m_ElmeNix;
	private readonly WelriNiaFrm m_Form;
	private readonly HomeTab m_Home;

	public EndToEndTests(ServiceProcess _Srv)
	{
		m_Srv = _Srv;
		ServiceFixture.SetAir(ServiceFixture.CafeLine, ServiceFixture.AirportLine, ServiceFixture.HomeLine, ServiceFixture.OldLine);
		m_ElmeNix = GuiTests.StartElmeNix(m_Dir);
		m_Form = new WelriNiaFrm();
		m_Form.Show();
		m_Home = GuiTests.Find<HomeTab>(m_Form);
		Until(() => TelteRexFormLogic.APListView.Count > 0);
	}

	/// <summary>
	/// The GUI, told of the service again (a test may have pointed it elsewhere), says goodbye to it;
	/// the service is left with Wi-Fi on, in auto mode.
	/// </summary>
	public void Dispose()
	{
		GuiTests.ToGui(GuiMsg.TELTEREX_SERVICE_HWND_MSG, m_Srv.Client.Service, 0);
		GuiTests.Pump(() => false, 300);
		GuiTests.EndGui();
		m_Form.Dispose();
		m_ElmeNix.Kill();
		Directory.Delete(m_Dir, true);
		m_Srv.Client.Post(EClientMessages.TELTEREX_CLIENT_TURN_WIFI_ON_MSG);
		m_Srv.Client.Post(EClientMessages.TELTEREX_CLIENT_AUTU_MODE_MSG);
		ServiceFixture.Until(() => Reg(Consts.Reg.WiFiState) == "1" && Reg(Consts.Reg.AutuMode) == "1");
	}

	private static string Reg(string _Name)
	{
		return new RegKey().GetStr(_Name);
	}

	/// <summary>
	/// _Cond held once: the live service may change what it reads again at any time.
	/// </summary>
	private static void Until(Func<bool> _Cond)
	{
		bool met = false;
		GuiTests.Pump(() => met = _Cond(), 20000);
		Assert.True(met);
	}

	/// <summary>
	/// The service told its clients it is connected to _SSID. The SSID is read first: the service
	/// writes a new SSID just before the status that replaces WIFI_CONNECT.
	/// </summary>
	private void Connected(string _SSID)
	{
		Until(() => Reg(Consts.Reg.SSID) == _SSID && Reg(Consts.Reg.ServiceLatestMsg) == "10009");
	}

	/// <summary>
	/// The GUI is told of another service window, which then gets what the GUI sends on quitting.
	/// </summary>
	private static TestWindow OtherService()
	{
		TestWindow other = new TestWindow();
		GuiTests.ToGui(GuiMsg.TELTEREX_SERVICE_HWND_MSG, other.Hwnd, 0);
		GuiTests.Pump(() => false, 300);
		return other;
	}

	[Fact]
	public void Start_GuiAndServiceFindEachOther_HomeShowsTheServiceState()
	{
		Until(() => m_Home.m_labelStatus.Text == "Connected to:" && m_Home.m_labelSSID.Text == Reg(Consts.Reg.SSID));
		Until(() => m_Home.SpotsSummary.Sum(_Cat => int.Parse(_Cat.Text)) == 4);
		Assert.NotNull(m_Home.m_picBoxSignal.Image);
		Assert.Equal(Strings.TurnOffWifi, TelteRexFormLogic.MenuItmWiFiOnOff.Text);
		Assert.Equal(Strings.AutoManualM, TelteRexFormLogic.MenuItmAutoManual.Text);
	}

	[Fact]
	public void Home_WiFiAndModeByButtonAndMenu_StatusFollowsTheService()
	{
		// The mode first: the GUI applies the mode of the registry when the service's WIFI_ON
		// reaches it, which may be after a later click.
		GuiTests.Raise(m_Home.m_AutoManualBtn, "OnClick", EventArgs.Empty);
		Until(() => Reg(Consts.Reg.AutuMode) == "0" && TelteRexFormLogic.MenuItmAutoManual.Text == Strings.AutoManualA);
		TelteRexFormLogic.MenuItmAutoManual.PerformClick();
		Until(() => Reg(Consts.Reg.AutuMode) == "1" && m_Home.m_labelStatus.Text == "Connected to:");
		GuiTests.Raise(m_Home.m_WiFiOnOffBtn, "OnClick", EventArgs.Empty);
		Until(() => Reg(Consts.Reg.WiFiState) == "0" && m_Home.m_labelStatus.Text == Strings.WiFiIsOff);
		TelteRexFormLogic.MenuItmWiFiOnOff.PerformClick();
		Until(() => Reg(Consts.Reg.WiFiState) == "1" && TelteRexFormLogic.MenuItmWiFiOnOff.Text == Strings.TurnOffWifi);
	}

	[Fact]
	public void Spots_EachScanUnderCategoriesWithIcons_ListsReadAndDeleted_ConnectedMarked()
	{
		ServiceFixture.DeleteLists();
		ServiceFixture.SetAir(ServiceFixture.CafeLine, ServiceFixture.AirportLine, ServiceFixture.HomeLine, ServiceFixture.OldLine, ServiceFixture.LibraryLine);
		TelteRexFormLogic.MenuItmRefresh.PerformClick();
		Until(() => TelteRexFormLogic.APListView.Count == 5 && Directory.GetFiles(Globals.TelteRexDataPath(string.Empty), "*List*").Length == 0);
		GuiTests.AssertRows(TelteRexFormLogic.APListView);
		Until(() => TelteRexFormLogic.APListView.FindFirstMatch(1, Reg(Consts.Reg.SSID))?.SubItems[3].Text.StartsWith("*") == true);
	}

	[Fact]
	public void Connect_ByActionsMenuContextMenuSelectKeyAndEnterKey()
	{
		GuiTests.Select("AirportWiFi");
		GuiTests.Item(m_Form.Menu.MenuItems[0], Strings.Connect).PerformClick();
		Connected("AirportWiFi");
		GuiTests.Select("CafeFree");
		TelteRexFormLogic.APListView.ContextMenu.MenuItems[0].PerformClick();
		Connected("CafeFree");
		GuiTests.Select("OldRouter");
		GuiTests.Answer(() => GuiTests.Key(TelteRexFormLogic.APListView, Keys.Select), "12345");
		Connected("OldRouter");
		GuiTests.Select("HomeNet");
		GuiTests.Answer(TelteRexFormLogic.MenuItmEnterKeyAP.PerformClick, "secret123");
		Connected("HomeNet");
	}

	[Fact]
	public void RemoveFromMyApproved_HiddenByTheVendor_ReachesTheServiceFromTheSpotsLogic()
	{
		Func<bool> approved = () => (TelteRexFormLogic.APListView.FindFirstMatch(1, "CafeFree")?.Tag as GUIAPInfo)?.Preferred == true;
		Until(approved);
		Assert.DoesNotContain(Strings.RemovePref, GuiTests.Texts(TelteRexFormLogic.APListView.ContextMenu));

		// What the hidden item's click runs (WelriNiaFrm, TelteRexFormLogic.OnRemovePref); the
		// service sends the lists again.
		GuiTests.Select("CafeFree");
		TelteRexFormLogic.SpotsTab.RemovePref();
		Until(() => !approved());
	}

	[Fact]
	public void ServicePrompts_ManualFailedSeeksAnother_AutoFailedTurnsWiFiOff_TerminatedEndsTheGui()
	{
		string spot = (Reg(Consts.Reg.SSID) == "HomeNet") ? "OldRouter" : "HomeNet";
		GuiTests.Select(spot);
		List<string> asked = GuiTests.Answer(TelteRexFormLogic.MenuItmEnterKeyAP.PerformClick, "wrong", DialogResult.Yes);
		Assert.StartsWith("Failed to connect to " + spot, asked[0]);
		Until(() => Reg(Consts.Reg.AutuMode) == "1");

		TelteRexFormLogic.APListView.Focus();
		ServiceFixture.SetAir("Vault, 00-1A-2B-3C-4D-09, -60, WPA, topsecret");
		asked = GuiTests.Answer(() => m_Srv.Client.Post(EClientMessages.TELTEREX_CLIENT_AUTU_MODE_MSG), DialogResult.Yes);
		Assert.Equal("Unable to find Wi-Fi connection. Turn Wi-Fi off?", asked[0]);
		Until(() => Reg(Consts.Reg.WiFiState) == "0");

		using (TestWindow other = OtherService())
		{
			GuiTests.ToGui(GuiMsg.TELTEREX_SERVICE_TERMINATED_MSG, IntPtr.Zero, 0);
			Until(() => m_Form.IsDisposed);
			other.WaitFor((FenneTia.EServiceMessages)EClientMessages.TELTEREX_CLIENT_QUIT_SERVICE_MSG);
		}
	}

	[Fact]
	public void VersionUpdate_NotificationOkRunsTheDownloadedFileThroughTheShell()
	{
		string log = Path.Combine(m_Dir, "shell.log");
		string update = Path.Combine(m_Dir, "TelteRexUpdate.cab");
		File.WriteAllText(update, "cab");
		Environment.SetEnvironmentVariable("SHELL_OPEN_LOG", log);
		new RegKey().Set(Consts.Reg.UpdatePath, update);
		GuiTests.ToGui(GuiMsg.TELTEREX_SERVICE_VERSION_UPDATE, IntPtr.Zero, 0);
		Form bubble = null;
		Until(() => (bubble = Application.OpenForms.Cast<Form>().FirstOrDefault(_F => _F.Visible && _F.Text == "New TelteRex version ready")) != null);
		((Button)bubble.Controls.Cast<Control>().First(_C => _C.Text == "OK")).PerformClick();
		Assert.Contains(update, LauncherTests.WaitForFile(log, 10));
	}

	[Fact]
	public void Options_InviteOpensInviteLnk_CtrlQQuitsTheGuiAndTheService()
	{
		string log = Path.Combine(m_Dir, "shell.log");
		Environment.SetEnvironmentVariable("SHELL_OPEN_LOG", log);
		GuiTests.Item(m_Form.Menu.MenuItems[1], "Invite").PerformClick();
		Assert.Contains(Globals.TelteRexPath("Invite.lnk"), LauncherTests.WaitForFile(log, 10));

		using (TestWindow other = OtherService())
		{
			GuiTests.Raise(m_Form, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.Q));
			Until(() => m_Form.IsDisposed);
			other.WaitFor((FenneTia.EServiceMessages)EClientMessages.TELTEREX_CLIENT_QUIT_SERVICE_MSG);
		}
	}
}

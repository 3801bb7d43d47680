using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using BelraBex;
using Comm;
using Microsoft.WindowsCE.Forms;
using PelnoDor;
using Prot.ServerObjs.Req;
using SolleRio;
using SolleRio.Resources;
using TelterexControls;
using TelterexControls.SPControls;
using Util;
using Xunit;

// The GUI (WelriNiaFrm and its form logic) in this process, against a window that stands for the
// service, and the rules of its controls.
public class GuiTests : IDisposable
{
	[DllImport("coredll.dll")]
	internal static extern int PostMessage(IntPtr HWND, uint Msg, IntPtr wParam, long lParam);

	/// <summary>
	/// Answers the GUI's GUI_UP with its handle, as the service does, and keeps what it gets.
	/// </summary>
	private class FakeService : MessageWindow
	{
		public readonly List<int> Msgs = new List<int>();

		protected override void WndProc(ref Microsoft.WindowsCE.Forms.Message m)
		{
			Msgs.Add(m.Msg);
			if (m.Msg == (int)EClientMessages.TELTEREX_CLIENT_GUI_UP_MSG)
				PostMessage(m.WParam, (uint)EServiceMessages.TELTEREX_SERVICE_HWND_MSG, Hwnd, 0);
		}
	}

	private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "gui" + Guid.NewGuid().ToString("N"));
	private readonly Process m_ElmeNix;
	private readonly FakeService m_Service = new FakeService();

	/// <summary>
	/// The EULA is accepted through its Accept (which starts the GUI: here a script), and an
	/// ElmeNix of its own install folder runs (its service a script that lasts as long as that
	/// folder), so the GUI starts none.
	/// </summary>
	public GuiTests()
	{
		m_ElmeNix = StartElmeNix(m_Dir);
	}

	internal static Process StartElmeNix(string _Dir)
	{
		Directory.CreateDirectory(_Dir);
		if (EulaForm.ShouldShow())
		{
			string gui = Globals.TelteRexPath("TelteRex.exe");
			LauncherTests.Script(gui, "true");
			using (EulaForm form = new EulaForm())
				form.Menu.MenuItems[1].PerformClick();
			File.Delete(gui);
		}
		foreach (string f in new string[] { "ElmeNix.exe", "Util.dll" })
			File.Copy(Globals.TelteRexPath(f), Path.Combine(_Dir, f));
		LauncherTests.Script(Path.Combine(_Dir, "TelteRexSrv.exe"), "while [ -d \"" + _Dir + "\" ]; do sleep 0.2; done");
		Process elmeNix = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(_Dir, "ElmeNix.exe") + "\"") { UseShellExecute = false });
		for (int i = 0; i < 100 && BelraBexMan.IsProcRunning("ElmeNix.exe") == 0; i++)
			Thread.Sleep(100);
		return elmeNix;
	}

	public void Dispose()
	{
		EndGui();
		m_Service.Dispose();
		m_ElmeNix.Kill();
		Directory.Delete(m_Dir, true);
	}

	private WelriNiaFrm Open()
	{
		WelriNiaFrm form = new WelriNiaFrm();
		form.Show();
		Pump(() => m_Service.Msgs.Contains((int)EClientMessages.TELTEREX_CLIENT_GUI_UP_MSG));
		Pump(() => false, 300);
		return form;
	}

	/// <summary>
	/// What the end of the GUI's process does for the last GUI opened: tells the service and ends
	/// the window its messages come to.
	/// </summary>
	internal static void EndGui()
	{
		if (Listener != null)
		{
			ServiceNotifier.ClientHasQuit(true);
			Listener.Dispose();
		}
	}

	/// <summary>
	/// The window of the last GUI opened that the service's messages come to.
	/// </summary>
	internal static MessageWindow Listener
	{
		get { return (MessageWindow)typeof(BelraBexMan).GetProperty("ServiceListner", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null, null); }
	}

	/// <summary>
	/// A message of the service as the GUI's window gets it.
	/// </summary>
	internal static void ToGui(EServiceMessages _Msg, IntPtr _WParam, long _LParam)
	{
		PostMessage(Listener.Hwnd, (uint)_Msg, _WParam, _LParam);
	}

	/// <summary>
	/// Does _Act and lets the GUI run until it has opened a dialog for each answer: a string is
	/// typed into the dialog's text box and confirmed, a DialogResult ends it. Returns the texts of
	/// the message boxes.
	/// </summary>
	internal static List<string> Answer(Action _Act, params object[] _Answers)
	{
		List<string> texts = new List<string>();
		Queue<object> answers = new Queue<object>(_Answers);
		using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
		{
			timer.Interval = 100;
			timer.Tick += delegate
			{
				Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(_F => _F.Modal && _F.DialogResult == DialogResult.None);
				if (form == null || answers.Count == 0)
					return;
				FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				if (text != null)
					texts.Add((string)text.GetValue(form));
				object answer = answers.Dequeue();
				if (answer is string)
				{
					Find<TextBox>(form).Text = (string)answer;
					answer = DialogResult.OK;
				}
				form.DialogResult = (DialogResult)answer;
			};
			timer.Start();
			_Act();
			Pump(() => answers.Count == 0, 40000);
		}
		Assert.Empty(answers);
		return texts;
	}

	/// <summary>
	/// Selects the spot on the Spots tab, as a tap does.
	/// </summary>
	internal static void Select(string _SSID)
	{
		TelteRexFormLogic.TabCtl.SelectedIndex = (int)TelteRexFormLogic.TelteRexTabs.SpotsTab;
		TelteRexFormLogic.APListView.FindFirstMatch(1, _SSID).Selected = true;
		Pump(() => false, 300);
	}

	internal static MenuItem Item(Menu _Menu, string _Text)
	{
		return _Menu.MenuItems.Cast<MenuItem>().First(_Item => _Item.Text.StartsWith(_Text));
	}

	internal static void Pump(Func<bool> _Done, int _Ms = 5000)
	{
		for (DateTime end = DateTime.Now.AddMilliseconds(_Ms); !_Done() && DateTime.Now < end; Thread.Sleep(20))
			Application.DoEvents();
	}

	/// <summary>
	/// A click or a key as the control gets it from the user.
	/// </summary>
	internal static void Raise(Control _Ctl, string _On, EventArgs _Args)
	{
		typeof(Control).GetMethod(_On, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_Ctl, new object[] { _Args });
	}

	/// <summary>
	/// A key as the message loop hands it on: the dialog keys first, then the control's KeyDown.
	/// </summary>
	internal static void Key(Control _Ctl, Keys _Key)
	{
		System.Windows.Forms.Message m = System.Windows.Forms.Message.Create(_Ctl.Handle, 0x100, (IntPtr)_Key, IntPtr.Zero);
		if (_Ctl.PreProcessControlMessage(ref m) != PreProcessControlState.MessageProcessed)
			Raise(_Ctl, "OnKeyDown", new KeyEventArgs(_Key));
	}

	internal static List<string> Texts(Menu _Menu)
	{
		List<string> texts = new List<string>();
		foreach (MenuItem item in _Menu.MenuItems)
			texts.Add(item.Text);
		return texts;
	}

	internal static T Find<T>(Control _Parent) where T : Control
	{
		foreach (Control c in _Parent.Controls)
		{
			T found = (c as T) ?? Find<T>(c);
			if (found != null)
				return found;
		}
		return null;
	}

	private static Control Tab(string _Text)
	{
		foreach (Control c in ((Control)TelteRexFormLogic.TabCtl).Controls)
			if (c.Text == _Text)
				return c;
		return null;
	}

	[Fact]
	public void Window_OpensOnHomeWithThreeTabsAndBothSoftKeyMenus()
	{
		RegKey reg = new RegKey();
		reg.Set(Consts.Reg.WiFiState, 1);
		reg.Set(Consts.Reg.AutuMode, 1);
		using (WelriNiaFrm form = Open())
		{
			Assert.Equal(0, TelteRexFormLogic.TabCtl.SelectedIndex);
			Assert.NotNull(Tab("Home"));
			Assert.NotNull(Tab("Spots"));
			Assert.NotNull(Tab("Settings"));
			Assert.True(Find<HomeTab>(form).Visible);
			Assert.Equal(new string[] { "Actions", "Options" }, Texts(form.Menu));
			Assert.Equal(new string[] { TelteRexFormLogic.MenuItmWiFiOnOff.Text, "Set Manual Mode" }, Texts(form.Menu.MenuItems[0]));
			Assert.Equal(new string[] { "Home View", "Spots View", "Settings View", "-", "Invite", "-", "About", "-", "Close", "Quit" },
				Texts(form.Menu.MenuItems[1]));
			// The Spots columns scale with the screen, 240 pixels wide being one.
			Assert.Equal((int)(49.0 * Screen.PrimaryScreen.Bounds.Width / 240), TelteRexFormLogic.APListView.Columns[2].Width);
		}
		// A service in manual mode is shown so.
		reg.Set(Consts.Reg.AutuMode, 0);
		using (WelriNiaFrm form = Open())
			Assert.Equal(Strings.AutoManualA, TelteRexFormLogic.MenuItmAutoManual.Text);
		reg.Set(Consts.Reg.AutuMode, 1);
	}

	[Fact]
	public void Tabs_ChangeFromStripMenuAndKeys_AndMenusFollow()
	{
		using (WelriNiaFrm form = Open())
		{
			Raise(Tab("Spots"), "OnClick", EventArgs.Empty);
			Assert.Equal(1, TelteRexFormLogic.TabCtl.SelectedIndex);
			Assert.True(Find<PelnoDor.SpotsTab>(form).Visible);
			// The tab hands its focus on to the list, which keeps no hold of the mouse.
			Raise(Find<PelnoDor.SpotsTab>(form), "OnGotFocus", EventArgs.Empty);
			Assert.False(TelteRexFormLogic.APListView.Capture);
			Assert.Equal("Connectivity", form.Menu.MenuItems[0].Text);
			Assert.Equal(new string[] { "Connect", "Enter Key", "Refresh", TelteRexFormLogic.MenuItmWiFiOnOff.Text }, Texts(form.Menu.MenuItems[0]));
			Assert.Contains("Sort By", Texts(form.Menu.MenuItems[1]));
			Assert.True(form.Menu.MenuItems[1].MenuItems[1].Checked);

			form.Menu.MenuItems[1].MenuItems[2].PerformClick();
			Assert.Equal(2, TelteRexFormLogic.TabCtl.SelectedIndex);
			Assert.Equal(new string[] { TelteRexFormLogic.MenuItmWiFiOnOff.Text }, Texts(form.Menu.MenuItems[0]));
			Assert.DoesNotContain("Sort By", Texts(form.Menu.MenuItems[1]));

			Key(Find<OptionsTab>(form).CheckBoxLst[1], Keys.Right);
			Assert.Equal(0, TelteRexFormLogic.TabCtl.SelectedIndex);
			Key(TelteRexFormLogic.WiFiOnOffBtn, Keys.Left);
			Assert.Equal(2, TelteRexFormLogic.TabCtl.SelectedIndex);
		}
	}

	[Fact]
	public void Settings_SavedWhenChangedWithReloadParams_AndShownAfterRestart()
	{
		bool was;
		using (WelriNiaFrm form = Open())
		{
			OptionsTab options = Find<OptionsTab>(form);
			was = options.CheckBoxLst[4].Checked;
			Raise(options.CheckBoxLst[4], "OnClick", EventArgs.Empty);
			Raise(options.RdBtnDoNothing, "OnClick", EventArgs.Empty);
			Raise(options.RdBtnAskConfirm, "OnClick", EventArgs.Empty);
			Pump(() => m_Service.Msgs.FindAll(m => m == (int)EClientMessages.TELTEREX_CLIENT_RELOAD_PARAMS_MSG).Count >= 2);
			Assert.True(m_Service.Msgs.FindAll(m => m == (int)EClientMessages.TELTEREX_CLIENT_RELOAD_PARAMS_MSG).Count >= 2);
			RegKey reg = new RegKey();
			Assert.Equal(!was, reg.GetBool(Consts.Reg.GeneralOptions[4], was));
			Assert.Equal(1, reg.GetInt("WiFiStartOpt", -1));
			reg.Close();
		}
		using (WelriNiaFrm form = Open())
		{
			OptionsTab options = Find<OptionsTab>(form);
			Assert.Equal(!was, options.CheckBoxLst[4].Checked);
			Assert.True(options.RdBtnAskConfirm.Checked);
			Assert.False(options.RdBtnDoNothing.Checked);
			Raise(options.CheckBoxLst[4], "OnClick", EventArgs.Empty);
			Raise(options.RdBtnDoNothing, "OnClick", EventArgs.Empty);
		}
	}

	[Fact]
	public void CloseEndsTheGui_QuitAlsoAsksTheServiceToQuit()
	{
		WelriNiaFrm form = Open();
		form.Menu.MenuItems[1].MenuItems[8].PerformClick();
		Pump(() => false, 300);
		Assert.True(form.IsDisposed);
		Assert.DoesNotContain((int)EClientMessages.TELTEREX_CLIENT_QUIT_SERVICE_MSG, m_Service.Msgs);

		form = Open();
		form.Menu.MenuItems[1].MenuItems[9].PerformClick();
		Pump(() => m_Service.Msgs.Contains((int)EClientMessages.TELTEREX_CLIENT_QUIT_SERVICE_MSG));
		Assert.True(form.IsDisposed);
		Assert.Contains((int)EClientMessages.TELTEREX_CLIENT_QUIT_SERVICE_MSG, m_Service.Msgs);
	}

	[Fact]
	public void CategoryList_RowsStandUnderTheirCategory_PositionsAndFirstMatch()
	{
		CategoryList list = new CategoryList();
		list.AddColumn(new ColumnHeader());
		list.AddColumn(new ColumnHeader());
		foreach (string cat in new string[] { "A", "B", "C" })
			list.AddCategory(cat, null);
		ListViewItem x = new ListViewItem(new string[] { "", "x" });
		ListViewItem y = new ListViewItem(new string[] { "", "y" });
		ListViewItem z = new ListViewItem(new string[] { "", "x" });
		list.Add(1, x);
		list.Add(0, y);
		list.Add(1, z);

		Assert.Equal(3, list.Count);
		Assert.Equal(new int[] { 1, 3, 4 }, new int[] { y.Index, x.Index, z.Index });
		Assert.Equal(1, list.GetPosition(z).Category);
		Assert.Equal(1, list.GetPosition(z).Index);
		Assert.Same(z, list[1, 1]);
		Assert.Same(x, list.FindFirstMatch(1, "x"));
		Assert.Null(list.FindFirstMatch(1, "A"));
		Assert.Same(y, list.GetFirstAvailableItem());

		list.Items[0].Selected = true;
		Assert.Null(list.SelectedItem);
		list.Clear();
		Assert.Equal(0, list.Count);
		Assert.Equal(3, list.Items.Count);
		Assert.Null(list.GetFirstAvailableItem());
	}

	[Fact]
	public void SPCustomTab_ShowsTheSelectedPage_AndTellsOnlyOfAChange()
	{
		SPCustomTab tabs = new SPCustomTab();
		Control[] pages = { new Control(), new Control(), new Control() };
		for (int i = 0; i < 3; i++)
			tabs.AddTab(i, "t" + i, null, pages[i]);
		int changes = 0;
		tabs.SelectedIndexChanged += delegate { changes++; };

		tabs.SelectedIndex = 2;
		tabs.SelectedIndex = 2;
		Assert.Equal(2, tabs.SelectedIndex);
		Assert.Equal(1, changes);
		Assert.Equal(new bool[] { false, false, true }, new bool[] { pages[0].Visible, pages[1].Visible, pages[2].Visible });
	}

	/// <summary>
	/// Every row shows its spot's name and an icon of the list's images, and stands under the
	/// category the vendor gives the spot.
	/// </summary>
	internal static void AssertRows(CategoryList _List)
	{
		foreach (ListViewItem row in _List.Items)
		{
			GUIAPInfo ap = row.Tag as GUIAPInfo;
			if (ap != null)
			{
				Assert.Equal(ap.Name, row.SubItems[1].Text);
				Assert.InRange(row.ImageIndex, 0, _List.SmallImageList.Images.Count - 1);
				Assert.Equal(Vendors.Vendor.Current.CalcGuiCategory(ap), _List.GetPosition(row).Category);
			}
		}
	}

	private static APInfo Spot(string _Name, int _Rssi, string _Key)
	{
		APInfo ap = new APInfo();
		ap.Name = _Name;
		ap.MacAddr = new byte[] { 0x02, 0, 0, 0, 0, (byte)_Name[0] };
		ap.Rssi = _Rssi;
		ap.Locked = (_Key != null);
		ap.Password = _Key;
		return ap;
	}

	/// <summary>
	/// The service's lists of scan _Scan, told to the GUI: Alpha (open, excellent), Charlie (open,
	/// weak), Delta (locked, its key known, strong) and Bravo (locked) in the locked list.
	/// </summary>
	private static void ScanFile(int _Scan)
	{
		new RegKey().Set(Consts.Reg.WiFiState, 1);
		TelteRexFormLogic.ShowStrongAP.Checked = false;
		TelteRexFormLogic.ShowFreeAP.Checked = false;
		SmartSerializer.Serialize(Globals.TelteRexDataPath("ConList" + _Scan), new APInfo[] { Spot("Alpha", -45, null), Spot("Charlie", -75, null), Spot("Delta", -55, "k") }, ESavingFlagAttribute.ZIP_SERIALIZACION);
		SmartSerializer.Serialize(Globals.TelteRexDataPath("LockedList" + _Scan), new APInfo[] { Spot("Bravo", -70, string.Empty) }, ESavingFlagAttribute.ZIP_SERIALIZACION);
		ToGui(EServiceMessages.TELTEREX_SERVICE_SCAN_UPDATED_MSG, IntPtr.Zero, _Scan);
		Pump(() => !File.Exists(Globals.TelteRexDataPath("LockedList" + _Scan)) && TelteRexFormLogic.APListView.Count > 0);
	}

	private static string Names()
	{
		return string.Join(",", TelteRexFormLogic.APListView.Items.Cast<ListViewItem>().Where(_Row => _Row.Tag is GUIAPInfo).Select(_Row => _Row.SubItems[1].Text));
	}

	/// <summary>
	/// Options > Sort By or Show Only > the item that starts with _Text.
	/// </summary>
	private static void Options(WelriNiaFrm _Form, string _Menu, string _Text)
	{
		Item(Item(_Form.Menu.MenuItems[1], _Menu), _Text).PerformClick();
	}

	[Fact]
	public void SpotsList_FromAScanFile_FilteredAndSorted_AndTheChoiceKeptInTheOptions()
	{
		using (WelriNiaFrm form = Open())
		{
			ScanFile(7);
			Assert.False(File.Exists(Globals.TelteRexDataPath("ConList7")));
			AssertRows(TelteRexFormLogic.APListView);
			Select("Bravo");
			Assert.Equal(3, TelteRexFormLogic.APListView.GetPosition(TelteRexFormLogic.APListView.SelectedItem).Category);

			Options(form, "Sort By", Strings.Name);
			string order = Names();
			Assert.Equal(Item(Item(form.Menu.MenuItems[1], "Sort By"), Strings.Name).Text.EndsWith(Strings.Asc) ? "Alpha,Charlie,Delta,Bravo" : "Delta,Charlie,Alpha,Bravo", order);
			Options(form, "Sort By", Strings.Name);
			Assert.Equal(string.Join(",", order.Split(',').Take(3).Reverse()) + ",Bravo", Names());
			Assert.Equal("Bravo", TelteRexFormLogic.SpotsTab.SelectedAP.Name);
			Options(form, "Sort By", Strings.Quality);
			Assert.Equal("Alpha,Delta,Charlie,Bravo", Names());
			Assert.EndsWith(Strings.Desc, Item(Item(form.Menu.MenuItems[1], "Sort By"), Strings.Quality).Text);

			Options(form, "Show Only", "Strong");
			Assert.Equal("Alpha,Delta", Names());
			Options(form, "Show Only", "Strong");
			Options(form, "Show Only", "Free");
			Assert.Equal("Alpha,Charlie", Names());

			// A change of the options saves them, the sort and the filter with them.
			Raise(Find<OptionsTab>(form).CheckBoxLst[4], "OnClick", EventArgs.Empty);
			Raise(Find<OptionsTab>(form).CheckBoxLst[4], "OnClick", EventArgs.Empty);
		}
		using (WelriNiaFrm form = Open())
		{
			Assert.True(TelteRexFormLogic.ShowFreeAP.Checked);
			Assert.False(TelteRexFormLogic.ShowStrongAP.Checked);
			TelteRexFormLogic.TabCtl.SelectedIndex = (int)TelteRexFormLogic.TelteRexTabs.SpotsTab;
			MenuItem quality = Item(Item(form.Menu.MenuItems[1], "Sort By"), Strings.Quality);
			Assert.True(quality.Checked);
			Assert.Equal(Strings.Quality + Strings.Desc, quality.Text);
			TelteRexFormLogic.ShowFreeAP.PerformClick();
			Raise(Find<OptionsTab>(form).CheckBoxLst[4], "OnClick", EventArgs.Empty);
			Raise(Find<OptionsTab>(form).CheckBoxLst[4], "OnClick", EventArgs.Empty);
		}
	}

	/// <summary>
	/// Each status the service tells, of the SSID it wrote, and each server result, shown on the
	/// Home tab; here no live service talks to the GUI in between (the service's own messages are
	/// checked by EndToEndTests).
	/// </summary>
	[Fact]
	public void Home_EachStatusAndServerResultOfTheServiceShowsItsOwnText()
	{
		using (WelriNiaFrm form = Open())
		{
			ScanFile(9);
			RegKey reg = new RegKey();
			reg.Set(Consts.Reg.AutuMode, 1);
			reg.Set(Consts.Reg.SSID, "Alpha");
			HomeTab home = Find<HomeTab>(form);
			EServiceMessages[] msgs = { EServiceMessages.TELTEREX_SERVICE_TRYING_TO_CONNECT_MSG, EServiceMessages.TELTEREX_SERVICE_WIFI_ASSOCIATE_MSG,
				EServiceMessages.TELTEREX_SERVICE_VERIFYING_AP_MSG, EServiceMessages.TELTEREX_SERVICE_WIFI_CONNECT_MSG, EServiceMessages.TELTEREX_SERVICE_WIFI_DISCONNECT_MSG,
				EServiceMessages.TELTEREX_SERVICE_CLIENT_REG_RES_MSG, EServiceMessages.TELTEREX_SERVICE_LOGIN_RES_MSG, EServiceMessages.TELTEREX_SERVICE_TOPLOGY_RES_MSG };
			string[] texts = { Strings.TryingToConnect, Strings.Associated, Strings.Verifying, "Connected to:", Strings.Disconnected, "R", "L", "T" };
			for (int i = 0; i < msgs.Length; i++)
			{
				Label label = (i < 5) ? home.m_labelStatus : home.LabelServerEvnts;
				ToGui(msgs[i], IntPtr.Zero, 1);
				Pump(() => label.Text == texts[i]);
				Assert.Equal(texts[i], label.Text);
				if (i < 4)
					Assert.Equal("Alpha", home.m_labelSSID.Text);
			}
			reg.DeleteValue(Consts.Reg.SSID);
		}
	}

	[Fact]
	public void Connect_AsksToTurnWiFiOnFirst_AndALockedSpotsKey_RefusesAnEmptyOne_ConnectsAnOpenOne()
	{
		using (WelriNiaFrm form = Open())
		{
			ScanFile(8);
			MenuItem connect = TelteRexFormLogic.MenuItmConnectAP;
			Func<int> sent = () => m_Service.Msgs.FindAll(_M => _M == (int)EClientMessages.TELTEREX_CLIENT_MANUAL_CONNECT_MSG).Count;
			RegKey reg = new RegKey();

			Select("Charlie");
			reg.Set(Consts.Reg.WiFiState, 0);
			Assert.Equal(new string[] { Strings.TurnWiFiOn }, Answer(connect.PerformClick, DialogResult.No));
			Answer(connect.PerformClick, DialogResult.Yes);
			Pump(() => sent() == 1);
			Assert.True(m_Service.Msgs.IndexOf((int)EClientMessages.TELTEREX_CLIENT_TURN_WIFI_ON_MSG) < m_Service.Msgs.IndexOf((int)EClientMessages.TELTEREX_CLIENT_MANUAL_CONNECT_MSG));
			Assert.Equal("02-00-00-00-00-43", reg.GetStr(Consts.Reg.MacAddrToCon));
			Assert.Equal(string.Empty, reg.GetStr(Consts.Reg.PasswordToCon));

			reg.Set(Consts.Reg.WiFiState, 1);
			Select("Bravo");
			Answer(connect.PerformClick, DialogResult.Cancel);
			Assert.Equal(new string[] { Strings.EmptyPassword }, Answer(connect.PerformClick, string.Empty, DialogResult.OK));
			Pump(() => false, 300);
			Assert.Equal(1, sent());
			Answer(connect.PerformClick, "key");
			Pump(() => sent() == 2);
			Assert.Equal("key", reg.GetStr(Consts.Reg.PasswordToCon));

			Select("Alpha");
			connect.PerformClick();
			Pump(() => sent() == 3);
			Assert.Equal(string.Empty, reg.GetStr(Consts.Reg.PasswordToCon));

			// The action key of the list, which reports as Enter.
			Select("Charlie");
			Key(TelteRexFormLogic.APListView, Keys.Return);
			Pump(() => sent() == 4);
			Assert.Equal("02-00-00-00-00-43", reg.GetStr(Consts.Reg.MacAddrToCon));

			// Connected to Alpha with no spot selected: Connect has nothing to connect to.
			reg.Set(Consts.Reg.SSID, "Alpha");
			ToGui(EServiceMessages.TELTEREX_SERVICE_WIFI_CONNECT_MSG, IntPtr.Zero, 0);
			Pump(() => TelteRexFormLogic.SpotsTab.ActiveAP != null);
			TelteRexFormLogic.APListView.SelectedItems.Clear();
			Pump(() => false, 300);
			connect.PerformClick();
			Pump(() => false, 300);
			Assert.Equal(4, sent());
			reg.DeleteValue(Consts.Reg.SSID);
		}
	}
}

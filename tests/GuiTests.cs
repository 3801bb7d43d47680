using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using BelraBex;
using Microsoft.WindowsCE.Forms;
using PelnoDor;
using SolleRio;
using TelterexControls;
using TelterexControls.SPControls;
using Util;
using Xunit;

// The GUI (WelriNiaFrm and its form logic) in this process, against a window that stands for the
// service, and the rules of its controls.
public class GuiTests : IDisposable
{
	[DllImport("coredll.dll")]
	private static extern int PostMessage(IntPtr HWND, uint Msg, IntPtr wParam, long lParam);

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
		Directory.CreateDirectory(m_Dir);
		if (EulaForm.ShouldShow())
		{
			string gui = Globals.TelteRexPath("TelteRex.exe");
			LauncherTests.Script(gui, "true");
			using (EulaForm form = new EulaForm())
				form.Menu.MenuItems[1].PerformClick();
			File.Delete(gui);
		}
		foreach (string f in new string[] { "ElmeNix.exe", "Util.dll" })
			File.Copy(Globals.TelteRexPath(f), Path.Combine(m_Dir, f));
		LauncherTests.Script(Path.Combine(m_Dir, "TelteRexSrv.exe"), "while [ -d \"" + m_Dir + "\" ]; do sleep 0.2; done");
		m_ElmeNix = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(m_Dir, "ElmeNix.exe") + "\"") { UseShellExecute = false });
		for (int i = 0; i < 100 && BelraBexMan.IsProcRunning("ElmeNix.exe") == 0; i++)
			Thread.Sleep(100);
	}

	public void Dispose()
	{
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

	private static void Pump(Func<bool> _Done, int _Ms = 5000)
	{
		for (DateTime end = DateTime.Now.AddMilliseconds(_Ms); !_Done() && DateTime.Now < end; Thread.Sleep(20))
			Application.DoEvents();
	}

	/// <summary>
	/// A click or a key as the control gets it from the user.
	/// </summary>
	private static void Raise(Control _Ctl, string _On, EventArgs _Args)
	{
		typeof(Control).GetMethod(_On, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_Ctl, new object[] { _Args });
	}

	/// <summary>
	/// A key as the message loop hands it on: the dialog keys first, then the control's KeyDown.
	/// </summary>
	private static void Key(Control _Ctl, Keys _Key)
	{
		System.Windows.Forms.Message m = System.Windows.Forms.Message.Create(_Ctl.Handle, 0x100, (IntPtr)_Key, IntPtr.Zero);
		if (_Ctl.PreProcessControlMessage(ref m) != PreProcessControlState.MessageProcessed)
			Raise(_Ctl, "OnKeyDown", new KeyEventArgs(_Key));
	}

	private static List<string> Texts(Menu _Menu)
	{
		List<string> texts = new List<string>();
		foreach (MenuItem item in _Menu.MenuItems)
			texts.Add(item.Text);
		return texts;
	}

	private static T Find<T>(Control _Parent) where T : Control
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
		}
	}

	[Fact]
	public void Tabs_ChangeFromStripMenuAndKeys_AndMenusFollow()
	{
		using (WelriNiaFrm form = Open())
		{
			Raise(Tab("Spots"), "OnClick", EventArgs.Empty);
			Assert.Equal(1, TelteRexFormLogic.TabCtl.SelectedIndex);
			Assert.True(Find<PelnoDor.SpotsTab>(form).Visible);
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
}

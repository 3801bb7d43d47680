/*
 * Builds a three-tab main window (home, spots, settings) and hands most of its controls and menu
 * items to one TelteRexFormLogic instance, which does the work behind every user event. The
 * constructor's order matters: designer setup, panel sizing, creation of extra lists and menus,
 * construction of the logic, handing it the tab controls, InitializeForm, adding the tabs, then
 * wiring handlers and building the menus. The same MenuItem objects are cleared and re-added to
 * the soft-key menus whenever the tab or the list selection changes, so their Text, Enabled and
 * Checked state survives each rebuild. The Actions menu and the Pocket PC context menu both read
 * the current Text and Enabled of the shared Connect and Enter Key items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SolleRio;
using Microsoft.WindowsCE.Forms;
using Util;

using TelterexControls;
using TelterexControls.Interfaces;

using SolleRio.Resources;

using Vendors;

namespace PelnoDor
{
    public partial class WelriNiaFrm : Form
    {
        /// <summary>
        /// Every field used here comes from InitializeComponent, so that call has to stay first.
        /// </summary>
        public WelriNiaFrm()
        {
            InitializeComponent();

            // Runs after InitializeComponent because it overrides the designer's panel location
            // (3, 3) and size.
            SetPanelAllContainer();

            this.Text = Vendor.Current.WindowsCaption;

            //setting colors
            TelteRexFormLogic.SetControlToCommonBackColor(m_HomeTb);
            TelteRexFormLogic.SetControlToCommonBackColor(m_SpotsTb);
            TelteRexFormLogic.SetControlToCommonBackColor(m_OptionsTb);

            // Check marks are set by list position in m_TabCtlMain_SelectedIdxChangedEvnt, so
            // position i here has to equal the numeric tab value of the matching tab.
            m_TabsMenusLst = new List<MenuItem>();
            m_TabsMenusLst.Add(m_MenuItmHomeTab);
            m_TabsMenusLst.Add(m_MenuItmSpotsTab);
            m_TabsMenusLst.Add(m_MenuItmOptionsTab);

            // All three share one handler, which tells them apart by comparing the sender
            // reference.
            m_MenuItmHomeTab.Click += new EventHandler(MenuItmTab_Click);
            m_MenuItmSpotsTab.Click += new EventHandler(MenuItmTab_Click);
            m_MenuItmOptionsTab.Click += new EventHandler(MenuItmTab_Click);

            // These image lists, the input panel and the label are never placed on the form here;
            // they only reach the logic through its constructor.
            m_APImgList = new ImageList();
            m_APLargeImgList = new ImageList();

            m_InputPanel = new SmrtPhnInputPnl();

            m_MenuItmRefresh_Label = new Label();

            // Typed as Menu so that PPCSpecialCode can replace this MainMenu with a ContextMenu on
            // Pocket PC; elsewhere it stays this unattached MainMenu.
            m_APListMenu = new MainMenu();
            m_CntxtMenuRemovePref = new MenuItem();
            // Created on every platform because the logic constructor takes it, although only
            // PPCSpecialCode can put it into a visible menu.
            m_CntxtMenuRemovePref.Text = Strings.RemovePref;

            // The form passes itself as the last argument.
            m_FormLogic = new TelteRexFormLogic(m_APImgList, m_SpotsTb.APListView, m_APLargeImgList,
                m_TabCtlMain, m_MenuItemActions, m_MenuItmRefresh_Label,
                m_MenuItemNameSort, m_MenuItemStatusSort, m_MenuItemQualitySort,
                m_mainMenuTelteRex, m_RightSoftKey,	m_MenuItmWiFiOnOff,
                m_MenuItmAutoManual, m_MenuItmRefresh, m_MenuItemConnectAP,
                m_MenuItemEnterKey, m_MenuItemStrongAP, m_MenuItemFreeAP,
                m_CntxtMenuRemovePref, m_InputPanel, new SmrtPhnDlgFactory(),
                this);

            m_FormLogic.setOptTabControls(m_OptionsTb.RdBtnTurnWiFiOn, m_OptionsTb.RdBtnAskConfirm, m_OptionsTb.RdBtnDoNothing, m_OptionsTb.CheckBoxLst);
            m_FormLogic.setHomeTabControls(m_HomeTb.m_picBoxLogo, m_HomeTb.m_labelStatus,
                                            m_HomeTb.m_WiFiOnOffBtn, m_HomeTb.m_AutoManualBtn,
                                            m_HomeTb.m_picBoxSignal, m_HomeTb.m_labelSSID,
                                            m_HomeTb.SpotsSummary, m_HomeTb.LabelServerEvnts);

            m_FormLogic.InitializeForm();

            //init controls
            m_TabCtlMain.AddTab((int)TelteRexFormLogic.TelteRexTabs.WiFiTab, Strings.Home, TelteRexFormLogic.HomeTabIcon, m_HomeTb);
            m_TabCtlMain.AddTab((int)TelteRexFormLogic.TelteRexTabs.SpotsTab, Strings.Spots, TelteRexFormLogic.SpotsTabIcon, m_SpotsTb);
            m_TabCtlMain.AddTab((int)TelteRexFormLogic.TelteRexTabs.OptionsTab, Strings.Settings, TelteRexFormLogic.OptionsTabIcon, m_OptionsTb);
            // Selecting the home tab here raises no SelectedIndexChanged work yet, because that
            // handler is attached later in SetEventsHandlers. That is why pane visibility is set
            // by hand below and the menus are built explicitly afterwards.
            m_TabCtlMain.SelectedIndex = (int)TelteRexFormLogic.TelteRexTabs.WiFiTab;

            // All three panes are docked Fill in the same panel and overlap, so only the visible
            // one is seen; home is the only visible one at start.
            m_HomeTb.Visible = true;
            m_OptionsTb.Visible = false;
            m_SpotsTb.Visible = false;

            // Handlers are attached only after the setup above, so nothing changed earlier in the
            // constructor reaches them.
            SetEventsHandlers();
            BuildRightSoftKey();
            BuildActionMenu();

            PPCSpecialCode();
        }

        /// <summary>
        /// Keeps the panel in portrait shape. With a 240x320 screen (w &lt;= h), the panel is
        /// docked Fill so layout gives it the form's client size; that size is read and the panel
        /// is undocked, so a later resize of the form leaves it unchanged. With a 320x240 landscape
        /// screen the branch swaps the sides to give a 240x320 panel, and the form's AutoScroll
        /// lets the user scroll it.
        /// </summary>
        private void SetPanelAllContainer()
        {
            m_PnlAllContainer.Location = new Point(0, 0);

            int w, h;

            w = Screen.PrimaryScreen.Bounds.Width;
            h = Screen.PrimaryScreen.Bounds.Height;
            if (w <= h)
            {
                m_PnlAllContainer.Dock = DockStyle.Fill;

                w = m_PnlAllContainer.Width;
                h = m_PnlAllContainer.Height;

                // Undocking after reading the size fixes the panel at that size; left docked, it
                // would follow every form resize.
                m_PnlAllContainer.Dock = DockStyle.None;
            }
            else
            {
                w = Screen.PrimaryScreen.Bounds.Height;
                h = Screen.PrimaryScreen.Bounds.Width;
            }

            m_PnlAllContainer.Size = new Size(w, h);
        }

        /// <summary>
        /// On Pocket PC only, the spots lists get a context menu that mirrors the Connect and Enter
        /// Key items. A remove-preference item is appended to it when the vendor allows.
        /// </summary>
        private void PPCSpecialCode()
        {
            if (PlatformDetector.IsPocketPC())
            { 
                // Replaces the MainMenu made in the constructor; the cast below is valid only
                // inside this branch.
                m_APListMenu = new ContextMenu();
                ((ContextMenu)m_APListMenu).Popup += new EventHandler(m_APListMenu_Popup);

                m_SpotsTb.SetListsContextMenu((ContextMenu)m_APListMenu);

                m_CntxtMenuItmConnect = new MenuItem();
                m_CntxtMenuItmEnterKey = new MenuItem();

                m_APListMenu.MenuItems.Add(m_CntxtMenuItmConnect);
                m_APListMenu.MenuItems.Add(m_CntxtMenuItmEnterKey);
                
                // Both items call the same logic methods as the main-menu items they copy.
                m_CntxtMenuItmConnect.Click += new EventHandler(m_CntxtMenuItmConnect_Click);
                m_CntxtMenuItmEnterKey.Click += new EventHandler(m_CntxtMenuItmEnterKey_Click);

                // The Click handler for the remove item is attached only here, so on other
                // platforms or vendors the item has no handler from this form.
                if (Vendor.Current.RemoveContextMenuVisible)
                {
                    m_APListMenu.MenuItems.Add(m_CntxtMenuRemovePref);
                    m_CntxtMenuRemovePref.Click += new EventHandler(m_CntxtMenuItmRemovePref_Click);
                }
            }
        }

        /// <summary>
        /// Copies text and enabled state from the Actions menu items at every popup rather than
        /// once, so the context menu shows whatever state those items hold at that moment.
        /// </summary>
        void m_APListMenu_Popup(object sender, EventArgs e)
        {
            m_CntxtMenuItmConnect.Text = m_MenuItemConnectAP.Text;
            m_CntxtMenuItmConnect.Enabled = m_MenuItemConnectAP.Enabled;

            m_CntxtMenuItmEnterKey.Text = m_MenuItemEnterKey.Text;
            m_CntxtMenuItmEnterKey.Enabled = m_MenuItemEnterKey.Enabled;
        }

        void m_CntxtMenuItmRemovePref_Click(object sender, EventArgs e)
        {
            m_FormLogic.OnRemovePref();
        }

        void m_CntxtMenuItmEnterKey_Click(object sender, EventArgs e)
        {
            m_FormLogic.OnEnterKey();
        }

        void m_CntxtMenuItmConnect_Click(object sender, EventArgs e)
        {
            m_FormLogic.OnConnect();
        }

        //events
        //this methos only sets the selected index on the main control
        //all the clicked graphic events will call this callback that will redirect to  m_TabCtlMain_SelectedIdxChangedEvnt
        //that will do the proper cheching
        void MenuItmTab_Click(object sender, EventArgs e)
        {
            // Any sender that is none of the three tab items leaves the selection unchanged.
            if (sender == m_MenuItmHomeTab)
            {
                m_TabCtlMain.SelectedIndex = (int)TelteRexFormLogic.TelteRexTabs.WiFiTab;
            }
            else if (sender == m_MenuItmSpotsTab)
            {
                m_TabCtlMain.SelectedIndex = (int)TelteRexFormLogic.TelteRexTabs.SpotsTab;
            }
            else if (sender == m_MenuItmOptionsTab)
            {
                m_TabCtlMain.SelectedIndex = (int)TelteRexFormLogic.TelteRexTabs.OptionsTab;
            }
        }

        /// <summary>
        /// Checks exactly the item whose list position equals idx and clears the rest. For example,
        /// idx 1 checks Spots View only, and an idx outside 0..2 leaves all three unchecked.
        /// </summary>
        void m_TabCtlMain_SelectedIdxChangedEvnt(int idx)
        {
            for (int i = 0; i < m_TabsMenusLst.Count; ++i)
            {
                if (i == idx)
                {
                    m_TabsMenusLst[i].Checked = true;
                }
                else
                {
                    m_TabsMenusLst[i].Checked = false;
                }
            }
        }

        /// <summary>
        /// The home-tab buttons and the matching Actions menu items share the same handlers, so
        /// both paths run the same logic.
        /// </summary>
        private void SetEventsHandlers()
        {
            m_HomeTb.m_WiFiOnOffBtn.Clicked += new EventHandler(WiFiOnOff_Click);
            m_HomeTb.m_AutoManualBtn.Clicked += new EventHandler(AutoManual_Click);

            foreach (CheckBox chkBox in m_OptionsTb.CheckBoxLst)
            {
                chkBox.CheckStateChanged += new EventHandler(SaveOptions);
            }

            m_OptionsTb.RdBtnAskConfirm.CheckedChanged += new EventHandler(SaveOptions);
            m_OptionsTb.RdBtnTurnWiFiOn.CheckedChanged += new EventHandler(SaveOptions);

            m_MenuItmWiFiOnOff.Click += new EventHandler(WiFiOnOff_Click);
            m_MenuItmAutoManual.Click += new EventHandler(AutoManual_Click);
            m_MenuItmRefresh.Click += new EventHandler(Refresh_Click);
            m_MenuItemActions.Click += new EventHandler(OnConnect);
            m_MenuItemQuit.Click += new EventHandler(OnQuit);
            m_MenuItemClose.Click += new EventHandler(OnClose);
            m_MenuItemAbout.Click += new EventHandler(OnAbout);
            m_menuItemInvite.Click += new EventHandler(m_menuItemInvite_Click);
            m_MenuItemStrongAP.Click += new EventHandler(OnAPListFilter);
            m_MenuItemFreeAP.Click += new EventHandler(OnAPListFilter);
            m_MenuItemStatusSort.Click += new EventHandler(OnSort);
            m_MenuItemQualitySort.Click += new EventHandler(OnSort);
            m_MenuItemNameSort.Click += new EventHandler(OnSort);
            // The logic receives the CancelEventArgs itself, so setting Cancel there keeps the
            // form open.
            this.Closing += new CancelEventHandler(WelriNiaFrm_Closing);
            // KeyPreview is set in the designer, so this form-level handler sees keys before the
            // focused control. A key pressed on the list therefore reaches both this handler and
            // APListView_KeyDown.
            this.KeyDown += new KeyEventHandler(WelriNiaFrm_KeyDown);
            m_SpotsTb.APListView.KeyDown += new KeyEventHandler(APListView_KeyDown);
            m_TabCtlMain.SelectedIndexChanged += new EventHandler(m_TabCtlMain_SelectedIndexChanged);
            m_SpotsTb.APListView.SelectedIndexChanged += new EventHandler(APListView_SelectedIndexChanged);
        }

        /// <summary>
        /// Rebuilding re-reads the Connect item's current Text, which decides whether Connect
        /// appears in the Actions menu.
        /// </summary>
        void APListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            BuildActionMenu();
        }

        /// <summary>
        /// Clears the menu and re-adds the same item objects in a fixed order. Off the Spots tab
        /// this gives ten items: three tab items, a separator, Invite, a separator, About, a
        /// separator, Close and Quit. The Spots tab adds a separator, Sort By and Show Only after
        /// the tab items, for thirteen.
        /// </summary>
        private void BuildRightSoftKey()
        {
            int idx = m_TabCtlMain.SelectedIndex;

            m_RightSoftKey.MenuItems.Clear();

            m_RightSoftKey.MenuItems.Add(m_MenuItmHomeTab);
            m_RightSoftKey.MenuItems.Add(m_MenuItmSpotsTab);
            m_RightSoftKey.MenuItems.Add(m_MenuItmOptionsTab);

            if (idx == (int)TelteRexFormLogic.TelteRexTabs.SpotsTab)
            {
                //spots View
                m_RightSoftKey.MenuItems.Add(m_MenuItmSprtrLowMdl);
                m_RightSoftKey.MenuItems.Add(m_MenuItemSortBy);
                m_RightSoftKey.MenuItems.Add(m_MenuItemShowOnly);
            }

            m_RightSoftKey.MenuItems.Add(m_MenuItmSprtrTopMdl);
            m_RightSoftKey.MenuItems.Add(m_menuItemInvite);
            m_RightSoftKey.MenuItems.Add(m_MenuItmInviteSep);
            m_RightSoftKey.MenuItems.Add(m_MenuItemAbout);
            m_RightSoftKey.MenuItems.Add(m_MenuItmSprtrTop);
            m_RightSoftKey.MenuItems.Add(m_MenuItemClose);
            m_RightSoftKey.MenuItems.Add(m_MenuItemQuit);
        }

        /// <summary>
        /// The menu title is reset to Actions each time and changed to Connectivity only on the
        /// Spots tab. For example, Spots gives Connect, Enter Key, Refresh and Wi-Fi, Home gives
        /// Wi-Fi and Auto/Manual, and Settings gives Wi-Fi alone.
        /// </summary>
        private void BuildActionMenu()
        {
            int idx = m_TabCtlMain.SelectedIndex;

            m_MenuItemActions.MenuItems.Clear();

            m_MenuItemActions.Text = Strings.Actions;

            if (idx == (int)TelteRexFormLogic.TelteRexTabs.SpotsTab)
            {
                m_MenuItemActions.Text = Strings.Connectivity;
                // Connect is left out while its text equals the turn-off-Wi-Fi string.
                if (m_MenuItemConnectAP.Text != Strings.TurnOffWifi)
                {
                    m_MenuItemActions.MenuItems.Add(m_MenuItemConnectAP);
                }
                m_MenuItemActions.MenuItems.Add(m_MenuItemEnterKey);
                m_MenuItemActions.MenuItems.Add(m_MenuItmRefresh);
            }

            m_MenuItemActions.MenuItems.Add(m_MenuItmWiFiOnOff);

            if (idx == (int)TelteRexFormLogic.TelteRexTabs.WiFiTab)
            {
                m_MenuItemActions.MenuItems.Add(m_MenuItmAutoManual);
            }
        }

        /// <summary>
        /// The menus are rebuilt first, then the check marks are updated, and only then is the
        /// logic told about the tab change.
        /// </summary>
        void m_TabCtlMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            BuildRightSoftKey();
            BuildActionMenu();

            m_TabCtlMain_SelectedIdxChangedEvnt(m_TabCtlMain.SelectedIndex);
            OnTabChanged(m_TabCtlMain.SelectedIndex);
        }

        void APListView_KeyDown(object sender, KeyEventArgs e)
        {
            // The Select key, or the action key that reports as Enter, on the list acts the same as
            // the Connect menu item.
            if (e.KeyData == Keys.Select || e.KeyData == Keys.Return)
            {
                // KeyData includes modifier keys, so a combination such as Shift+Return does not
                // match.
                m_FormLogic.OnConnect();
            }
        }

        void WelriNiaFrm_KeyDown(object sender, KeyEventArgs e)
        {
            m_FormLogic.OnKeyDown(sender, e);
        }

        void WelriNiaFrm_Closing(object sender, CancelEventArgs e)
        {
            m_FormLogic.OnClosing(sender, e);
        }

        void m_menuItemInvite_Click(object sender, EventArgs e)
        {
            Globals.SendInviteSms();
        }

        /// <summary>
        /// Any watched checkbox or radio button change saves all options through this single call.
        /// </summary>
        private void SaveOptions(object sender, EventArgs e)
        {
            m_FormLogic.SaveOptions();
        }

        void AutoManual_Click(object sender, EventArgs e)
        {
            m_FormLogic.OnAutoManual();
        }

        void WiFiOnOff_Click(object sender, EventArgs e)
        {
            m_FormLogic.OnWiFiOnOff();
        }

        void Refresh_Click(object sender, EventArgs e)
        {
            m_FormLogic.OnRefresh();
        }

        #region m_formLogic
        /// <summary>
        /// The members in this region forward sender and arguments unchanged to the method of the
        /// same name on the logic.
        /// </summary>
        protected void OnSort(object sender, EventArgs e)
        {
            m_FormLogic.OnSort(sender, e);
        }

        protected void OnQuit(object sender, EventArgs e)
        {
            m_FormLogic.OnQuit(sender, e);
        }

        protected void OnClose(object sender, EventArgs e)
        {
            m_FormLogic.OnClose(sender, e);
        }

        protected void OnAPListFilter(object sender, EventArgs e)
        {
            m_FormLogic.OnAPListFilter(sender, e);
        }

        protected void OnAbout(object sender, EventArgs e)
        {
            m_FormLogic.OnAbout(sender, e);
        }

        protected void OnKeyDown(object sender, KeyEventArgs e)
        {
            m_FormLogic.OnKeyDown(sender, e);
        }

        protected void OnSipShowing(object sender, EventArgs e)
        {
            m_FormLogic.OnSipShowing(sender, e);
        }

        /// <summary>
        /// idx is not passed on, because the logic's OnTabChanged takes no arguments.
        /// </summary>
        protected void OnTabChanged(int idx)
        {
            m_FormLogic.OnTabChanged();
        }

        /// <summary>
        /// Public, and it drops sender and arguments, since the logic's OnConnect takes none.
        /// </summary>
        public void OnConnect(object sender, EventArgs e)
        {
            m_FormLogic.OnConnect();
        }

        protected void OnViewSpots(object sender, EventArgs e)
        {
            m_FormLogic.OnViewSpots(sender, e);
        }

        protected void OnClosing(object sender, CancelEventArgs e)
        {
            m_FormLogic.OnClosing(sender, e);
        }

        protected void UpdateButtons()
        {
            m_FormLogic.UpdateButtons();
        }
        #endregion
    }
}

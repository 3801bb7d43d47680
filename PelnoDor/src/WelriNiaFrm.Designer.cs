namespace PelnoDor
{
    partial class WelriNiaFrm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.MainMenu m_mainMenuTelteRex;
        private TelterexControls.SPControls.SPCustomTab m_TabCtlMain;
        private System.Windows.Forms.MenuItem m_MenuItemActions;
        private System.Windows.Forms.MenuItem m_RightSoftKey;
        private System.Windows.Forms.MenuItem m_MenuItemQuit;
        private System.Windows.Forms.MenuItem m_MenuItemClose;
        private System.Windows.Forms.MenuItem m_MenuItemAbout;
        private System.Windows.Forms.MenuItem m_MenuItmSprtrTop;
        private System.Windows.Forms.MenuItem m_menuItemInvite;
        private System.Windows.Forms.MenuItem m_MenuItmSprtrTopMdl;
        private System.Windows.Forms.MenuItem m_MenuItmSprtrLowMdl;
        private System.Windows.Forms.MenuItem m_MenuItemShowOnly;
        private System.Windows.Forms.MenuItem m_MenuItemStrongAP;
        private System.Windows.Forms.MenuItem m_MenuItemFreeAP;
        private System.Windows.Forms.MenuItem m_MenuItemSortBy;
        private System.Windows.Forms.MenuItem m_MenuItemStatusSort;
        private System.Windows.Forms.MenuItem m_MenuItemQualitySort;
        private System.Windows.Forms.MenuItem m_MenuItemNameSort;
        private System.Windows.Forms.MenuItem m_MenuItmHomeTab;
        private System.Windows.Forms.MenuItem m_MenuItmSpotsTab;
        private System.Windows.Forms.MenuItem m_MenuItmOptionsTab;
        private System.Windows.Forms.MenuItem m_MenuItmWiFiOnOff;
        private System.Windows.Forms.MenuItem m_MenuItmAutoManual;
        private System.Windows.Forms.MenuItem m_MenuItmRefresh;
        private System.Windows.Forms.MenuItem m_MenuItmInviteSep;
        private System.Windows.Forms.MenuItem m_MenuItemConnectAP;
        private System.Windows.Forms.MenuItem m_MenuItemEnterKey;
        private HomeTab m_HomeTb;
        private SpotsTab m_SpotsTb;
        private OptionsTab m_OptionsTb;
        private System.Windows.Forms.Panel m_PnlAllContainer;
        private System.Collections.Generic.List<System.Windows.Forms.MenuItem> m_TabsMenusLst;
        private SolleRio.TelteRexFormLogic m_FormLogic;
        private System.Windows.Forms.ImageList m_APImgList;
        private System.Windows.Forms.ImageList m_APLargeImgList;
        private System.Windows.Forms.Menu m_APListMenu;
        private SmrtPhnInputPnl m_InputPanel;
        private System.Windows.Forms.Label m_MenuItmRefresh_Label;
        private System.Windows.Forms.MenuItem m_CntxtMenuItmConnect;
        private System.Windows.Forms.MenuItem m_CntxtMenuItmEnterKey;
        private System.Windows.Forms.MenuItem m_CntxtMenuRemovePref;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_mainMenuTelteRex = new System.Windows.Forms.MainMenu();
            this.m_MenuItemActions = new System.Windows.Forms.MenuItem();
            this.m_MenuItemConnectAP = new System.Windows.Forms.MenuItem();
            this.m_MenuItemEnterKey = new System.Windows.Forms.MenuItem();
            this.m_MenuItmWiFiOnOff = new System.Windows.Forms.MenuItem();
            this.m_MenuItmAutoManual = new System.Windows.Forms.MenuItem();
            this.m_MenuItmRefresh = new System.Windows.Forms.MenuItem();
            this.m_RightSoftKey = new System.Windows.Forms.MenuItem();
            this.m_MenuItmHomeTab = new System.Windows.Forms.MenuItem();
            this.m_MenuItmSpotsTab = new System.Windows.Forms.MenuItem();
            this.m_MenuItmOptionsTab = new System.Windows.Forms.MenuItem();
            this.m_MenuItmSprtrLowMdl = new System.Windows.Forms.MenuItem();
            this.m_MenuItemSortBy = new System.Windows.Forms.MenuItem();
            this.m_MenuItemStatusSort = new System.Windows.Forms.MenuItem();
            this.m_MenuItemQualitySort = new System.Windows.Forms.MenuItem();
            this.m_MenuItemNameSort = new System.Windows.Forms.MenuItem();
            this.m_MenuItemShowOnly = new System.Windows.Forms.MenuItem();
            this.m_MenuItemStrongAP = new System.Windows.Forms.MenuItem();
            this.m_MenuItemFreeAP = new System.Windows.Forms.MenuItem();
            this.m_MenuItmSprtrTopMdl = new System.Windows.Forms.MenuItem();
            this.m_menuItemInvite = new System.Windows.Forms.MenuItem();
            this.m_MenuItmInviteSep = new System.Windows.Forms.MenuItem();
            this.m_MenuItemAbout = new System.Windows.Forms.MenuItem();
            this.m_MenuItmSprtrTop = new System.Windows.Forms.MenuItem();
            this.m_MenuItemClose = new System.Windows.Forms.MenuItem();
            this.m_MenuItemQuit = new System.Windows.Forms.MenuItem();
            this.m_PnlAllContainer = new System.Windows.Forms.Panel();
            this.m_TabCtlMain = new TelterexControls.SPControls.SPCustomTab();
            this.m_OptionsTb = new PelnoDor.OptionsTab();
            this.m_HomeTb = new PelnoDor.HomeTab();
            this.m_SpotsTb = new PelnoDor.SpotsTab();
            this.m_PnlAllContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_mainMenuTelteRex
            // 
            this.m_mainMenuTelteRex.MenuItems.Add(this.m_MenuItemActions);
            this.m_mainMenuTelteRex.MenuItems.Add(this.m_RightSoftKey);
            // 
            // m_MenuItemActions
            // 
            this.m_MenuItemActions.MenuItems.Add(this.m_MenuItemConnectAP);
            this.m_MenuItemActions.MenuItems.Add(this.m_MenuItemEnterKey);
            this.m_MenuItemActions.MenuItems.Add(this.m_MenuItmWiFiOnOff);
            this.m_MenuItemActions.MenuItems.Add(this.m_MenuItmAutoManual);
            this.m_MenuItemActions.MenuItems.Add(this.m_MenuItmRefresh);
            this.m_MenuItemActions.Text = "Actions";
            // 
            // m_MenuItemConnectAP
            // 
            this.m_MenuItemConnectAP.Text = "Connect";
            // 
            // m_MenuItemEnterKey
            // 
            this.m_MenuItemEnterKey.Text = "Enter Key";
            // 
            // m_MenuItmWiFiOnOff
            // 
            this.m_MenuItmWiFiOnOff.Text = "Turn Wi-Fi";
            // 
            // m_MenuItmAutoManual
            // 
            this.m_MenuItmAutoManual.Text = "Auto/Manual";
            // 
            // m_MenuItmRefresh
            // 
            this.m_MenuItmRefresh.Text = "Refresh";
            // 
            // m_RightSoftKey
            // 
            this.m_RightSoftKey.MenuItems.Add(this.m_MenuItmHomeTab);
            this.m_RightSoftKey.MenuItems.Add(this.m_MenuItmSpotsTab);
            this.m_RightSoftKey.MenuItems.Add(this.m_MenuItmOptionsTab);
            this.m_RightSoftKey.MenuItems.Add(this.m_MenuItmSprtrLowMdl);
            this.m_RightSoftKey.MenuItems.Add(this.m_MenuItemSortBy);
            this.m_RightSoftKey.MenuItems.Add(this.m_MenuItemShowOnly);
            this.m_RightSoftKey.MenuItems.Add(this.m_MenuItmSprtrTopMdl);
            this.m_RightSoftKey.MenuItems.Add(this.m_menuItemInvite);
            this.m_RightSoftKey.MenuItems.Add(this.m_MenuItmInviteSep);
            this.m_RightSoftKey.MenuItems.Add(this.m_MenuItemAbout);
            this.m_RightSoftKey.MenuItems.Add(this.m_MenuItmSprtrTop);
            this.m_RightSoftKey.MenuItems.Add(this.m_MenuItemClose);
            this.m_RightSoftKey.MenuItems.Add(this.m_MenuItemQuit);
            this.m_RightSoftKey.Text = "Options";
            // 
            // m_MenuItmHomeTab
            // 
            this.m_MenuItmHomeTab.Checked = true;
            this.m_MenuItmHomeTab.Text = "Home View";
            // 
            // m_MenuItmSpotsTab
            // 
            this.m_MenuItmSpotsTab.Text = "Spots View";
            // 
            // m_MenuItmOptionsTab
            // 
            this.m_MenuItmOptionsTab.Text = "Settings View";
            // 
            // m_MenuItmSprtrLowMdl
            // 
            this.m_MenuItmSprtrLowMdl.Text = "-";
            // 
            // m_MenuItemSortBy
            // 
            this.m_MenuItemSortBy.MenuItems.Add(this.m_MenuItemStatusSort);
            this.m_MenuItemSortBy.MenuItems.Add(this.m_MenuItemQualitySort);
            this.m_MenuItemSortBy.MenuItems.Add(this.m_MenuItemNameSort);
            this.m_MenuItemSortBy.Text = "Sort By";
            // 
            // m_MenuItemStatusSort
            // 
            this.m_MenuItemStatusSort.Text = "Status";
            // 
            // m_MenuItemQualitySort
            // 
            this.m_MenuItemQualitySort.Text = "Quality";
            // 
            // m_MenuItemNameSort
            // 
            this.m_MenuItemNameSort.Text = "Name";
            // 
            // m_MenuItemShowOnly
            // 
            this.m_MenuItemShowOnly.MenuItems.Add(this.m_MenuItemStrongAP);
            this.m_MenuItemShowOnly.MenuItems.Add(this.m_MenuItemFreeAP);
            this.m_MenuItemShowOnly.Text = "Show Only";
            // 
            // m_MenuItemStrongAP
            // 
            this.m_MenuItemStrongAP.Text = "Strong Spots";
            // 
            // m_MenuItemFreeAP
            // 
            this.m_MenuItemFreeAP.Text = "Free Spots";
            // 
            // m_MenuItmSprtrTopMdl
            // 
            this.m_MenuItmSprtrTopMdl.Text = "-";
            // 
            // m_menuItemInvite
            // 
            this.m_menuItemInvite.Text = "Invite";
            // 
            // m_MenuItmInviteSep
            // 
            this.m_MenuItmInviteSep.Text = "-";
            // 
            // m_MenuItemAbout
            // 
            this.m_MenuItemAbout.Text = "About";
            // 
            // m_MenuItmSprtrTop
            // 
            this.m_MenuItmSprtrTop.Text = "-";
            // 
            // m_MenuItemClose
            // 
            this.m_MenuItemClose.Text = "Close";
            // 
            // m_MenuItemQuit
            // 
            this.m_MenuItemQuit.Text = "Quit";
            // 
            // m_PnlAllContainer
            // 
            this.m_PnlAllContainer.AutoScroll = true;
            this.m_PnlAllContainer.Controls.Add(this.m_OptionsTb);
            this.m_PnlAllContainer.Controls.Add(this.m_HomeTb);
            this.m_PnlAllContainer.Controls.Add(this.m_SpotsTb);
            this.m_PnlAllContainer.Controls.Add(this.m_TabCtlMain);
            this.m_PnlAllContainer.Location = new System.Drawing.Point(3, 3);
            this.m_PnlAllContainer.Name = "m_PnlAllContainer";
            this.m_PnlAllContainer.Size = new System.Drawing.Size(234, 262);
            // 
            // m_TabCtlMain
            // 
            this.m_TabCtlMain.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_TabCtlMain.Location = new System.Drawing.Point(0, 240);
            this.m_TabCtlMain.Name = "m_TabCtlMain";
            this.m_TabCtlMain.Size = new System.Drawing.Size(234, 22);
            this.m_TabCtlMain.TabIndex = 0;
            // 
            // m_OptionsTb
            // 
            this.m_OptionsTb.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.m_OptionsTb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_OptionsTb.Location = new System.Drawing.Point(0, 0);
            this.m_OptionsTb.Name = "m_OptionsTb";
            this.m_OptionsTb.Size = new System.Drawing.Size(234, 262);
            this.m_OptionsTb.TabIndex = 1;
            this.m_OptionsTb.TabStop = false;
            // 
            // m_HomeTb
            // 
            this.m_HomeTb.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.m_HomeTb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_HomeTb.Location = new System.Drawing.Point(0, 0);
            this.m_HomeTb.Name = "m_HomeTb";
            this.m_HomeTb.Size = new System.Drawing.Size(234, 262);
            this.m_HomeTb.TabIndex = 2;
            // 
            // m_SpotsTb
            // 
            this.m_SpotsTb.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.m_SpotsTb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SpotsTb.Location = new System.Drawing.Point(0, 0);
            this.m_SpotsTb.Name = "m_SpotsTb";
            this.m_SpotsTb.Size = new System.Drawing.Size(234, 262);
            this.m_SpotsTb.TabIndex = 3;
            // 
            // WelriNiaFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.KeyPreview = true;
            this.Controls.Add(this.m_PnlAllContainer);
            this.Menu = this.m_mainMenuTelteRex;
            this.Name = "WelriNiaFrm";
            this.m_PnlAllContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}

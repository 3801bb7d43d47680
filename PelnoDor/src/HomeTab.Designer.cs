namespace PelnoDor
{
    partial class HomeTab
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.panelBotton = new System.Windows.Forms.Panel();
            this.m_LabelServerEvnts = new System.Windows.Forms.Label();
            this.m_picBoxLogo = new System.Windows.Forms.PictureBox();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.m_AutoManualBtn = new TelterexControls.SPControls.SPBtn();
            this.m_WiFiOnOffBtn = new TelterexControls.SPControls.SPBtn();
            this.m_PnlMiddleBottom = new System.Windows.Forms.Panel();
            this.m_PnlMiddleTop = new System.Windows.Forms.Panel();
            this.panelInfo = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.m_picBoxSignal = new System.Windows.Forms.PictureBox();
            this.m_labelSSID = new System.Windows.Forms.Label();
            this.m_labelStatus = new System.Windows.Forms.Label();
            this.panelBotton.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.panelInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBotton
            // 
            this.panelBotton.BackColor = System.Drawing.SystemColors.Control;
            this.panelBotton.Controls.Add(this.m_LabelServerEvnts);
            this.panelBotton.Controls.Add(this.m_picBoxLogo);
            this.panelBotton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBotton.Location = new System.Drawing.Point(0, 239);
            this.panelBotton.Name = "panelBotton";
            this.panelBotton.Size = new System.Drawing.Size(227, 45);
            // 
            // m_LabelServerEvnts
            // 
            this.m_LabelServerEvnts.Location = new System.Drawing.Point(3, 17);
            this.m_LabelServerEvnts.Name = "m_LabelServerEvnts";
            this.m_LabelServerEvnts.Size = new System.Drawing.Size(85, 20);
            this.m_LabelServerEvnts.Text = "Unavailable";
            // 
            // m_picBoxLogo
            // 
            this.m_picBoxLogo.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_picBoxLogo.Location = new System.Drawing.Point(92, 0);
            this.m_picBoxLogo.Name = "m_picBoxLogo";
            this.m_picBoxLogo.Size = new System.Drawing.Size(135, 45);
            this.m_picBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.m_AutoManualBtn);
            this.panelButtons.Controls.Add(this.m_WiFiOnOffBtn);
            this.panelButtons.Controls.Add(this.m_PnlMiddleBottom);
            this.panelButtons.Controls.Add(this.m_PnlMiddleTop);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelButtons.Location = new System.Drawing.Point(0, 115);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(227, 124);
            // 
            // m_AutoManualBtn
            // 
            this.m_AutoManualBtn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_AutoManualBtn.Location = new System.Drawing.Point(72, 0);
            this.m_AutoManualBtn.Name = "m_AutoManualBtn";
            this.m_AutoManualBtn.Size = new System.Drawing.Size(155, 124);
            this.m_AutoManualBtn.TabIndex = 15;
            // 
            // m_WiFiOnOffBtn
            // 
            this.m_WiFiOnOffBtn.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_WiFiOnOffBtn.Location = new System.Drawing.Point(0, 0);
            this.m_WiFiOnOffBtn.Name = "m_WiFiOnOffBtn";
            this.m_WiFiOnOffBtn.Size = new System.Drawing.Size(72, 124);
            this.m_WiFiOnOffBtn.TabIndex = 16;
            // 
            // m_PnlMiddleBottom
            // 
            this.m_PnlMiddleBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_PnlMiddleBottom.Location = new System.Drawing.Point(0, 124);
            this.m_PnlMiddleBottom.Name = "m_PnlMiddleBottom";
            this.m_PnlMiddleBottom.Size = new System.Drawing.Size(227, 0);
            // 
            // m_PnlMiddleTop
            // 
            this.m_PnlMiddleTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_PnlMiddleTop.Location = new System.Drawing.Point(0, 0);
            this.m_PnlMiddleTop.Name = "m_PnlMiddleTop";
            this.m_PnlMiddleTop.Size = new System.Drawing.Size(227, 0);
            // 
            // panelInfo
            // 
            this.panelInfo.Controls.Add(this.label1);
            this.panelInfo.Controls.Add(this.m_picBoxSignal);
            this.panelInfo.Controls.Add(this.m_labelSSID);
            this.panelInfo.Controls.Add(this.m_labelStatus);
            this.panelInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelInfo.Location = new System.Drawing.Point(0, 0);
            this.panelInfo.Name = "panelInfo";
            this.panelInfo.Size = new System.Drawing.Size(227, 115);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(135, 20);
            this.label1.Text = "Visible Spots Summary:";
            // 
            // m_picBoxSignal
            // 
            this.m_picBoxSignal.Location = new System.Drawing.Point(157, 19);
            this.m_picBoxSignal.Name = "m_picBoxSignal";
            this.m_picBoxSignal.Size = new System.Drawing.Size(23, 25);
            // 
            // m_labelSSID
            // 
            this.m_labelSSID.Location = new System.Drawing.Point(41, 16);
            this.m_labelSSID.Name = "m_labelSSID";
            this.m_labelSSID.Size = new System.Drawing.Size(110, 19);
            this.m_labelSSID.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // m_labelStatus
            // 
            this.m_labelStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_labelStatus.Location = new System.Drawing.Point(0, 0);
            this.m_labelStatus.Name = "m_labelStatus";
            this.m_labelStatus.Size = new System.Drawing.Size(227, 20);
            this.m_labelStatus.Text = "label1";
            this.m_labelStatus.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // HomeTab
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.panelInfo);
            this.Controls.Add(this.panelBotton);
            this.Name = "HomeTab";
            this.Size = new System.Drawing.Size(227, 284);
            this.Resize += new System.EventHandler(this.HomeTab_Resize);
            this.panelBotton.ResumeLayout(false);
            this.panelButtons.ResumeLayout(false);
            this.panelInfo.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelBotton;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Panel panelInfo;
        public System.Windows.Forms.PictureBox m_picBoxLogo;
        public System.Windows.Forms.Label m_labelStatus;
        public System.Windows.Forms.PictureBox m_picBoxSignal;
        public System.Windows.Forms.Label m_labelSSID;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label m_LabelServerEvnts;
        private System.Windows.Forms.Panel m_PnlMiddleBottom;
        private System.Windows.Forms.Panel m_PnlMiddleTop;
    }
}

namespace PelnoDor
{
    partial class OptionsTab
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
            this.m_CheckBoxSounds = new System.Windows.Forms.CheckBox();
            this.m_pnlTelterexStrtd = new System.Windows.Forms.Panel();
            this.m_rdBtnDoNothing = new PelnoDor.SmrtPhnRadioBtn();
            this.m_rdBtnAskConfirm = new PelnoDor.SmrtPhnRadioBtn();
            this.m_rdBtnTurnWiFiOn = new PelnoDor.SmrtPhnRadioBtn();
            this.m_lblOnTelterexStrtp = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.m_checkBoxDetectWeb = new System.Windows.Forms.CheckBox();
            this.m_checkBoxDetectTerms = new System.Windows.Forms.CheckBox();
            this.m_checkBoxConnectTerms = new System.Windows.Forms.CheckBox();
            this.m_checkBoxConnectWeb = new System.Windows.Forms.CheckBox();
            this.m_checkBoxConnectOther = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_CheckBoxTodayPlugIn = new System.Windows.Forms.CheckBox();
            this.m_CheckBoxAlwaysVerifyInternet = new System.Windows.Forms.CheckBox();
            this.m_LblGeneral = new System.Windows.Forms.Label();
            this.m_pnlTelterexStrtd.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_CheckBoxSounds
            // 
            this.m_CheckBoxSounds.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.m_CheckBoxSounds.Location = new System.Drawing.Point(18, 272);
            this.m_CheckBoxSounds.Name = "m_CheckBoxSounds";
            this.m_CheckBoxSounds.Size = new System.Drawing.Size(189, 20);
            this.m_CheckBoxSounds.TabIndex = 5;
            this.m_CheckBoxSounds.Text = "Enable sounds";
            // 
            // m_pnlTelterexStrtd
            // 
            this.m_pnlTelterexStrtd.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.m_pnlTelterexStrtd.Controls.Add(this.m_rdBtnDoNothing);
            this.m_pnlTelterexStrtd.Controls.Add(this.m_rdBtnAskConfirm);
            this.m_pnlTelterexStrtd.Controls.Add(this.m_rdBtnTurnWiFiOn);
            this.m_pnlTelterexStrtd.Controls.Add(this.m_lblOnTelterexStrtp);
            this.m_pnlTelterexStrtd.Location = new System.Drawing.Point(-3, 156);
            this.m_pnlTelterexStrtd.Name = "m_pnlTelterexStrtd";
            this.m_pnlTelterexStrtd.Size = new System.Drawing.Size(210, 100);
            // 
            // m_rdBtnDoNothing
            // 
            this.m_rdBtnDoNothing.AutoCheck = false;
            this.m_rdBtnDoNothing.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.m_rdBtnDoNothing.Location = new System.Drawing.Point(18, 74);
            this.m_rdBtnDoNothing.Name = "m_rdBtnDoNothing";
            this.m_rdBtnDoNothing.Size = new System.Drawing.Size(152, 22);
            this.m_rdBtnDoNothing.TabIndex = 3;
            this.m_rdBtnDoNothing.Text = "Do nothing";
            // 
            // m_rdBtnAskConfirm
            // 
            this.m_rdBtnAskConfirm.AutoCheck = false;
            this.m_rdBtnAskConfirm.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.m_rdBtnAskConfirm.Location = new System.Drawing.Point(18, 49);
            this.m_rdBtnAskConfirm.Name = "m_rdBtnAskConfirm";
            this.m_rdBtnAskConfirm.Size = new System.Drawing.Size(152, 22);
            this.m_rdBtnAskConfirm.TabIndex = 2;
            this.m_rdBtnAskConfirm.Text = "Ask for confirmation";
            // 
            // m_rdBtnTurnWiFiOn
            // 
            this.m_rdBtnTurnWiFiOn.AutoCheck = false;
            this.m_rdBtnTurnWiFiOn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.m_rdBtnTurnWiFiOn.Location = new System.Drawing.Point(18, 23);
            this.m_rdBtnTurnWiFiOn.Name = "m_rdBtnTurnWiFiOn";
            this.m_rdBtnTurnWiFiOn.Size = new System.Drawing.Size(152, 22);
            this.m_rdBtnTurnWiFiOn.TabIndex = 1;
            this.m_rdBtnTurnWiFiOn.Text = "Turn Wi-Fi on";
            // 
            // m_lblOnTelterexStrtp
            // 
            this.m_lblOnTelterexStrtp.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.m_lblOnTelterexStrtp.Location = new System.Drawing.Point(6, 5);
            this.m_lblOnTelterexStrtp.Name = "m_lblOnTelterexStrtp";
            this.m_lblOnTelterexStrtp.Size = new System.Drawing.Size(137, 20);
            this.m_lblOnTelterexStrtp.Text = "Wi-Fi Startup Options:";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(6, 2);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(152, 20);
            this.label1.Text = "Automatically Detect:";
            // 
            // m_checkBoxDetectWeb
            // 
            this.m_checkBoxDetectWeb.Checked = true;
            this.m_checkBoxDetectWeb.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_checkBoxDetectWeb.Location = new System.Drawing.Point(18, 22);
            this.m_checkBoxDetectWeb.Name = "m_checkBoxDetectWeb";
            this.m_checkBoxDetectWeb.Size = new System.Drawing.Size(152, 20);
            this.m_checkBoxDetectWeb.TabIndex = 1;
            this.m_checkBoxDetectWeb.Text = "\"Web Sign-In\" spots";
            // 
            // m_checkBoxDetectTerms
            // 
            this.m_checkBoxDetectTerms.Checked = true;
            this.m_checkBoxDetectTerms.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_checkBoxDetectTerms.Location = new System.Drawing.Point(18, 45);
            this.m_checkBoxDetectTerms.Name = "m_checkBoxDetectTerms";
            this.m_checkBoxDetectTerms.Size = new System.Drawing.Size(171, 20);
            this.m_checkBoxDetectTerms.TabIndex = 4;
            this.m_checkBoxDetectTerms.Text = "“Accept Terms” spots ";
            // 
            // m_checkBoxConnectTerms
            // 
            this.m_checkBoxConnectTerms.Checked = true;
            this.m_checkBoxConnectTerms.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_checkBoxConnectTerms.Location = new System.Drawing.Point(18, 113);
            this.m_checkBoxConnectTerms.Name = "m_checkBoxConnectTerms";
            this.m_checkBoxConnectTerms.Size = new System.Drawing.Size(171, 20);
            this.m_checkBoxConnectTerms.TabIndex = 5;
            this.m_checkBoxConnectTerms.Text = "“Accept Terms” spots ";
            // 
            // m_checkBoxConnectWeb
            // 
            this.m_checkBoxConnectWeb.Checked = true;
            this.m_checkBoxConnectWeb.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_checkBoxConnectWeb.Location = new System.Drawing.Point(18, 91);
            this.m_checkBoxConnectWeb.Name = "m_checkBoxConnectWeb";
            this.m_checkBoxConnectWeb.Size = new System.Drawing.Size(183, 20);
            this.m_checkBoxConnectWeb.TabIndex = 8;
            this.m_checkBoxConnectWeb.Text = "“Web Sign-In” spots ";
            // 
            // m_checkBoxConnectOther
            // 
            this.m_checkBoxConnectOther.Checked = true;
            this.m_checkBoxConnectOther.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_checkBoxConnectOther.Location = new System.Drawing.Point(18, 135);
            this.m_checkBoxConnectOther.Name = "m_checkBoxConnectOther";
            this.m_checkBoxConnectOther.Size = new System.Drawing.Size(183, 20);
            this.m_checkBoxConnectOther.TabIndex = 9;
            this.m_checkBoxConnectOther.Text = "“Other Networks” spots ";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(6, 70);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(152, 20);
            this.label2.Text = "Automatically Connect To:";
            // 
            // m_CheckBoxTodayPlugIn
            // 
            this.m_CheckBoxTodayPlugIn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.m_CheckBoxTodayPlugIn.Location = new System.Drawing.Point(18, 312);
            this.m_CheckBoxTodayPlugIn.Name = "m_CheckBoxTodayPlugIn";
            this.m_CheckBoxTodayPlugIn.Size = new System.Drawing.Size(189, 20);
            this.m_CheckBoxTodayPlugIn.TabIndex = 6;
            this.m_CheckBoxTodayPlugIn.Text = "TelteRex on Today Screen";
            this.m_CheckBoxTodayPlugIn.Visible = false;
            // 
            // m_CheckBoxAlwaysVerifyInternet
            // 
            this.m_CheckBoxAlwaysVerifyInternet.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.m_CheckBoxAlwaysVerifyInternet.Location = new System.Drawing.Point(18, 292);
            this.m_CheckBoxAlwaysVerifyInternet.Name = "m_CheckBoxAlwaysVerifyInternet";
            this.m_CheckBoxAlwaysVerifyInternet.Size = new System.Drawing.Size(189, 20);
            this.m_CheckBoxAlwaysVerifyInternet.TabIndex = 12;
            this.m_CheckBoxAlwaysVerifyInternet.Text = "Always verify Internet";
            // 
            // m_LblGeneral
            // 
            this.m_LblGeneral.Location = new System.Drawing.Point(6, 255);
            this.m_LblGeneral.Name = "m_LblGeneral";
            this.m_LblGeneral.Size = new System.Drawing.Size(152, 14);
            this.m_LblGeneral.Text = "General:";
            // 
            // OptionsTab
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.Controls.Add(this.m_LblGeneral);
            this.Controls.Add(this.m_CheckBoxAlwaysVerifyInternet);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_checkBoxConnectOther);
            this.Controls.Add(this.m_checkBoxConnectWeb);
            this.Controls.Add(this.m_CheckBoxSounds);
            this.Controls.Add(this.m_CheckBoxTodayPlugIn);
            this.Controls.Add(this.m_checkBoxConnectTerms);
            this.Controls.Add(this.m_checkBoxDetectTerms);
            this.Controls.Add(this.m_checkBoxDetectWeb);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_pnlTelterexStrtd);
            this.Name = "OptionsTab";
            this.Size = new System.Drawing.Size(234, 332);
            this.m_pnlTelterexStrtd.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckBox m_CheckBoxSounds;
        private System.Windows.Forms.Panel m_pnlTelterexStrtd;
        private System.Windows.Forms.Label m_lblOnTelterexStrtp;
        private SmrtPhnRadioBtn m_rdBtnTurnWiFiOn;
        private SmrtPhnRadioBtn m_rdBtnAskConfirm;
        private SmrtPhnRadioBtn m_rdBtnDoNothing;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox m_checkBoxDetectWeb;
        private System.Windows.Forms.CheckBox m_checkBoxDetectTerms;
        private System.Windows.Forms.CheckBox m_checkBoxConnectTerms;
        private System.Windows.Forms.CheckBox m_checkBoxConnectWeb;
        private System.Windows.Forms.CheckBox m_checkBoxConnectOther;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox m_CheckBoxTodayPlugIn;
        private System.Windows.Forms.CheckBox m_CheckBoxAlwaysVerifyInternet;
        private System.Windows.Forms.Label m_LblGeneral;
    }
}

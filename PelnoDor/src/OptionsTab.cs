/*
 * Options page whose three startup-choice boxes act as one exclusive group. Automatic checking is
 * turned off on them, and a shared click handler sets their state itself. The page's check boxes
 * are gathered into a fixed-order list. That list and the three choice boxes are exposed through
 * read-only properties, so other code can read and set them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PelnoDor
{
    public partial class OptionsTab : UserControl
    {
        private List<CheckBox> m_CheckBoxLst = new List<CheckBox>();

        public OptionsTab()
        {
            this.InitializeComponent();

            // To prevent automatic boolean state changes
            m_rdBtnAskConfirm.Click += this.RdBtn_Clicked;
            m_rdBtnDoNothing.Click += this.RdBtn_Clicked;
            m_rdBtnTurnWiFiOn.Click += this.RdBtn_Clicked;

            // With AutoCheck off, a click no longer toggles Checked, so RdBtn_Clicked alone
            // decides the state.
            m_rdBtnTurnWiFiOn.AutoCheck = false;
            m_rdBtnDoNothing.AutoCheck = false;
            m_rdBtnAskConfirm.AutoCheck = false;

            // The Today plug-in box is not added, so it never appears in CheckBoxLst.
            this.InitCheckBoxLst();
        }

        private void InitCheckBoxLst()
        {
            // Callers of CheckBoxLst see the boxes in this index order, so reordering these lines
            // changes the positions they read.
            this.m_CheckBoxLst.Add(m_CheckBoxSounds);
            this.m_CheckBoxLst.Add(m_checkBoxDetectTerms);
            this.m_CheckBoxLst.Add(m_checkBoxConnectTerms);
            this.m_CheckBoxLst.Add(m_checkBoxDetectWeb);
            this.m_CheckBoxLst.Add(m_checkBoxConnectWeb);
            this.m_CheckBoxLst.Add(m_checkBoxConnectOther);
            this.m_CheckBoxLst.Add(m_CheckBoxAlwaysVerifyInternet);
        }

        #region Events

        private void RdBtn_Clicked(object sender, EventArgs e)
        {
            SmrtPhnRadioBtn rdBtn = sender as SmrtPhnRadioBtn;
            // Clicking a box that is already checked does nothing, so the user cannot leave the
            // group empty. Clicking an unchecked box checks it and clears the other two. For
            // example, clicking Do nothing while Turn Wi-Fi on is set leaves only Do nothing
            // checked.
            if ((rdBtn != null) && (rdBtn.Checked == false))
            {
                if (m_rdBtnTurnWiFiOn == rdBtn)
                {
                    m_rdBtnTurnWiFiOn.Checked = true;
                }
                else
                {
                    m_rdBtnTurnWiFiOn.Checked = false;
                }

                if (m_rdBtnDoNothing == rdBtn)
                {
                    m_rdBtnDoNothing.Checked = true;
                }
                else
                {
                    m_rdBtnDoNothing.Checked = false;
                }

                if (m_rdBtnAskConfirm == rdBtn)
                {
                    m_rdBtnAskConfirm.Checked = true;
                }
                else
                {
                    m_rdBtnAskConfirm.Checked = false;
                }
            }
        }

        /// <summary>
        /// Left and Right go on to the focused box's KeyDown, which changes the tab, as on the
        /// phone; the desktop would move the focus with them instead.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Any other key falls through to the base handling, and for Left and Right the base is
            // never called.
            return keyData != Keys.Left && keyData != Keys.Right && base.ProcessDialogKey(keyData);
        }

        #endregion

        #region Properties

        public List<CheckBox> CheckBoxLst
        {
            get { return m_CheckBoxLst; }
        }

        public SmrtPhnRadioBtn RdBtnDoNothing
        {
            get { return m_rdBtnDoNothing; }
        }

        public SmrtPhnRadioBtn RdBtnAskConfirm
        {
            get { return m_rdBtnAskConfirm; }
        }

        public SmrtPhnRadioBtn RdBtnTurnWiFiOn
        {
            get { return m_rdBtnTurnWiFiOn; }
        }


        #endregion        

    }
}

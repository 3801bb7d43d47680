/*
 * Lays out the home tab. After the designer builds the panels, the constructor enlarges two spacer
 * panels on tall screens and adds one SpotSummary control per vendor category to the info panel.
 * It keeps those controls in the list that the SpotsSummary property exposes. On resize, the Wi-Fi
 * button is set to about half the width, and the fill-docked auto/manual button takes the rest.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Vendors;
using TelterexControls.SPControls;
using TelterexControls.CustomControls;

namespace PelnoDor
{
    public partial class HomeTab : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Assigned and docked by InitializeComponent in the designer part of this class.
        /// </summary>
        public SPBtn m_AutoManualBtn;
        public SPBtn m_WiFiOnOffBtn;

        private List<SpotSummary> m_SpotsSummary = new List<SpotSummary>();

        public HomeTab()
        {
            this.InitializeComponent();

            Rectangle rectScreenSize = System.Windows.Forms.Screen.PrimaryScreen.Bounds;

            double screenRatio;

            // This is height over width. For example, a 240x400 screen gives 400/240 ≈ 1.667,
            // which is inside the range, so both spacers grow to 30 px and the button row loses 60
            // px of height.
            screenRatio = ((double)(rectScreenSize.Height) /
                         (double)(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width));

            if (screenRatio > 1.6 && screenRatio < 1.7)
            {
                m_PnlMiddleTop.Height = 30;
                m_PnlMiddleBottom.Height = 30;
            }


            int nBaseControlX =  6;
            int nBaseControlY = 52;
            int nSizeControlX = 12;
            int nSizeControlY = 36;
            int currBaseControlX = nBaseControlX;

            // Creating a spot summary container for each category
            for (int i =0; i < Vendor.Current.SpotsSummaryCategoriesNames.Length; i++)
            {
                SpotSummary spotSummary = new SpotSummary();
                spotSummary.Location = new Point(currBaseControlX, nBaseControlY);
                this.panelInfo.Controls.Add(spotSummary);
                this.m_SpotsSummary.Add(spotSummary);

                // Each summary starts 48 px (12 + 36) right of the previous one, so they sit at x
                // = 6, 54, 102 and so on, all at y = 52.
                currBaseControlX = currBaseControlX + nSizeControlX + nSizeControlY;
            }
        }

        #region Events

        private void HomeTab_Resize(object sender, EventArgs e)
        {
            // Two pixels are subtracted before halving, so a 227 px tab gives a 112 px Wi-Fi
            // button.
            m_WiFiOnOffBtn.Width = (this.Width - 2) / 2;
        }

        #endregion


        #region Properties

        public System.Windows.Forms.Label LabelServerEvnts
        {
            get { return m_LabelServerEvnts; }
            set { m_LabelServerEvnts = value; }
        }

        public List<SpotSummary> SpotsSummary
        {
            get { return m_SpotsSummary; }
            // Replacing the list does not remove the controls the constructor already added to
            // panelInfo.
            set { m_SpotsSummary = value; }
        }

        #endregion
    }
}

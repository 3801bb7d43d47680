/*
 * Drives the Wi-Fi tab's on-screen state: status and SSID labels, the signal picture, category
 * counters, and the shared buttons and menu items held by TelteRexFormLogic. The constructor loads
 * every bitmap and fills the access-point image lists, but the label and picture-box controls
 * arrive later through write-only properties and must be set before FormLoading, since
 * AutomaticMode reads the status label's text. After that, callers report service events
 * (connecting, verifying, associated, connected or disconnected, totals, version updates) and user
 * commands (Wi-Fi on/off, auto/manual). Each one rewrites the shared controls from
 * BelraBex.ServiceQuery's view of Wi-Fi power and connection mode.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Comm;
using Vendors;
using System.Drawing;

using TelterexControls;
using TelterexControls.CustomControls;
using TelterexControls.Notification;
using BelraBex;
using Util;
using SolleRio.Resources;
using System.Diagnostics;

namespace SolleRio
{
    public class WiFiTab
    {
        #region Ctor

        public WiFiTab()
        {
            this.InitImages();
        }

        #endregion Ctor

        #region Fields

        private readonly Image m_NullImage = new Bitmap(1, 1);

        /// <summary>
        /// Created on the first version-update notice and reused afterwards, so the click handler
        /// is attached only once.
        /// </summary>
        private TelterexNotification m_VerUpdtNotifier;

        /// <summary>
        /// Read only when the notification's OK key is clicked, so the most recent path passed to
        /// NotifyVersionUpdate is the one launched.
        /// </summary>
        private string m_verUpdateFullFilePath;
        private Label m_LabelStatus;
        private Label m_labelSSID;
        private Label m_labelServerEvents;
        private PictureBox m_signalPicBox;
        /// <summary>
        /// False until the Wi-Fi-on or Wi-Fi-off control state has first been applied. Once set, no
        /// code in this class clears it again, so the lazy setup in UpdateTotals and UpdateStatus
        /// runs at most once.
        /// </summary>
        private bool m_WiFiModeSet;

        /// <summary>
        /// Filled by callers through the SpecialCategoryLabels getter. Index i shows
        /// Vendor.Current.SpotsSummaryCategoriesCounter[i].
        /// </summary>
        List<Label> m_SpecialCategoryLabels = new List<Label>();
        /// <summary>
        /// One summary control per category counter, written by index in UpdateTotals.
        /// </summary>
        List<SpotSummary> m_CategorySummary = new List<SpotSummary>();

        private Bitmap m_SignalOff;
        private Bitmap m_SignalOn;
        private Bitmap m_AutoConnOn;
        private Bitmap m_AutoConnOff;
        private Bitmap m_signalLowImg;
        private Bitmap m_signalMediumImg;
        private Bitmap m_signalHighImg;

        #endregion Fields

        #region Init

        /// <summary>
        /// AutomaticMode runs first so the status label and mode button hold automatic-mode values
        /// before the on/off state is applied. SetWifiOnState then re-applies whichever mode the
        /// service actually reports.
        /// </summary>
        public void FormLoading()
        {
            this.AutomaticMode();
            if (BelraBex.ServiceQuery.WiFiIsOn)
            {
                this.m_WiFiModeSet = true;
                this.SetWifiOnState();
            }
            else
            {
                this.SetWifiOffState();
            }
        }

        /// <summary>
        /// Adds the images in array order, so each image's index in the list matches its position
        /// in _ImageNames. With the arrays in InitImages, the captive image lands at index 0 and
        /// the favourite image at index 5.
        /// </summary>
        private void FillListViewImagesFromResources(string[] _ImageNames, string _ImageFormatStr, ImageList.ImageCollection _ItemsCollection)
        {
            Bitmap img;

            string formatedImageName;

            foreach (string ImageName in _ImageNames)
            {
                formatedImageName = string.Format(_ImageFormatStr, ImageName);
                TelteRexFormLogic.LoadImage(out img, formatedImageName);
                _ItemsCollection.Add(img);
            }
        }

        public void SetServerResponse(string _res)
        {
            this.m_labelServerEvents.Text = _res;
        }
        #endregion Init

        /// <summary>
        /// Runs from the constructor, before any control fields are assigned, so it touches only
        /// bitmaps and the shared image lists.
        /// </summary>
        private void InitImages()
        {
            TelteRexFormLogic.LoadImage(out this.m_AutoConnOff, "SolleRio.Images.auto_conn_off.jpg");
            TelteRexFormLogic.LoadImage(out this.m_SignalOn, "SolleRio.Images.signal_on.jpg");
            TelteRexFormLogic.LoadImage(out m_AutoConnOn, "SolleRio.Images.auto_conn_on.jpg");
            TelteRexFormLogic.LoadImage(out m_SignalOff, "SolleRio.Images.signal_off.jpg");
            TelteRexFormLogic.LoadImage(out m_signalLowImg, "SolleRio.Images.signallow.png");
            TelteRexFormLogic.LoadImage(out m_signalMediumImg, "SolleRio.Images.signalmedium.png");
            TelteRexFormLogic.LoadImage(out m_signalHighImg, "SolleRio.Images.signalstrong.png");

            string[] nameResourses;
            ImageList.ImageCollection coll;

            // Large screens get the 44x42 list and the 32-suffixed resources; other screens get
            // the 16x16 list and the 16-suffixed resources. Both arrays keep the same order, so
            // image indexes mean the same thing in either list.
            if (Util.Globals.IsLargeScreen)
            {
                TelteRexFormLogic.APLargeImgList.ImageSize = new Size(44, 42);
                nameResourses = new string[] { 
            "Captive32",
            "Ver32",
            "Locked32",
            "FavVer32",            
            "Open32",     
            "Fav32"};

                coll = TelteRexFormLogic.APLargeImgList.Images;
            }
            else
            {
                TelteRexFormLogic.APImgList.ImageSize = new Size(16, 16);
                nameResourses = new string[] { "Captive16", 
            "Ver16",
            "Locked16",
            "FavVer16",            
            "Open16",     
            "Fav16"};

                coll = TelteRexFormLogic.APImgList.Images;
            }
            // Each name is placed into the resource pattern; for example "Open16" becomes
            // "SolleRio.Images.Open16.png".
            FillListViewImagesFromResources(nameResourses, "SolleRio.Images.{0}.png", coll);
        }

        /// <summary>
        /// When Wi-Fi is off, the connection details are ignored and the whole tab is reset to its
        /// off state.
        /// </summary>
        public void UpdateAPStatus(GUIAPInfo _ConnectedAp, bool isConnected)
        {
            if (BelraBex.ServiceQuery.WiFiIsOn)
            {
                if (isConnected)
                {
                    this.UpdateConnectedState(_ConnectedAp);
                }
                else
                {
                    this.UpdateDisConnectedState(_ConnectedAp);
                }
            }
            else
            {
                this.SetWifiOffState();
            }
        }


        /// <summary>
        /// Runs entirely inside a try block. Any exception is logged through Log.GUILog rather than
        /// passed to the caller, and whatever labels were written before the failure keep their new
        /// text.
        /// </summary>
        public void UpdateTotals(bool wifiOn)
        {
            try
            {
                if (wifiOn)
                {
                    // Loops over the labels and checks each index against the counter array, so
                    // extra labels are logged as errors instead of being written.
                    for (int i = 0; i < m_SpecialCategoryLabels.Count; i++)
                    {
                        if (i < (Vendor.Current.SpotsSummaryCategoriesCounter.Length))
                        {
                            m_SpecialCategoryLabels[i].Text = Vendor.Current.SpotsSummaryCategoriesCounter[i].ToString();
                        }
                        else
                        {
                            Log.GUILog(true, "!* Err in UpdateTotals - index out of range, CategoriesCounters={0}, m_CategoryLabels={1}",
                               Vendor.Current.SpotsSummaryCategoriesCounter.Length, m_SpecialCategoryLabels.Count);
                        }
                    }

                    // Load common categories
                    ServiceQuery.LoadCommonCategoryCount();

                    // This loop is bounded by the counter array rather than by m_CategorySummary.
                    // It reads the counters again after LoadCommonCategoryCount has run.
                    for (int i = 0; i < Vendor.Current.SpotsSummaryCategoriesCounter.Length; i++)
                    {
                        m_CategorySummary[i].Text = Vendor.Current.SpotsSummaryCategoriesCounter[i].ToString();
                    }

                    // The first totals update with Wi-Fi on also applies the on-state controls, if
                    // nothing has done so yet.
                    if (!m_WiFiModeSet)
                    {
                        m_WiFiModeSet = true;
                        this.SetWifiOnState();
                    }

                    // In manual mode, the "no spots" text is replaced by the manual-mode text. Any
                    // other status text is left unchanged.
                    if (!ServiceQuery.IsAutoMode &&
                        (m_LabelStatus.Text == SolleRio.Resources.Strings.NoSpots)
                        )
                    {
                        m_LabelStatus.Text = SolleRio.Resources.Strings.ManualMode;
                    }
                }
                else
                {
                    // With Wi-Fi off, every counter shown on the tab is reset to zero.
                    foreach (var certLbl in m_SpecialCategoryLabels)
                    {
                        certLbl.Text = "0";
                    }

                    for (int i = 0; i < Vendor.Current.SpotsSummaryCategoriesCounter.Length; i++)
                    {
                        m_CategorySummary[i].Text = "0";
                    }
                }
            }
            catch (Exception e)
            {
                Log.GUILog(true, "!*{0},{1}", e.Message, e.ToString());
            }
        }

        /// <summary>
        /// Shared by AssociatedState, TryingToConnectState and VerifyingState. Only the status text
        /// passed in differs between them.
        /// </summary>
        private void UpdateStatus(string _SSID, string status)
        {
            if (!m_WiFiModeSet)
            {
                m_WiFiModeSet = true;
                if (BelraBex.ServiceQuery.WiFiIsOn)
                {
                    this.SetWifiOnState();
                }
                else
                {
                    this.SetWifiOffState();
                }
            }

            // The signal quality comes from the spots tab's entry for this SSID. If no entry is
            // found, quality stays UNKNOWN.
            GUIAPInfo _ConnectedAp = TelteRexFormLogic.SpotsTab.GetGUIAPInfo(_SSID);

            StrengthType quality = StrengthType.UNKNOWN;
            if (_ConnectedAp != null)
            {
                quality = _ConnectedAp.Quality;
                _ConnectedAp = null;
            }

            m_LabelStatus.Text = status;
            m_labelSSID.Text = _SSID;
            // NONE leaves the current picture as it is. UNKNOWN, the value used when the SSID
            // isn't found, reaches UpdateSignal's default case and clears the picture.
            if (quality != StrengthType.NONE)
                UpdateSignal(quality);
        }

        public void AssociatedState(string _SSID)
        {
            this.UpdateStatus(_SSID, SolleRio.Resources.Strings.Associated);
        }

        /// <summary>
        /// Maps the five strength levels onto three pictures: POOR or WEAK gives low, MEDIUM gives
        /// medium, STRONG or EXCELLENT gives high. Any other value removes the image.
        /// </summary>
        private void UpdateSignal(StrengthType _Signal)
        {
            switch (_Signal)
            {
                case StrengthType.MEDIUM:
                    m_signalPicBox.Image = m_signalMediumImg;
                    break;

                case StrengthType.STRONG:
                case StrengthType.EXCELLENT:
                    m_signalPicBox.Image = m_signalHighImg;
                    break;

                case StrengthType.POOR:
                case StrengthType.WEAK:
                    m_signalPicBox.Image = m_signalLowImg;
                    break;
                default:
                    m_signalPicBox.Image = null;
                    break;
            }
        }

        public void TryingToConnectState( 
            string _SSID)
        {
            this.UpdateStatus(_SSID, SolleRio.Resources.Strings.TryingToConnect);
        }

        public void VerifyingState(string _SSID)
        {
            this.UpdateStatus(_SSID, SolleRio.Resources.Strings.Verifying);
        }

        /// <summary>
        /// A null AP means connected but no details yet, so the tab shows the loading text and no
        /// SSID or signal.
        /// </summary>
        private void UpdateConnectedState(GUIAPInfo _ConnectedAp)
        {
            if (_ConnectedAp != null)
            {
                m_LabelStatus.Text = "Connected to:";
                m_labelSSID.Text = _ConnectedAp.Name;
                this.UpdateSignal(_ConnectedAp.Quality);
            }
            else
            {
                m_LabelStatus.Text = SolleRio.Resources.Strings.LoadingData;
                m_labelSSID.Text = string.Empty;
                this.hideSignalPic();
            }
        }

        private void hideSignalPic()
        {
            m_signalPicBox.Image = null;
            m_signalPicBox.Visible = true;
        }

        /// <summary>
        /// Each call stores the new path and resets the text. On calls after the first, the
        /// existing notification is hidden first.
        /// </summary>
        internal void NotifyVersionUpdate(string updateFilePath)
        {
            m_verUpdateFullFilePath = updateFilePath;

            if (m_VerUpdtNotifier == null)
            {
                m_VerUpdtNotifier = new TelterexNotification();
                m_VerUpdtNotifier.Caption = "New TelteRex version ready";
                m_VerUpdtNotifier.LeftSoftKey = new NotificationSoftKey(SoftKeyType.Options, "OK");
                m_VerUpdtNotifier.RightSoftKey = new NotificationSoftKey(SoftKeyType.Back, "Dismiss");
                // The value 60000 is passed through to TelterexNotification unchanged.
                m_VerUpdtNotifier.InitialDuration = 60000;
                m_VerUpdtNotifier.LeftSoftKeyClick += new EventHandler(m_VerUpdtNotifier_LeftSoftKeyClick);
            }
            else
            {
                m_VerUpdtNotifier.Visible = false;
            }

            m_VerUpdtNotifier.Text = "Install now?";
        }

        /// <summary>
        /// Launches the stored update file as a new process with no arguments. A launch failure is
        /// logged and goes no further.
        /// </summary>
        void m_VerUpdtNotifier_LeftSoftKeyClick(object sender, EventArgs e)
        {
            try
            {
                Process p = new Process();
                p.StartInfo = new ProcessStartInfo(this.m_verUpdateFullFilePath, "");
                p.Start();
            }
            catch (Exception ex)
            {
                Util.Log.GUILog("!*{0}", ex.Message);
            }
        }
        
        /// <summary>
        /// Switches the service to the opposite mode first, then updates the controls to match the
        /// new mode.
        /// </summary>
        public void OnAutoManual()
        {
            if (ServiceQuery.IsAutoMode)
            {
                ServiceNotifier.SetManualMode();
                this.ManualMode();
            }
            else
            {
                ServiceNotifier.SetAutoMode();
                this.AutomaticMode();
            }
        }

        /// <summary>
        /// The status label is overwritten only when it is empty or shows the manual-mode text. A
        /// connection status such as an SSID state is left in place.
        /// </summary>
        public void AutomaticMode()
        {
            TelteRexFormLogic.AutoManualBtn.BckGrndImage = m_AutoConnOn;
            TelteRexFormLogic.MenuItmAutoManual.Text = Strings.AutoManualM;

            if (m_LabelStatus.Text.Length == 0 || m_LabelStatus.Text == Strings.ManualMode)
            {
                m_LabelStatus.Text = Strings.AutoMode;
            }
        }

        /// <summary>
        /// Mirror of AutomaticMode. Only an empty label or the auto-mode text is replaced.
        /// </summary>
        public void ManualMode()
        {

            TelteRexFormLogic.AutoManualBtn.BckGrndImage = m_AutoConnOff;
            TelteRexFormLogic.MenuItmAutoManual.Text = Strings.AutoManualA;

            if (m_LabelStatus.Text.Length == 0 || m_LabelStatus.Text == Strings.AutoMode)
            {
                m_LabelStatus.Text = Strings.ManualMode;
            }
        }

        public void OnWiFiOnOff()
        {
            if (ServiceQuery.WiFiIsOn)
            {
                TurnWiFiOff();
            }
            else
            {
                TurnWiFiOn();
            }
        }

        /// <summary>
        /// SetWifiOnState ends with Clear(true), which sets the loading text. The next line
        /// replaces it with the turning-on message, and only then is the service asked to switch
        /// Wi-Fi on.
        /// </summary>
        public void TurnWiFiOn()
        {
            this.SetWifiOnState();

            m_LabelStatus.Text = SolleRio.Resources.Strings.TurningWiFiOn;
            m_labelSSID.Text = string.Empty;

            ServiceNotifier.TurnWiFiOn();
        }

        /// <summary>
        /// The service is told first, and then the controls change to the off state.
        /// </summary>
        public void TurnWiFiOff()
        {
            ServiceNotifier.TurnWiFiOff();
            this.SetWifiOffState();
        }

        /// <summary>
        /// Turns off the connect, auto/manual and refresh actions and relabels the on/off controls.
        /// It then tells the spots tab to update with -1 and clears this tab, which also zeroes the
        /// counters.
        /// </summary>
        public void SetWifiOffState()
        {
            TelteRexFormLogic.WiFiOnOffBtn.BckGrndImage = m_SignalOff;
            TelteRexFormLogic.ButtonRefresh.Text = SolleRio.Resources.Strings.TurnOnWifi;
            TelteRexFormLogic.AutoManualBtn.Enabled = false;
            TelteRexFormLogic.MenuItmWiFiOnOff.Text = SolleRio.Resources.Strings.TurnOnWifi;
            TelteRexFormLogic.MenuItmConnectAP.Enabled = false;
            TelteRexFormLogic.MenuItmAutoManual.Enabled = false;
            TelteRexFormLogic.MenuItmRefresh.Enabled = false;

            TelteRexFormLogic.SpotsTab.UpdateGUI(-1);
            this.Clear(false);
        }

        /// <summary>
        /// Enables the mode and refresh controls and relabels the on/off menu item, then clears the
        /// tab into its loading state.
        /// </summary>
        public void SetWifiOnState()
        {
            // The service's mode is applied to the button image and the menu text.
            if (ServiceQuery.IsAutoMode)
            {
                this.AutomaticMode();
            }
            else
            {
                this.ManualMode();
            }

            TelteRexFormLogic.WiFiOnOffBtn.BckGrndImage = m_SignalOn;
            TelteRexFormLogic.AutoManualBtn.Enabled = true;
            TelteRexFormLogic.MenuItmAutoManual.Enabled = true;
            TelteRexFormLogic.MenuItmRefresh.Enabled = true;
            TelteRexFormLogic.ButtonRefresh.Text = SolleRio.Resources.Strings.RefreshList;
            TelteRexFormLogic.MenuItmWiFiOnOff.Text = SolleRio.Resources.Strings.TurnOffWifi;
            this.Clear(true);
        }

        /// <summary>
        /// With no AP details, the status depends on mode: Disconnected in auto, the manual-mode
        /// text in manual. With AP details in auto mode, nothing changes and the labels keep their
        /// previous values.
        /// </summary>
        private void UpdateDisConnectedState(GUIAPInfo _ConnectedAp)
        {
            if (_ConnectedAp == null)
            {
                this.hideSignalPic();
                if (ServiceQuery.IsAutoMode)
                {
                    m_LabelStatus.Text = SolleRio.Resources.Strings.Disconnected;
                }
                else
                {
                    m_LabelStatus.Text = SolleRio.Resources.Strings.ManualMode;
                }
                m_labelSSID.Text = string.Empty;
            }
            else
            {
                if (!ServiceQuery.IsAutoMode)
                {
                    this.hideSignalPic();
                    m_LabelStatus.Text = SolleRio.Resources.Strings.Disconnected;
                    m_labelSSID.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Both branches show the signal picture box with no image. Only the off branch also zeroes
        /// the counters through UpdateTotals(false).
        /// </summary>
        public void Clear(bool iWiFiONMode)
        {
            m_labelSSID.Text = string.Empty;

            if (iWiFiONMode)
            {
                m_LabelStatus.Text = SolleRio.Resources.Strings.LoadingData;
                m_signalPicBox.Image = null;
                m_signalPicBox.Visible = true;
            }
            else
            {
                m_LabelStatus.Text = SolleRio.Resources.Strings.WiFiIsOff;
                this.UpdateTotals(false);
                this.hideSignalPic();
            }
        }

        #region Properties
        /// <summary>
        /// Write-only. It must be assigned before FormLoading or any mode or status method, since
        /// those read or write this label.
        /// </summary>
        public Label LabelStatus
        {
            set { m_LabelStatus = value; }
        }

        public PictureBox signalPicBox
        {
            set { m_signalPicBox = value; }
        }

        public Label labelSSID
        {
            set { m_labelSSID = value; }
        }
         

        /// <summary>
        /// Read-only. Callers add labels to the list this class already owns.
        /// </summary>
        public List<Label> SpecialCategoryLabels
        {
            get { return m_SpecialCategoryLabels; }
        }

        /// <summary>
        /// Setter replaces the whole list, and later updates write to the new list by index.
        /// </summary>
        internal List<SpotSummary> CategorySummary
        {
            get { return m_CategorySummary; }
            set { m_CategorySummary = value; }
        }

        public Label labelServerEvents
        {
            set { m_labelServerEvents = value; }
        }
        #endregion Properties
    }
}

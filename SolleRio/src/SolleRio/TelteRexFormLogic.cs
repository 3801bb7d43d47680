/*
 * Connects a Windows Forms UI to a Wi-Fi service library. The constructor stores the form's
 * controls, loads the tab icons and starts a read thread. setHomeTabControls and setOptTabControls
 * supply the rest of the controls, and InitializeForm then wires key handlers and starts the
 * service connection, so those two calls must come first. Service callbacks arriving through
 * IWiFiEvents are marshalled onto the form's thread with Invoke, where the *Func handlers update
 * the WiFi and Spots tabs, most of them under one shared static lock. Scan updates take a
 * different path: a queue plus an AutoResetEvent hand them to the read thread, which keeps only
 * the newest list and then invokes ScanUpdatedFunc on the form.
 */
using System;
using System.Reflection;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using BelraBex;
using Util;
using TelterexControls;
using TelterexControls.SPControls;
using TelterexControls.CustomControls;
using TelterexControls.Interfaces;

using SolleRio.Resources;

namespace SolleRio
{
	/// <summary>
	/// The instance is passed to BelraBexMan.Start as the event sink, so the IWiFiEvents methods
	/// below are called from the service side. Those calls do not come on the form's thread.
	/// </summary>
	public class TelteRexFormLogic : IWiFiEvents
	{
        #region Public Interface Variables
        /// <summary>
        /// The values equal the tab control's page indices. GoTabRight, GoTabLeft and UpdateButtons
        /// cast SelectedIndex to this enum and back, so the page order must match.
        /// </summary>
        public enum TelteRexTabs
        {
            WiFiTab = 0,
            SpotsTab = 1,
            OptionsTab = 2
        }
        #endregion

        #region DLLImports
        /// <summary>
        /// SetPowerNotify is called only after the service has started successfully, and
        /// StopPowerNotify is called from CloseTelteRex.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("win.dll", EntryPoint = "SetPowerNotify")]
        public extern static void SetPowerNotify();
        [System.Runtime.InteropServices.DllImport("win.dll", EntryPoint = "StopPowerNotify")]
        public extern static void StopPowerNotify();
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        internal extern static int PostMessage(IntPtr HWND, uint Msg, IntPtr wParam, IntPtr lParam);
        #endregion

        #region Member Variables
        /// <summary>
        /// SetControlToCommonBackColor applies this colour recursively to a control tree.
        /// </summary>
        private static Color m_CommonBkColor = Color.White;
        private SPBtn m_WiFiOnOffBtn;
        private SPBtn m_AutoManualBtn;
        /// <summary>
        /// Static, so one lock is shared by every handler that runs on the form's thread. Monitor
        /// locks are re-entrant, so a handler that calls another locked handler on the same thread
        /// does not block.
        /// </summary>
        private static object m_InvokeLockObj = new object();
        private ImageList m_APImgList;
        private CategoryList m_APListView;
        private ImageList m_APLargeImgList;
        private ITabCtl m_TabCtl;
        private WiFiTab m_WiFiTab;
        private SpotsTab m_SpotsTab;
        private MenuItem m_MenuItemActions;
        private Control m_ButtonRefresh;
        private MenuItem m_MenuItemNameSort;
        private MenuItem m_MenuItemStatusSort;
        private MenuItem m_MenuItemQualitySort;
        private MainMenu m_TelteRexMenu;
        private MenuItem m_RightSoftKey;
        private MenuItem m_MenuItmWiFiOnOff;
        private MenuItem m_MenuItmAutoManual;
        private MenuItem m_MenuItmRefresh;
        private MenuItem m_MenuItmConnectAP;
        private MenuItem m_MenuItmEnterKeyAP;
        private MenuItem m_MenuItmRemovePref;
        /// <summary>
        /// Kept static so the static InputPnl property works without going through m_UnqInst.
        /// </summary>
        private static IInputPnl m_InputPnl;
        private ICheckAble m_TurnOnStartUp;
        private ICheckAble m_PromptOnStartup;
        private ICheckAble m_DoNothingOnStartup;
        private List<CheckBox> m_GeneralOptionsChkBxs;
        private MenuItem m_ShowStrongAP;
        private MenuItem m_ShowFreeAP;
        private Form m_RunTimeForm;
        
        /* Icons */
        private Bitmap m_HomeTabIcon;
        private Bitmap m_SpotsTabIcon;
        private Bitmap m_OptionsTabIcon;
        // One event for the thread's life: a scan told while it reads keeps it set for the next pass.
        private AutoResetEvent m_ScanUpdateEvent = new AutoResetEvent(false);
        /// <summary>
        /// Kept static like m_InputPnl, so DlgFactory can be read before any instance exists.
        /// </summary>
        private static IDialogFactory m_DlgFactory;

        /// <summary>
        /// The constructor sets this to the most recently constructed instance. Every
        /// instance-backed static property below reads through it, so those properties throw a
        /// NullReferenceException before construction.
        /// </summary>
        private static TelteRexFormLogic m_UnqInst;
        /// <summary>
        /// Runs ReadThreadCycle for as long as m_RunTimeForm is not null.
        /// </summary>
        private Thread m_ScaReadTrd;
        //Used to prevent possible multiple messages to be shown upon failing to connect
        private bool m_NotifMsgShown;
        /// <summary>
        /// OpenResourceStream caches the assembly here and may replace it after a failed lookup.
        /// </summary>
        private static Assembly m_CurrAsmbly;

        /*
         * A flag to prevent form resizing due to the appearing of SIP.
         */
        private bool m_NormalSize;

        /// <summary>
        /// ScanUpdated fills this queue on the caller's thread and ReadThreadCycle drains it.
        /// Enqueue and dequeue lock the queue object itself.
        /// </summary>
        private Queue<int> m_ScanUpdatesQ = new Queue<int>();
        /// <summary>
        /// Cleared on the first ScanUpdatedFunc, which is the one place UpdateConnectState is
        /// called.
        /// </summary>
        private bool m_FirstScan = true;
        #endregion

        /// <summary>
        /// Requires setHomeTabControls and setOptTabControls to have run already. SetEventHandlers
        /// uses the option controls and buttons they store, and StartTelteRexMobile uses m_WiFiTab.
        /// </summary>
        public void InitializeForm ()
		{
            m_NormalSize = true;
            if (EulaForm.ShouldShow())
            {
                // Closing the process, TelteRexMobileService won't start so TelteRex App stays latent
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }

            // m_SpotsTab is created before StartTelteRexMobile, which calls m_SpotsTab.FormLoading
            // and LoadOptions on it.
            m_SpotsTab = new SpotsTab();
            SetEventHandlers ();
            StartTelteRexMobile ();
		}

        /// <summary>
        /// Runs on the form's thread from ScanUpdatedFunc. It maps the service's latest message to
        /// the matching IWiFiEvents method. That method calls Invoke, and since Invoke is already
        /// on the form's thread it runs the *Func handler directly, re-entering m_InvokeLockObj on
        /// the same thread.
        /// </summary>
        private void UpdateConnectState()
        {
            int LatestServiceMsg = ServiceQuery.LatestServiceMsg;

            // Connect state is updated following a scan update in order to know our state, as the first reception
            // of an update may happen when the TelteRex window is not yet visible
            if (LatestServiceMsg != 0)
            {
                // Read once up front and used only by the three branches that take an SSID.
                string ConnectedSSIDName = ServiceQuery.ConnectedSSID;

                // An automatic connect failure or Wi-Fi off needs no state change here.
                // SetWiFiGUIState and the totals already reflect it.
                if (LatestServiceMsg == (int)EServiceMessages.TELTEREX_SERVICE_AUTO_CONNECT_FAILED_MSG ||
                    LatestServiceMsg == (int)EServiceMessages.TELTEREX_SERVICE_WIFI_OFF_MSG)
                {
                    // We're through
                    return;
                }
                else if (LatestServiceMsg == (int)EServiceMessages.TELTEREX_SERVICE_WIFI_DISCONNECT_MSG ||
                    LatestServiceMsg == (int)EServiceMessages.TELTEREX_SERVICE_MAN_CONNECT_FAILED_MSG)
                {
                    WiFiDisconnect();
                    return;
                }
                else if (LatestServiceMsg == (int)EServiceMessages.TELTEREX_SERVICE_WIFI_CONNECT_MSG )
                {
                    WiFiConnect();
                    return;
                }
                else if (LatestServiceMsg == (int)EServiceMessages.TELTEREX_SERVICE_TRYING_TO_CONNECT_MSG)
                {
                    TryingToConnect(ConnectedSSIDName);
                    return;
                }
                else if (LatestServiceMsg == (int)EServiceMessages.TELTEREX_SERVICE_WIFI_ASSOCIATE_MSG)
                {
                    WiFiAssociated(ConnectedSSIDName);
                    return;
                }
                else if (LatestServiceMsg == (int)EServiceMessages.TELTEREX_SERVICE_VERIFYING_AP_MSG)
                {
                    // Last branch, so it needs no return. Any message not listed here leaves the
                    // state as it is.
                    VerifyingAP(ConnectedSSIDName);
                }
            }
        }

        #region GUI Event Handling

        /// <summary>
        /// Every navigable control shares Ctrl_KeyDown, so tab switching and up/down focus moves
        /// behave the same on the list, the option controls and both buttons.
        /// </summary>
        private void SetEventHandlers()
        {
            m_APListView.SelectedIndexChanged += new System.EventHandler(this.m_APListView_SelectedIndexChanged);
            m_MenuItmConnectAP.Click += new System.EventHandler(this.m_MenuItmConnectAP_Click);
            m_MenuItmEnterKeyAP.Click += new System.EventHandler(this.m_MenuItmEnterKeyAP_Click);

            m_APListView.KeyDown += new KeyEventHandler(Ctrl_KeyDown);
            m_TurnOnStartUp.KeyDown += new KeyEventHandler(Ctrl_KeyDown);
            m_PromptOnStartup.KeyDown += new KeyEventHandler(Ctrl_KeyDown);
            // Each general option checkbox gets the handler; an empty list simply adds none.
            foreach (CheckBox chkView in m_GeneralOptionsChkBxs)
                chkView.KeyDown += new KeyEventHandler(Ctrl_KeyDown);
            m_DoNothingOnStartup.KeyDown += new KeyEventHandler(Ctrl_KeyDown);
            m_AutoManualBtn.KeyDown += new KeyEventHandler(Ctrl_KeyDown);
            m_WiFiOnOffBtn.KeyDown += new KeyEventHandler(Ctrl_KeyDown);
        }

        /// <summary>
        /// Tab switching runs before the sender check, so it works for any sender. KeyData includes
        /// modifiers, so Shift+Right does not switch tabs. The F17 test uses KeyCode, so it matches
        /// with or without modifiers.
        /// </summary>
        private void Ctrl_KeyDown(object sender, KeyEventArgs e)
        {
            // When Action Key, then switch tabs to shortcuts keys
            if (e.KeyData == Keys.Right || e.KeyCode == Keys.F17)
                GoTabRight();
            if (e.KeyData == Keys.Left)
                GoTabLeft();

            Control ctrl = sender as Control;
            if( ctrl == null )
                return;
            
            if (e.KeyCode == Keys.Up)
            {
                // Moves backwards through the top-level tab order, counting only tab stops and
                // nested controls, and wraps past the first control.
                ctrl.TopLevelControl.SelectNextControl(ctrl, false, true, true, true);
            }
            if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Back ||e.KeyCode == Keys.Space)
            {
                // Down, Back and Space all move forwards, with the same wrapping.
                ctrl.TopLevelControl.SelectNextControl(ctrl, true, true, true, true);
            }
        }

        private void m_MenuItmEnterKeyAP_Click(object sender, EventArgs e)
        {
            OnEnterKey();
        }

        /// <summary>
        /// Any change of list selection re-runs UpdateButtons for the current tab.
        /// </summary>
        private void m_APListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        private void m_MenuItmConnectAP_Click(object sender, EventArgs e)
        {
            OnConnect();
        }

        /// <summary>
        /// These three handlers only forward to the tab objects, which hold the actual behaviour.
        /// </summary>
        public void OnRefresh()
        {
            m_SpotsTab.OnRefresh();
        }

        public void OnWiFiOnOff()
        {
            m_WiFiTab.OnWiFiOnOff();
        }

        public void OnAutoManual()
        {
            m_WiFiTab.OnAutoManual();
        }

        /// <summary>
        /// BelraBexMan.Start receives this instance as the event sink. On success, LoadOptions sets
        /// the checkboxes, filters and sort settings before either tab's FormLoading runs, and
        /// UpdateButtons then focuses a control for the current tab. On failure, a warning is shown
        /// and OnQuit closes the form.
        /// </summary>
        private void StartTelteRexMobile()
        {
            bool LoadedSuccess = BelraBex.BelraBexMan.Start(this,
                                                                /*TelteRexMobileDest*/false,
                                                                /*ConnectService*/true);

            if (LoadedSuccess)
            {
                // We will disable it and read updated state after load
                InputPnl.Enabled = false;

                // Must follow setOptTabControls and come before the tabs' FormLoading, because it
                // writes m_SpotsTab.SortType and SortDown and the filter menu checks.
                LoadOptions ();
                SetWiFiGUIState();
                SetPowerNotify();

                m_SpotsTab.FormLoading();
                m_WiFiTab.FormLoading();

                UpdateButtons ();
            }
            else
            {
                MsgBox.Warn(Strings.TelteRexSrvNotFound);
            }

            /* Terminate if service was not found */
            if (!LoadedSuccess)
            {
                OnQuit(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reads the service's current Wi-Fi state once at start-up. Later changes arrive through
        /// WiFiOn and WiFiOff.
        /// </summary>
        private void SetWiFiGUIState()
        {
            if (ServiceQuery.WiFiIsOn)
            {
                m_WiFiTab.SetWifiOnState();
            }
            else
            {
                // WiFi Card is off
                m_WiFiTab.SetWifiOffState();
                // Reset and hide all the signs of found APs
                m_WiFiTab.UpdateTotals(false);
            }
        }

        /// <summary>
        /// Called from OnClosing. Power notifications and the service library are stopped before
        /// the form reference is cleared.
        /// </summary>
        private void CloseTelteRex()
        {
            StopPowerNotify();
            BelraBexMan.Stop();
            // The read thread's loop ends once the form is gone; the event wakes it to see that.
            m_RunTimeForm = null;
            m_ScanUpdateEvent.Set();
        }

        /// <summary>
        /// Stores the form's controls and menu items and starts the scan reading thread.
        /// </summary>
        public TelteRexFormLogic ( ImageList _APImgList, 
                               CategoryList _APListView, 
                               ImageList _APLargeImgList,
                               ITabCtl _TabCtl, 
                               MenuItem _MenuItemActions, 
                               Control _ButtonRefresh, 
                               MenuItem _MenuItemNameSort, 
                               MenuItem _MenuItemStatusSort,
                               MenuItem _MenuItemQualitySort, 
                               MainMenu _TelteRexMenu, 
                               MenuItem _RightSoftKey,
                               MenuItem _MenuItmWiFiOnOff, 
                               MenuItem _MenuItmAutoManual, 
                               MenuItem _MenuItmRefresh, 
                               MenuItem _MenuItmConnectAP,
                               MenuItem _MenuItmEnterKeyAP, 
                               MenuItem _ShowStrongAP, 
                               MenuItem _ShowFreeAP,
                               MenuItem menuItmRemovePref,
                               IInputPnl _InputPnl,
                               IDialogFactory _DlgFactory,
                               Form _RunTimeForm )
        {
            m_APImgList = _APImgList;
            m_APListView = _APListView;
            m_APLargeImgList = _APLargeImgList;
            m_TabCtl = _TabCtl;
            m_MenuItemActions = _MenuItemActions;
            m_ButtonRefresh = _ButtonRefresh;
            m_MenuItemNameSort = _MenuItemNameSort;
            m_MenuItemStatusSort = _MenuItemStatusSort;
            m_MenuItemQualitySort = _MenuItemQualitySort;
            m_TelteRexMenu = _TelteRexMenu;
            m_RightSoftKey = _RightSoftKey;
            m_MenuItmWiFiOnOff = _MenuItmWiFiOnOff;
            m_MenuItmAutoManual = _MenuItmAutoManual;
            m_MenuItmRefresh = _MenuItmRefresh;
            m_MenuItmConnectAP = _MenuItmConnectAP;
            m_MenuItmEnterKeyAP = _MenuItmEnterKeyAP;
            m_MenuItmRemovePref = menuItmRemovePref;
            m_ShowStrongAP = _ShowStrongAP;
            m_ShowFreeAP = _ShowFreeAP;
            m_InputPnl = _InputPnl;
            m_RunTimeForm = _RunTimeForm;
            m_DlgFactory = _DlgFactory;

            // Assigned before the read thread starts and before any static property is used,
            // because every instance-backed property reads m_UnqInst.
            m_UnqInst = this;

            // Spots tab is always selected initially in this version
            m_TabCtl.SelectedIndex = (int)TelteRexTabs.SpotsTab;

            // Strings comes from the SolleRio.Resources namespace, so the soft key text follows
            // those resources.
            m_RightSoftKey.Text = Strings.Options;

            // Load icons
            LoadImage(out m_HomeTabIcon, "SolleRio.Images.home.png");
            LoadImage(out m_SpotsTabIcon, "SolleRio.Images.spots.png");
            LoadImage(out m_OptionsTabIcon, "SolleRio.Images.options.png");

            // ReadThreadCycle blocks on m_ScanUpdateEvent until ScanUpdated or CloseTelteRex sets
            // it, so starting it this early only parks the thread.
            m_ScaReadTrd = ThreadObj.CreateAndStart(new ThreadStart(ReadThreadCycle), "ReadThread");

            Log.GUILog("TelteRexFormLogic started");
        }

        /// <summary>
        /// Sets the controls of the home tab.
        /// </summary>
        public void setHomeTabControls( PictureBox logoPicBox,
                                        Label labelStatus, 
                                        SPBtn _WiFiOnOffBtn, 
                                        SPBtn _AutoManualBtn, 
                                        PictureBox signalPicBox,
                                        Label labelSSID, 
                                        List<SpotSummary> categorySummary, 
                                        Label lblServerEvents )
        {
            Bitmap logoImage = null;
            // The logo resource name is built from the current vendor. A missing image leaves the
            // picture box empty, since LoadImage returns null.
            LoadImage(out logoImage, "SolleRio.Images." + Vendors.Vendor.Current.LogoImageName);
            logoPicBox.Image = logoImage;

            // Only indices below both the vendor's name count and categorySummary.Count are
            // filled. For example, 4 names and 3 summaries fill summaries 0 to 2; 2 names and 3
            // summaries leave summary 2 untouched. The image-name array is indexed in parallel
            // with the names.
            for (int i = 0; i < Vendors.Vendor.Current.SpotsSummaryCategoriesNames.Length; i++)
            {
                if (categorySummary.Count > i )
                {
                    Bitmap img = null;
                    string strImgName = "SolleRio.Images." + Vendors.Vendor.Current.SpotsSummaryCategoriesImageNames[i];
                    LoadImage(out img, strImgName);
                    categorySummary[i].PicBox.Image = img; 

                    categorySummary[i].Description.Text = Vendors.Vendor.Current.SpotsSummaryCategoriesNames[i];
                }
            }
            // m_WiFiTab is created here, so this method must run before InitializeForm, which
            // reaches m_WiFiTab through StartTelteRexMobile.
            m_WiFiTab = new WiFiTab();
            m_WiFiOnOffBtn = _WiFiOnOffBtn;
            m_AutoManualBtn = _AutoManualBtn;
            m_WiFiTab.labelSSID = labelSSID;
            m_WiFiTab.LabelStatus = labelStatus;
            m_WiFiTab.signalPicBox = signalPicBox;
            m_WiFiTab.CategorySummary = categorySummary;
            m_WiFiTab.labelServerEvents = lblServerEvents;
            // The label is handed to m_WiFiTab but starts hidden.
            lblServerEvents.Visible = false;
        }

        /// <summary>
        /// Sets the controls of the options tab.
        /// </summary>
        public void setOptTabControls(ICheckAble turnOnStartUp,
                                      ICheckAble promptOnStartup,
                                      ICheckAble doNothingOnStartup,
                                      List<CheckBox> generalOptionsChkBxs)
        {
            // These controls are needed by SetEventHandlers, LoadOptions and SaveOptions, so this
            // must run before InitializeForm.
            m_TurnOnStartUp = turnOnStartUp;
            m_PromptOnStartup = promptOnStartup;
            m_DoNothingOnStartup = doNothingOnStartup;
            m_GeneralOptionsChkBxs = generalOptionsChkBxs;
        }

        /// <summary>
        /// Goes through Invoke, so the calling thread blocks until the delegate has run on the
        /// form's thread.
        /// </summary>
        private void InnerInvoke(Delegate method, params object[] args)
        {
            Invoke(method, args);
        }

        /// <summary>
        /// Wakes on m_ScanUpdateEvent and drains the queue. Every number except the one that is
        /// last at the moment it is taken gets its lists erased; that last number updates the spots
        /// list on this thread. For example, queue 3,4,5 erases 3 and 4, calls UpdateList(5), then
        /// invokes ScanUpdatedFunc(5).
        /// </summary>
        private void ReadThreadCycle()
        {
            Util.Log.GUILog("ReadThreadCycle started");

            // CloseTelteRex clears the form and sets the event, so the wait returns, the queue is
            // typically empty, and this test ends the loop.
            while (RunTimeForm != null)
            {
                NullParameterInvoker ScanUpdatedInvoker = null;

                // Allow delegation of ScaUpd handling to readthread only on precise need.
                // --------------------------
                m_ScanUpdateEvent.WaitOne();
                // --------------------------

                int scaNum = -2;
                // The count is read outside the lock. A number enqueued during a pass is taken in
                // the same pass, which makes the current number count as not-last and get erased.
                while (m_ScanUpdatesQ.Count > 0)
                {
                    // Some scan lists might reach here after being erased, because the Illu Lists were erased.
                    // Preferred behaviour = Only non-resetted list-numbers are delegated to GUI-thread
                    Log.GUILog("Scan lists count={0}", m_ScanUpdatesQ.Count);
                    lock (m_ScanUpdatesQ)
                    {
                        scaNum = m_ScanUpdatesQ.Dequeue();
                    }
                    if (m_ScanUpdatesQ.Count > 0)
                    {
                        // Erase list before proceeding with it
                        BelraBex.ServiceQuery.EraseLists(scaNum);
                    }
                    else
                    {
                        // update list view after last queued scan list only!
                        m_SpotsTab.UpdateList(scaNum);
                    }
                }
                Log.GUILog("Finished all current lists");
                // -2 means nothing was dequeued, for example a wake-up from CloseTelteRex, so the
                // form is not invoked.
                if (scaNum != -2)
                {
                    //---------------------------------
                    // Update needed only if there is scaNum != -2 
                    ScanUpdatedInvoker = () => { ScanUpdatedFunc(scaNum); };
                    InnerInvoke(ScanUpdatedInvoker);
                    //---------------------------------
                }
            }
        }
        #endregion

        #region IWifiEvents interface implementation

        /// <summary>
        /// WiFiEvent handlers
        /// </summary>
        /// <param name="scanNum"></param>
        public void ScanUpdated(int scanNum)
        {
            lock (m_ScanUpdatesQ)
            {
                m_ScanUpdatesQ.Enqueue(scanNum);
            }
            /* If the associated thread is sleeping, wake it up. This will cause ReadThreadFunc
             * to exit its first wait on the event.
             * Note that the GUI thread cannot disturb this event from outside as only the
             * gui handler encapsultes this event.
             */
            if (m_ScanUpdateEvent != null)
                m_ScanUpdateEvent.Set();

            /* Delegation to read tread absolutely necessary to prevent unaligned calls
             * to the form's methods with a mix of controls lists. One delegation per
             * update provides necessary semaphores.
             */
            
        }
        /// <summary>
        /// Each of these handlers marshals to the form's thread through InnerInvoke and blocks the
        /// caller until the matching *Func returns.
        /// </summary>
        public void WiFiOff() { InnerInvoke(new NullParameterInvoker(WiFiOffFunc)); }
        public void WiFiOn() { InnerInvoke(new NullParameterInvoker(WiFiOnFunc)); }
        public void WiFiDisconnect() { InnerInvoke(new NullParameterInvoker(WiFiDisconnectFunc)); }
        public void WiFiConnect() { InnerInvoke(new NullParameterInvoker(WiFiConnectFunc)); }
        /// <summary>
        /// The anonymous delegate ignores its own parameter and uses the captured updateFilePath.
        /// The argument is passed only to fit the StringParameterInvoker signature; the same
        /// pattern appears below.
        /// </summary>
        public void VersionUpdate(string updateFilePath) { InnerInvoke( new StringParameterInvoker(delegate (string _temp) { VersionUpdateFunc(updateFilePath); }),updateFilePath);}
        public void ServerReg () {  InnerInvoke( new NullParameterInvoker(ServerRegFunc)); }
        public void ServerLogin () {  InnerInvoke( new NullParameterInvoker(ServerLoginFunc)); }
        public void ServerTopo () {  InnerInvoke( new NullParameterInvoker(ServerTopoFunc)); }
        public void CacheUpdated () { }
        public void AutomaticConFailed () {  InnerInvoke( new NullParameterInvoker(AutomaticConFailedFunc)); }
        public void SeekModeDone () { }
        public void ServiceTerminated () {  InnerInvoke( new NullParameterInvoker(ServiceTerminatedFunc)); }
        public void ServiceIsUp () {}
        /// <summary>
        /// The three SSID handlers forward the captured SSID to the handlers that update both tabs'
        /// status text.
        /// </summary>
        public void TryingToConnect (string _SSID) {  InnerInvoke( new StringParameterInvoker(delegate(string _temp) { TryingToConnectFunc(_SSID); }), _SSID); }
        public void WiFiAssociated (string _SSID) {  InnerInvoke( new StringParameterInvoker(delegate (string _temp) {  WiFiAssociatedFunc(_SSID); }),_SSID); }
        public void VerifyingAP (string _SSID) {  InnerInvoke( new StringParameterInvoker(delegate (string _temp) { VerifyingAPFunc(_SSID); }),_SSID); }
        public void ManualConFailed (string _SSID) {  InnerInvoke( new StringParameterInvoker(delegate(string _temp) {  ManualConnectFailedFunc(_SSID); }),_SSID); }
        public void DisplayLog (string _Log, LogType _LogType) { }
        #endregion

        #region Events invokable by other GUI forms
        //Temporarily an optional public handler
        public void OnSort (object sender, EventArgs e)
        {
            // The cast gives null for a sender that is not a MenuItem, and mi.Checked then throws.
            MenuItem mi = (sender as MenuItem);

            // The base texts are restored before the suffix is added, because the Asc or Desc
            // suffix is appended to Text. Without the reset, each sort would add another suffix.
            m_MenuItemNameSort.Text = Strings.Name;
            m_MenuItemStatusSort.Text = Strings.Status;
            m_MenuItemQualitySort.Text = Strings.Quality;
            m_MenuItemNameSort.Checked = false;
            m_MenuItemStatusSort.Checked = false;
            m_MenuItemQualitySort.Checked = false;

            mi.Checked = true;

            // The Status menu item maps to SortByType. A sender other than the three sort items is
            // checked but triggers no sort.
            if (mi.Equals (m_MenuItemNameSort))
                m_SpotsTab.Sort (APList.SortType.SortByName);
            else if (mi.Equals(m_MenuItemStatusSort))
                m_SpotsTab.Sort(APList.SortType.SortByType);
            else if (mi.Equals(m_MenuItemQualitySort))
                m_SpotsTab.Sort(APList.SortType.SortByQuality);

            // SortDown is read after Sort has run, so the suffix reflects whatever order
            // m_SpotsTab holds afterwards. True appends Strings.Asc, false appends Strings.Desc.
            if (m_SpotsTab.SortDown)
                mi.Text += Strings.Asc;
            else
                mi.Text += Strings.Desc;
        }

        /// <summary>
        /// Tells the service to quit before closing the form with DialogResult.OK. OnClose, by
        /// contrast, closes the form without notifying the service.
        /// </summary>
        public void OnQuit ( object sender, EventArgs e )
		{
            ServiceNotifier.QuitService();

            RunTimeForm.DialogResult = DialogResult.OK;
            RunTimeForm.Close();
       }

        public void OnClose(object sender, EventArgs e)
        {
            RunTimeForm.DialogResult = DialogResult.OK;
            RunTimeForm.Close();
        }

        public void OnEnterKey()
        {
            m_SpotsTab.EnterKey();
        }

        public void OnAPListFilter(object sender, EventArgs e)
        {
            // Any sender other than the strong-AP item toggles the free-AP filter. The list is
            // then rebuilt with both filters applied.
            if (sender.Equals(ShowStrongAP))
                ShowStrongAP.Checked = !ShowStrongAP.Checked;
            else
                ShowFreeAP.Checked = !ShowFreeAP.Checked;

            m_SpotsTab.UpdateListViewByApList();
        }

        public void OnAbout ( object sender, EventArgs e )
		{
          	string s = "";

            // The version comes from BaseParams.SWVersion.
            s = "TelteRex Mobile " + BaseParams.SWVersion + " Release";

            MessageBox.Show(s, "TelteRex", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
		}

        public void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Q disables the input panel before quitting.
            if (e.KeyCode == Keys.Q && e.Control)
            {
                InputPnl.Enabled = false;
                OnQuit(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// When the input panel is enabled, the tab control shrinks by the panel's height; when it
        /// is disabled, the tab control grows back. m_NormalSize makes each change happen once. For
        /// example, with height 268 and a panel height of 80, the sequence is 188 and then 268
        /// again, however often the event repeats.
        /// </summary>
        public void OnSipShowing(object sender, EventArgs e)
        {
            // On Ppc, the TabControl must stay const.
            if (InputPnl.Enabled)
            {
                if (m_NormalSize)
                {
                    m_NormalSize = false;
                    TabCtl.Height -= InputPnl.Bounds.Height;
                }
            }
            else
            {
                if (!m_NormalSize)
                {
                    m_NormalSize = true;
                    TabCtl.Height += InputPnl.Bounds.Height;
                }
            }
        }

        /// <summary>
        /// Loads the category images listed in a resource file, indexed by category number.
        /// </summary>
        public static List<object> FillCategoryList ( string _datFilePath, string _formatString)
        {
            int i;

            List<object> categoryImages = null;

            Stream datStream = OpenResourceStream(_datFilePath);
            if (datStream != null)
            {
                StreamReader sr = new StreamReader(datStream);

                string strHighestIndex = sr.ReadLine();
                int numOfItems = 31;
                try
                {
                    numOfItems = int.Parse(strHighestIndex) + 1;
                }
                catch
                {}
                categoryImages = new List<object>();

                for (i = 0; i < numOfItems; i++)
                    categoryImages.Add(null);

                char[] Delimiter = new char[] { ',', ' ', '\t' };

                while (sr.EndOfStream == false)
                {
                    try
                    {
                        string[] strCategoryIndex;
                        string strLine = sr.ReadLine(); 
                        // Trailing delimiters are trimmed, so the last field is the image name.
                        strLine = strLine.TrimEnd(Delimiter);
                        strCategoryIndex = strLine.Split(Delimiter);

                        // The image name is lowercased and substituted into _formatString to form
                        // the resource name. A name ending in .ico loads as an Icon, and any other
                        // name loads as a Bitmap.
                        string imageRelativePath = String.Format(_formatString, strCategoryIndex[strCategoryIndex.Length - 1].ToLower ()) ;
                        object Img;
                        if (imageRelativePath.ToLower().EndsWith(".ico"))
                        {
                            Icon icon = null;
                            LoadIcon( out icon, imageRelativePath );
                            Img = icon;
                        }
                        else
                        {
                            Bitmap img = null;
                            LoadImage( out img, imageRelativePath );
                            Img = img;
                        }

                        // Only fields before the last two are read as indexes. For example,
                        // "3,7,x,wifi.png" splits into four fields and maps slots 3 and 7. If the
                        // image is missing, the line is skipped and those slots keep any earlier
                        // value. Later lines overwrite earlier ones.
                        if (Img != null)
                            for (i = 0; i < strCategoryIndex.Length - 2; i++)
                            {
                                if (strCategoryIndex[i] != string.Empty)
                                {
                                    try
                                    {
                                        // A non-numeric field or an index outside the list is
                                        // swallowed here, and only that field is skipped.
                                        int index = int.Parse(strCategoryIndex[i]);
                                        categoryImages[index] = Img;
                                    }
                                    catch
                                    {}
                                }
                            }
                    }
                    catch (Exception err)
                    {
                        // Any other failure, such as an image that cannot be decoded, is logged
                        // and only that line is dropped.
                        Log.EngineLog("Err in LoadCategoryIconNames: " + err.ToString());
                    }
                }
                datStream.Close();
            }

            return categoryImages;
        }

        /// <summary>
        /// This method should be invoked from GUI context.
        /// It handles everything visible regarding an update in list visibility.
        /// </summary>
        public void OnTabChanged()
        {
            Log.GUILog("OnTabChanged started");
            UpdateButtons();
            Log.GUILog("OnTabChanged ended");
        }

        /// <summary>
        /// OnConnect and OnRemovePref forward to m_SpotsTab, which owns the selected access point.
        /// </summary>
        public void OnConnect()
        {
            m_SpotsTab.ConnectToSpot();
        }

        public void OnRemovePref()
        {
            m_SpotsTab.RemovePref();
        }

        public void OnViewSpots(object sender, EventArgs e)
        {
            // Selects the spots tab by its enum index.
            TabCtl.SelectedIndex = (int)TelteRexTabs.SpotsTab;
        }

        /// <summary>
        /// The cancel argument is not used, so closing cannot be vetoed here. CloseTelteRex runs on
        /// every close request.
        /// </summary>
        public void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CloseTelteRex();
        }
        #endregion

        public void UpdateButtons()
        {
            Log.GUILog("UpdateButtons started");
            // The switch relies on the tab indices matching TelteRexTabs. Any index other than
            // Spots or WiFi focuses the second general option checkbox, so that list needs at
            // least two entries.
            switch ((TelteRexTabs)TabCtl.SelectedIndex)
            {
                case TelteRexTabs.SpotsTab:
                    // Selection handling runs only when the list has entries and the service
                    // reports Wi-Fi on. Otherwise the spots tab changes nothing.
                    if (APListView.Count > 0 &&
                        BelraBex.ServiceQuery.WiFiIsOn)
                    {
                        m_SpotsTab.APListSelChanged();
                    }
                    break;
                case TelteRexTabs.WiFiTab:
                    WiFiOnOffBtn.Focus();
                    break;
                default:
                    m_GeneralOptionsChkBxs[1].Focus();
                    break;
            }
            Log.GUILog("UpdateButtons eneded");
        }
        
        /// <summary>
        /// Control.Invoke runs the delegate on the form's thread and returns its result. When
        /// called from that thread, it runs the delegate directly.
        /// </summary>
        public object Invoke(Delegate method, params object[] args)
        {
            return RunTimeForm.Invoke(method, args);
        }

        #region Internal functions
        public void GoTabRight()
        {
            // Wraps from the last tab to the first: index 2 goes to 0, and 0 goes to 1.
            if (m_TabCtl.SelectedIndex < (int)TelteRexTabs.OptionsTab)
                m_TabCtl.SelectedIndex += 1;
            else
                m_TabCtl.SelectedIndex = (int)TelteRexTabs.WiFiTab;
        }

        public void GoTabLeft()
        {
            // Wraps the other way: index 0 goes to 2, and 2 goes to 1.
            if (m_TabCtl.SelectedIndex > (int)TelteRexTabs.WiFiTab)
                m_TabCtl.SelectedIndex -= 1;
            else
                m_TabCtl.SelectedIndex = (int)TelteRexTabs.OptionsTab;
        }
        

        /// <summary>
        /// Recurses depth-first through every child. An SPBtn first gets the common colour across
        /// its own subtree, then its panels are set to silver and its icon box to transparent, so
        /// those two settings win.
        /// </summary>
        public static void SetControlToCommonBackColor(Control ctrl)
        {
            ctrl.BackColor = CommonBkColor;
            
            foreach (System.Windows.Forms.Control ctl in ctrl.Controls)
            {
                SetControlToCommonBackColor(ctl);
                SPBtn spm = ctl as SPBtn;
                if (spm != null)
                {
                    spm.PanelsColor = Color.Silver;
                    spm.PicBxIcon.BackColor = Color.Transparent;
                }
            }
        }
        #endregion

        #region Software interfacing with WiFi Device through private functions
        /// <summary>
        /// Runs on the form's thread after the read thread has already updated the list for the
        /// newest scan. It refreshes the view and totals, and on the first scan only it also calls
        /// UpdateConnectState.
        /// </summary>
        private void ScanUpdatedFunc(int scanNum)
        {
             lock (m_InvokeLockObj)
             {
                Log.GUILog("ScanUpdatedFunc strtd");
                m_SpotsTab.UpdateListViewByApList();
                m_WiFiTab.UpdateTotals(true);

                if (m_FirstScan)
                {
                    m_FirstScan = false;
                    UpdateConnectState();
                }

                Log.GUILog("ScanUpdatedFunc ended");
             }
        }

        private void TryingToConnectFunc(string _SSID)
        {
            lock (m_InvokeLockObj)
            {
                m_WiFiTab.TryingToConnectState(_SSID);
                m_SpotsTab.UpdateStatus(_SSID, Strings.Connecting);
            }
        }

        /// <summary>
	    /// The service of TelteRex has terminated.
	    /// </summary>
	    private void ServiceTerminatedFunc ()
		{
            lock (m_InvokeLockObj)
            {
                OnQuit(null, EventArgs.Empty);
            }
		}

		/// <summary>
		/// Manual connection attempt failed.
		/// </summary>
		/// <param name="_SSID">The SSID of the manual connection attempt.</param>
		private void ManualConnectFailedFunc ( string _SSID )
		{
            lock (m_InvokeLockObj)
            {
                // m_NotifMsgShown is shared with AutomaticConFailedFunc. A manual failure arriving
                // while either prompt is open is dropped rather than queued.
                if (!m_NotifMsgShown)
                {
                    m_NotifMsgShown = true;
                    // On manual failure, get APListView actionable back.
                    string ssid = m_SpotsTab.APDisconnected();

                    m_WiFiTab.UpdateAPStatus(m_SpotsTab.ActiveAP, false);

                    // Alas, if we have any previous AP, ask for alternative connection
                    if (BelraBex.ServiceQuery.WiFiIsOn && ssid.Length > 0 && MsgBox.Que("Failed to connect to " + ssid + ". \n\nSeek alternative connection?"))
                        m_WiFiTab.OnAutoManual();

                    // The flag is cleared only after the message box returns, so prompts never
                    // stack.
                    m_NotifMsgShown = false;
                }
            }
		}

        /// <summary>
		/// Automatic connection was abondoned - ask user if he wants WiFi to be turned off.
		/// </summary>
		private void AutomaticConFailedFunc()
        {
            lock (m_InvokeLockObj)
            {
                // The prompt appears only while the form holds focus. A failure reported in the
                // background is dropped.
                if (!m_NotifMsgShown && RunTimeForm.ContainsFocus)
                {
                    m_NotifMsgShown = true;
                    if (MsgBox.Que("Unable to find Wi-Fi connection. Turn Wi-Fi off?"))
                        m_WiFiTab.TurnWiFiOff();
                    m_NotifMsgShown = false;
                }
            }
        }

        private void VersionUpdateFunc(string updateFilePath)
        {
            lock (m_InvokeLockObj)
            {
                m_WiFiTab.NotifyVersionUpdate(updateFilePath);
            }
        }

        /// <summary>
        /// Verifying the status of the connected AP
        /// </summary>
        /// <param name="_SSID">The SSID of the AP.</param>
        private void VerifyingAPFunc ( string _SSID )
        {
            lock (m_InvokeLockObj)
            {
				m_WiFiTab.VerifyingState ( _SSID );
                m_SpotsTab.UpdateStatus(_SSID, Strings.Verifying);
			}
		}

		/// <summary>
		/// Verifying the status of the connection with the AP was sucessful.
		/// </summary>
		/// <param name="_SSID">The SSID that was connected.</param>
		private void WiFiAssociatedFunc ( string _SSID )
		{
            lock (m_InvokeLockObj)
            {
				m_WiFiTab.AssociatedState ( _SSID );
                m_SpotsTab.UpdateStatus(_SSID, Strings.SpotAssociated);
            }
		}

		/// <summary>
		/// WiFi has been disconnected from WiFi.
		/// </summary>
		private void WiFiDisconnectFunc ()
		{
            lock (m_InvokeLockObj)
            {
                m_SpotsTab.APDisconnected();
                m_WiFiTab.UpdateAPStatus(m_SpotsTab.ActiveAP, false);
            }
        }

		/// <summary>
		/// WiFi has been turned off.
		/// </summary>
		private void WiFiOffFunc ()
		{
             lock (m_InvokeLockObj)
            {
                m_WiFiTab.SetWifiOffState();
            }
		}

		/// <summary>
		/// WiFi has been turned on.
		/// </summary>
		private void WiFiOnFunc ()
		{
            lock (m_InvokeLockObj)
            {
                m_WiFiTab.SetWifiOnState();
            }
		}

        private void ServerRegFunc()
        {
                // The three server handlers pass a single-letter code to SetServerResponse and,
                // unlike the other handlers, do not take m_InvokeLockObj.
                m_WiFiTab.SetServerResponse ("R");
        }

        private void ServerLoginFunc()
        {
            m_WiFiTab.SetServerResponse("L");        
        }

        private void ServerTopoFunc()
        {
            m_WiFiTab.SetServerResponse("T");
        }
        
        /// <summary>
		/// WiFi has been connected to an AP.
		/// </summary>
		private void WiFiConnectFunc ()
		{
                // APConnected runs first so that ActiveAP reflects the newly connected spot when
                // it is passed to the WiFi tab.
                m_SpotsTab.APConnected ();
                m_WiFiTab.UpdateAPStatus(m_SpotsTab.ActiveAP, true);
		}

		/// <summary>
		/// Loads stored options into the UI.
		/// </summary>
		public void LoadOptions()
        {
            // Each checkbox i reads key GeneralOptions[i], with vendor default i and vendor
            // visibility i. Those arrays must be at least as long as the checkbox list.
            Util.RegKey Reg = new RegKey();

            // General Tab
            for (int i = 0; i < m_GeneralOptionsChkBxs.Count; i++)
            {
                m_GeneralOptionsChkBxs[i].Checked = Reg.GetBool(Consts.Reg.GeneralOptions[i],Vendors.Vendor.Current.GeneralOptionDefVals[i]);
                m_GeneralOptionsChkBxs[i].Visible = Vendors.Vendor.Current.GeneralOptionVisibility[i];
            }

            // 0 means turn on at start-up and 1 means prompt. Any other value, including the
            // missing-key default of 2, selects do-nothing, which matches SaveOptions' encoding.
            switch (Reg.GetInt(Consts.Reg.WiFiStartOpt, 2))
            {
                // case wifi on intelligently
                case 0:
                    m_TurnOnStartUp.Checked = true;
                    m_PromptOnStartup.Checked = false;
                    m_DoNothingOnStartup.Checked = false;
                    break;
                // Prompt Mode
                case 1:
                    m_TurnOnStartUp.Checked = false;
                    m_PromptOnStartup.Checked = true;
                    m_DoNothingOnStartup.Checked = false;
                    break;
                // Do nothing
                default:
                    m_TurnOnStartUp.Checked = false;
                    m_PromptOnStartup.Checked = false;
                    m_DoNothingOnStartup.Checked = true;
                    break;
            }

            // The key spellings here must match SaveOptions, which writes the same two names.
            ShowStrongAP.Checked = Reg.GetBool("ShowStongAP", false);
            ShowFreeAP.Checked = Reg.GetBool("ShowFreeAP", false);

            m_SpotsTab.SortDown = Reg.GetBool("SortOrder", false);
            // The stored int is truncated to a byte before the enum cast, so a stored 258 becomes
            // 2. A value matching no case below leaves no sort item checked.
            m_SpotsTab.SortType = (APList.SortType)(byte)Reg.GetInt("SortType", (int)APList.SortType.SortByName);
            switch (m_SpotsTab.SortType)
            {
                case SolleRio.APList.SortType.SortByName:
                    SetSortMenuItem(m_MenuItemNameSort);
                    break;
                case SolleRio.APList.SortType.SortByQuality:
                    SetSortMenuItem(m_MenuItemQualitySort);
                    break;
                case SolleRio.APList.SortType.SortByType:
                    SetSortMenuItem(m_MenuItemStatusSort);
                    break;
            }

            Reg.Close();
		}

        /// <summary>
        /// Appends the Asc or Desc suffix without restoring the base text first, so it relies on
        /// being called only once, at load.
        /// </summary>
        private void SetSortMenuItem ( MenuItem _MenuItem )
        {
            _MenuItem.Checked = true;
            if (m_SpotsTab.SortDown)
                _MenuItem.Text += Strings.Asc;
            else
                _MenuItem.Text += Strings.Desc;
        }

        /// <summary>
        /// Saves the GUI's current options.
		/// </summary>
		public void SaveOptions()
		{
            // Mirrors LoadOptions key for key. The checkbox list indexes Consts.Reg.GeneralOptions
            // the same way.
            Util.RegKey Reg = new RegKey();

            for (int i = 0; i < m_GeneralOptionsChkBxs.Count; i++)
            {
                Reg.Set(Consts.Reg.GeneralOptions[i], m_GeneralOptionsChkBxs[i].Checked);
            }
            

            // The start-up option is encoded in priority order: turn-on gives 0, prompt gives 1,
            // anything else gives 2.
            if (m_TurnOnStartUp.Checked)
                Reg.Set(Consts.Reg.WiFiStartOpt, 0);
            else if (m_PromptOnStartup.Checked)
                Reg.Set(Consts.Reg.WiFiStartOpt, 1);
            else
                Reg.Set(Consts.Reg.WiFiStartOpt, 2);

            Reg.Set("ShowStongAP", ShowStrongAP.Checked);
            Reg.Set("ShowFreeAP", ShowFreeAP.Checked);

            Reg.Set("SortOrder", m_SpotsTab.SortDown);
            Reg.Set("SortType", (int)m_SpotsTab.SortType);

            Reg.Close ();
            // Called after Reg.Close, so the values are written before the service is told to
            // reload its parameters.
            ServiceNotifier.ReloadParams();
		}
        #endregion
        
		#region Static Resource Functions
        /// <summary>
        /// Returns null when the resource is missing or loading throws. After a miss, the cached
        /// assembly is replaced by "SolleRio" for this and every later lookup.
        /// </summary>
        public static Stream OpenResourceStream(string _ResourceName)
        {
 	        if(m_CurrAsmbly == null)
                m_CurrAsmbly = Assembly.GetExecutingAssembly();

            Stream ManStream = null;

            try
            {
                // A null stream means the resource was not found in the cached assembly, which
                // triggers the retry below.
                ManStream = m_CurrAsmbly.GetManifestResourceStream(_ResourceName);

                if (ManStream == null)
                {
                    // If Assembly.Load throws, the assignment does not happen and the cached
                    // assembly stays as it was. The exception is logged and null is returned.
                    m_CurrAsmbly = Assembly.Load("SolleRio");
                    if (m_CurrAsmbly != null)
                        ManStream = m_CurrAsmbly.GetManifestResourceStream(_ResourceName);
                }
            }
            catch (Exception e)
            {
                Log.GUILog("!*{0}", e.Message);
            }

            return ManStream;
        }

        /// <summary>
        /// The out value is null when the resource is missing. The Bitmap constructor is not
        /// guarded here, so undecodable data throws to the caller.
        /// </summary>
        public static void LoadImage(out Bitmap _Bitmap, string _ImageName)
        {
            _Bitmap = null;
            Stream Strm = OpenResourceStream(_ImageName);
            
            if (Strm != null)
            {
                _Bitmap = new Bitmap(Strm);
                Strm.Close();
            }
        }

        /// <summary>
        /// Same contract as LoadImage, but builds an Icon from the stream.
        /// </summary>
        public static void LoadIcon(out Icon _Icon, string _ImageName)
        {
            _Icon = null;
            Stream Strm = OpenResourceStream(_ImageName);

            if (Strm != null)
            {
                _Icon = new Icon(Strm);
                Strm.Close();
            }
        }
        #endregion

        #region Public Interface Like Properites
		/// <summary>
		/// Each property below that reads m_UnqInst gives the control stored by the latest
		/// instance. The buttons and tab objects stay null until setHomeTabControls has run.
		/// </summary>
		public static SPBtn AutoManualBtn
        {
            get { return m_UnqInst.m_AutoManualBtn; }
        }

        public static SPBtn WiFiOnOffBtn
        {
            get { return m_UnqInst.m_WiFiOnOffBtn; }
        }

		public static CategoryList APListView
        {
            get { return m_UnqInst.m_APListView; }
        }

        public static MenuItem ShowStrongAP
        {
            get { return m_UnqInst.m_ShowStrongAP; }
        }

        public static MenuItem ShowFreeAP
        {
            get { return m_UnqInst.m_ShowFreeAP; }
        }

        public static MenuItem MenuItmRefresh
        {
            get { return m_UnqInst.m_MenuItmRefresh; }
        }

        public static MenuItem MenuItmConnectAP
        {
            get { return m_UnqInst.m_MenuItmConnectAP; }
        }

        public static MenuItem MenuItmEnterKeyAP
        {
            get { return m_UnqInst.m_MenuItmEnterKeyAP; }
        }

        public static MenuItem MenuItmRemovePref
        {
            get { return m_UnqInst.m_MenuItmRemovePref; }
        }

        public static MenuItem MenuItmWiFiOnOff
        {
            get { return m_UnqInst.m_MenuItmWiFiOnOff; }
        }

        public static MenuItem MenuItmAutoManual
        {
            get { return m_UnqInst.m_MenuItmAutoManual; }
        }

        public static Bitmap OptionsTabIcon
        {
            get { return m_UnqInst.m_OptionsTabIcon; }            
        }

        public static Bitmap SpotsTabIcon
        {
            get { return m_UnqInst.m_SpotsTabIcon; }
        }

        public static Bitmap HomeTabIcon
        {
            get { return m_UnqInst.m_HomeTabIcon; }
        }

		/// <summary>
		/// Reads the static field directly, so this works before any instance exists.
		/// </summary>
		public static IDialogFactory DlgFactory
        {
			get { return m_DlgFactory; }
        }

        /// <summary>
        /// Also backed by a static field, which the constructor sets.
        /// </summary>
        public static IInputPnl InputPnl
        {
            get { return m_InputPnl; }
        }

        /// <summary>
        /// Becomes null after CloseTelteRex. ReadThreadCycle's loop condition reads this property.
        /// </summary>
        public static Form RunTimeForm
        {
            get { return m_UnqInst.m_RunTimeForm; }
        }

        public static Control ButtonRefresh
        {
            get { return m_UnqInst.m_ButtonRefresh; }
        }


		public static ITabCtl TabCtl
        {
            get { return m_UnqInst.m_TabCtl; }
        }

		public static ImageList APImgList
        {
            get { return m_UnqInst.m_APImgList; }
        }

        public static ImageList APLargeImgList
        {
            get { return m_UnqInst.m_APLargeImgList; }
        }

        public static WiFiTab WiFiTab
        {
            get { return m_UnqInst.m_WiFiTab; }
        }
		public static SpotsTab SpotsTab
        {
            get { return m_UnqInst.m_SpotsTab; }
        }

        public static Color CommonBkColor
		{
            get { return m_CommonBkColor; }
		}
	    #endregion
    }
}

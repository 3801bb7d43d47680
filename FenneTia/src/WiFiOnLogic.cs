using System;
using System.Collections.Generic;
using System.Threading;
using Comm;
using Prot;
using Prot.ServerObjs.Req;
using Util;
using Vendors;

namespace FenneTia
{
    /// <summary>
    /// Manages the WiFi module and decides when to
    /// scan, connect and find out if an AP has Internet.
    /// </summary>
    class WiFiOnLogic : ThreadObj
    {
        #region Members
        
        /// <summary>
        /// If true will open the browser on telteRex catalina page even when not a CP and Internet is available.
        /// Is true when trying to connect to a CP that gives TelteRex internet with his 
        /// own proprietary dialog.
        /// </summary>
        private bool m_ShouldOpenBrowser;		
        /// <summary>
        /// While true, LogicLoopEnded returns at once, so auto mode retries without pausing. It is
        /// cleared after any sleep or after MaxCMMLoops failed rounds.
        /// </summary>
        private bool m_NoSleepOnStartLogic = true;
        /// <summary>
        /// Static, so the mode is shared by every WiFiOnLogic thread. Set it through AutoMode so
        /// the client is notified.
        /// </summary>
        public static bool m_AutoMode = true;

        /// <summary>
        /// True if the Internet connection through which we are connected 
        /// to is seen.
        /// </summary>
        private bool m_inetVerified = false;	
        /// <summary>
        /// Number of logical loops that WE have been connected for.
        /// Helps us know if we should show a AP Con failed dialog.
        /// </summary>
        private int m_numberOfTries = 0;
        /// <summary>
        /// Static handle used by the ThreadObj override pair below so that only one WiFiOnLogic
        /// thread runs at a time.
        /// </summary>
        private volatile static Thread m_prevThread = null;
        private static readonly object m_prevThreadLock = new object();
        private APInfo m_ManualAP;

        /// <summary>
        /// Number of failed auto rounds before AutomaticConFailed is raised and the counter
        /// restarts at zero.
        /// </summary>
        private static readonly int MaxCMMLoops = 5;			// constant		
        /// <summary>
        /// The manual connect gives up and notifies the client on exactly this many failed
        /// attempts.
        /// </summary>
        private static readonly int MaxManualCMMLoops = 3;
        /// <summary>
        /// In milliseconds. GetRefreshSleep returns this only when connected or in manual mode.
        /// </summary>
        private static readonly int SCAN_INTERVAL = 15000;
        #endregion

        #region internal Methods

        /// <summary>
        /// Runs manual logic. With a null AP it only scans; otherwise it tries to connect to the
        /// given AP. The AutoMode flag itself is not changed here.
        /// </summary>
        internal void Start(APInfo manualAP)
        {
            try
            {
                m_ManualAP = manualAP;
                this.Create("WiFiOnThread");
            }
            catch (Exception err)
            {
                Globals.CrashReport(err); 
            }
        }

        internal void Start()
        {
            try
            {
                m_ManualAP = null;
                // Setting the property also stores the mode through ClientNotifier.
                AutoMode = true;
                this.Create("WiFiOnThread");
            }
            catch (Exception err)
            {
                Globals.CrashReport(err);
            }
        }
        /// <summary>
        /// Asks the WiFi Module to scan for APs
        /// </summary>
        /// <param name="doScan">True if the logic should do a regular scan.</param>
        private void ManualLogic(bool doScan)
        {
            // Loops until shouldExit, reporting connect or disconnect state on each wake-up.
            Log.EngineLog(LogSection.WiFiOnLogic, m_threadIdStr + "------ STARTED MANUAL LOGIC ------- ");
            try
            {
                while (!Engine.Cmm.shouldExit(this))
                {
                    // Check if we got connected to the requested AP
                    if (WiFiListner.Connected == true)
                    {
                        Log.EngineLog("WiFiOnLogic:ManualLogic -> connected!"); 
                        Engine.ClientNotifier.WiFiConnect();
                    }
                    else
                    {
                        Engine.ClientNotifier.WiFiDisconnect();
                    }
                    // Refresh List and Scan starts the Timer again ...
                    if (doScan)
                    {
                        Log.EngineLog("WiFiOnLogic:ManualLogic activating RefreshAndScan"); 
                        RefreshAndScan();
                    }
                    // Reset sleep logic if we received an origin that WE 
                    // should try connecting again.
                    if (base.logicSleep(GetRefreshSleep()))
                    {
                        m_inetVerified = false;
                        m_numberOfTries = 0;
                    }
                }
            }
            catch (Exception err)
            {
                Globals.CrashReport(err);
            }
            finally
            {
                Log.EngineLog(LogSection.WiFiOnLogic, m_threadIdStr + "------ EXITED MANUAL LOGIC ------- ");
            }
        }
        /// <summary>
        /// Connects to selected AP by user in manual Mode.
        /// </summary>
        private void ManualConnectLogic()
        {
            Log.EngineLog(LogSection.WiFiOnLogic, m_threadIdStr + "------ STARTED AP MANUAL LOGIC ------- ");
            // Captured before the loop because m_ManualAP can become null after a refresh, and the
            // failure notice still needs a name.
            string apName = string.Empty;
            if (m_ManualAP != null)
            {
                apName = m_ManualAP.Name;
            }
            try
            {
                // While user didn't close the client app or decide to 
                // connect to another AP, try connecting ...
                while ( m_ManualAP != null&&!Engine.Cmm.shouldExit(this))
                {					
                    if (Engine.Cmm.shouldExit(this))
                    {
                        break;
                    }
                    // Try connecting to the manually selected AP.
                    if (Engine.Cmm.Connect(m_ManualAP, this))
                    {
                        Log.EngineLog("Connect Success");
                        if (Engine.Cmm.shouldExit(this)) 
                        {
                            break;
                        }
                        // Con Success
                        ManualConnectSuccess(m_ManualAP);
                        break;
                    }
                    else
                    {
                        Log.EngineLog(LogSection.WiFiOnLogic, m_threadIdStr + "Failed to manual connect"); 
                        m_numberOfTries++;

                        // Con failed ... If the tries exceeded the constant, show the dialog
                        if ((m_numberOfTries == MaxManualCMMLoops)
                            || ((m_ManualAP.Locked) && (!m_ManualAP.HasPassword)))
                        {
                            Engine.ClientNotifier.ManualConFailed(m_ManualAP.Name);
                            break;
                        }
                        // Refresh list and try again - manual
                        // Scan once out of two times ...

                        // Only clear card every 2nd try (2,4)
                        if (m_numberOfTries % 2 == 0)
                        {
                            WiFiImpl.ClearWiFiCard();
                        }
                        m_ManualAP.ConAttempted = true;
                        if (Engine.Cmm.shouldExit(this)) 
                        {
                            break;
                        }
                        // Only scan (1,3,[5])
                        Engine.WiFiMan.ScanNow(false);
                        if (Engine.Cmm.shouldExit(this)) 
                        {
                            break;
                        }
                        // Refresh AP data from list
                        m_ManualAP = Engine.APListMan.FindAPInList(m_ManualAP.MacAddr);
                        if (m_ManualAP == null)
                        {
                            Log.EngineLog(LogSection.WiFiOnLogic, m_threadIdStr + "FAILED manual connect");
                            Log.EngineLog(LogSection.WiFiOnLogic, m_threadIdStr + "AP Gone!");
                            Engine.ClientNotifier.ManualConFailed(apName);
                        }
                    }
                }
                // Once the connect phase is over, the thread stays in manual monitoring without
                // scanning, until shouldExit.
                if (!Engine.Cmm.shouldExit(this))
                {
                    ManualLogic(false);
                }
            }
            catch (Exception err)
            {
                // No crash report is made when the AP has gone, because m_ManualAP is then null.
                if (m_ManualAP != null)
                {
                    Globals.CrashReport(err); 
                }
            }
            finally
            {
                Log.EngineLog(LogSection.WiFiOnLogic, m_threadIdStr + "------ EXITED MANUAL ------- ");
            }
        }

        /// <summary>
        /// Successfully connected to the manual AP and just need to
        /// check the Internet and handle CP.
        /// </summary>       
        private void ManualConnectSuccess(APInfo apToCon)
        {
            try
            {
                // Connection successful, check if the new AP has INET.
                bool inetOK = VerifyInternetConnection(apToCon);
                Log.EngineLog("manual Internet={0}", inetOK);

                Engine.ClientNotifier.WiFiConnect();

                m_numberOfTries = 0;
                m_inetVerified = true;

                // The connection does not have Internet, we probably connected to a CP.
                if (inetOK == false)
                {
                    // Check if the MAC is known as a CP - according to the server or any other time the CP notification popped up.
                    if (apToCon.IsCP || Engine.APListMan.IsKnownCP(apToCon.MacAddr))
                    {
                        Globals.OpenTelteRexWebPage();
                    }
                }
            }
            catch (Exception err)
            {
                Globals.CrashReport(err);
            }
        }

        protected override void run()
        {
            try
            {
                // Make sure logic is starting at default values ...
                m_numberOfTries = 0;
                m_inetVerified = false;

                // prepareThread is assumed to run the prevThread wait below first, so one logic
                // thread runs at a time.
                if (prepareThread() == true)
                {
                    if (AutoMode == true)
                    {
                        AutoConnectLogic();
                    }
                    else
                    {
                        if (m_ManualAP == null)
                        {
                            ManualLogic(true);
                        }
                        else
                        {
                            ManualConnectLogic();
                        }
                        // Clears the manual target so a later parameterless run cannot reuse a
                        // stale AP.
                        m_ManualAP = null;
                    }
                }
            }
            catch (Exception err)
            {
                Globals.CrashReport(err); 
            }
        }

        /// <summary>
        /// Outer loop: optional sleep, scan, then keep a verified connection or walk candidate APs.
        /// Without Internet it loops without sleeping until LogicLoopEnded slows it down.
        /// </summary>
        private void AutoConnectLogic()
        {
            Log.EngineLog(LogSection.WiFiOnLogic, m_threadIdStr + "-------- STARTED AUTO --------- ");

            // The first pass skips the sleep, and each pass scans once.
            bool firstLoop = true; // Prevents double Scan on first startup
            this.m_NoSleepOnStartLogic = true;
            m_inetVerified = false;
            bool shouldBreakSleep = false;
            Engine.APListMan.ResetConAttempts();

            try
            {
                // While user didn't close the client app or decide to 
                // connect to another AP, keep trying ...
                while (!Engine.Cmm.shouldExit(this))
                {
                    if (!firstLoop)
                    {
                        // Adds a sleep at the start of this logic loop only if INET has been verified
                        // or if we are in manual mode. Otherwise we keep trying without sleeping here.
                        if ((m_inetVerified == true) || (AutoMode == false))
                        {

                            m_NoSleepOnStartLogic = false;
                            shouldBreakSleep = logicSleep(GetRefreshSleep());
                            if (Engine.Cmm.shouldExit(this))
                            {
                                break;
                            }
                        }
                    }
                    firstLoop = false;

                    // Reset logic if we got interrupted
                    if (shouldBreakSleep)
                    {
                        Log.EngineLog(LogSection.WiFiOnLogic, m_threadIdStr + "WiFiOn logic interrupted");
                        WiFiImpl.ClearWiFiCard();
                        shouldBreakSleep = false;
                        m_inetVerified = false;
                        m_numberOfTries = 0;
                        Engine.APListMan.ResetConAttempts();
                    }

                    Log.EngineLog("WiFiOnLogic:AutoConnectLogic activating RefreshAndScan"); 
                    RefreshAndScan();

                    bool isConnected = WiFiListner.Connected;
                    
                    // If there's Internet connectivity, no need to try to connect anywhere - just give notification.
                    if (m_inetVerified && isConnected != false)
                    {
                        Log.EngineLog(LogSection.WiFiOnLogic, m_threadIdStr + "Inet and connected to " + WiFiImpl.GetAssociatedSSID());
                        Engine.ClientNotifier.WiFiConnect();
                    }

                    // CP or no Internet - try a different AP - auto mode
                    else if (AutoMode == true)
                    {
                        m_inetVerified = false;

                        // Will hold the next candidate to check agains CP or INET.
                        APInfo apToCon = null;

                        // False on the first GetNextPossibleAP call in this round and true after
                        // it, passed through as is.
                        bool avoidManualScanning = false;

                        // Try else APs in CMM and read tables
                        while (!Engine.Cmm.shouldExit(this))
                        {
                            // If there is an associated AP, see if it is a CP (because connecting 
                            // through a CP is flagged as connected. We want to omit that).
                            apToCon = GetConnectedAPInfo();

                            bool inetOK = false;
                            if (apToCon != null)
                            {
                                inetOK = VerifyInternetConnection(apToCon);
                            }
                            // If no Internet, continue connecting ...
                            if (inetOK == false)
                            {
                                if (Engine.Cmm.shouldExit(this))
                                {
                                    break;
                                }

                                // Max tests reached or not inet through scan - disconnect an try connecting ...
                                m_inetVerified = false;

                                // Disconnect + connect for next AP and don't change UI
                                if (apToCon != null)
                                {
                                    // Flags the AP so GetNextPossibleAP can pass over it until its
                                    // attempts are reset.
                                    apToCon.ConAttempted = true;
                                    Log.EngineLog(LogSection.WiFiOnLogic, m_threadIdStr + "FAILED 2 connect 2 " + apToCon.Name);
                                }
                                if (Engine.Cmm.shouldExit(this))
                                {
                                    break;
                                }


                                // Get next AP to before connecting (filtered).
                                apToCon = Engine.APListMan.GetNextPossibleAP(avoidManualScanning);
                                avoidManualScanning = true; // Scanned at least once, should verify ap list.

                                // If there is an AP to connect, do it and get it's internet status.
                                if (apToCon != null)
                                {
                                    bool connected = Engine.Cmm.Connect(apToCon, this);
                                    Log.EngineLog("Con success={0}", connected);
                                    if (!connected)
                                    {
                                        // Tell the UI that we are disconnected now...
                                        Engine.ClientNotifier.WiFiDisconnect();
                                    }
                                    // Restart the inner logical loop.
                                    continue;
                                }

                                // If we can't find the next AP to connect, wait until refreshing
                                // and scanning again.
                                else
                                {
                                    Engine.ClientNotifier.WiFiDisconnect();
                                    WiFiImpl.Disconnect();
                                    // No candidates are left in this round: disconnect, count the
                                    // failure, and possibly pause.
                                    LogicLoopEnded();
                                    break;
                                }
                            }
                            else
                            {
                                Log.EngineLog("AutoConnectLogic: Internet found, inetOK={0}, m_inetVerified={1}", inetOK, m_inetVerified);
                                Engine.ClientNotifier.WiFiConnect();

                                // Check to see if we should open the browser.
                                if (this.m_ShouldOpenBrowser == true)
                                {
                                    this.m_ShouldOpenBrowser = false;
                                    Globals.OpenTelteRexWebPage();
                                }
                                // Reset sleep logic:
                                m_numberOfTries = 0;
                                m_inetVerified = true;
                            }

                            // Got Internet, or not AutoMode, return to outer logic loop
                            break;
                        }
                    }

                }// End outer loop
            }
            catch (Exception err)
            {
                Globals.CrashReport(err);
            }
            finally
            {
                Log.EngineLog(LogSection.WiFiOnLogic, m_threadIdStr + "-------- EXITED AUTO --------- ");
            }
        }

        /// <summary>
        /// Counts failed auto rounds. On the MaxCMMLoops-th round it notifies the client and turns
        /// on the pause. For example, with the value 5, rounds 1 to 4 retry at once and round 5
        /// raises AutomaticConFailed.
        /// </summary>
        private void LogicLoopEnded()
        {
            try
            {
                m_numberOfTries++;

                if (m_numberOfTries == MaxCMMLoops)			// WE Seems to be doomed
                {
                    Engine.ClientNotifier.AutomaticConFailed();
                    m_numberOfTries = 0;
                    this.m_NoSleepOnStartLogic = false; //Slow-down after failure.
                }

                if (this.m_NoSleepOnStartLogic == true)
                {
                    Log.EngineLog(LogSection.WiFiOnLogic, "No Sleep - Keep trying");
                }
                else
                {
                    // In case we haven't found any known APs yet, sleep a little less.
                    int totalAPs = Engine.APListMan.TotalAPNum;
                    // The short or long choice only changes the log text; both branches wait 3000
                    // ms, and a set m_WakeUpEvent ends the wait early.
                    bool sleepOnlyShort = (totalAPs == 0) ||
                        (Engine.APListMan.CommonCategoriesCounters[ECommonCategories.OTHER] == totalAPs);

                    try
                    {
                        if (sleepOnlyShort)
                        {
                            Log.EngineLog(LogSection.WiFiOnLogic, "Sleep for 15 seconds before trying again");
                            m_WakeUpEvent.WaitOne(3000, false);
                        }
                        else
                        {
                            Log.EngineLog(LogSection.WiFiOnLogic, "Sleep for 5 seconds before trying again");
                            m_WakeUpEvent.WaitOne(3000, false);
                        }
                    }
                    catch (Exception err)
                    {
                        Log.EngineLog("Err in LogicLoopEnded: " + err.ToString());
                    }
                }
            }
            catch (Exception err)
            {
                Globals.CrashReport(err); 
            }
        }
        #endregion

        #region Private Methods
        
        /// <summary>
        /// If WE are connected, this retreives the info of the associated,
        /// AP - otherwise returns null
        /// </summary>		
        /// <returns>Associated AP</returns>
        private APInfo GetConnectedAPInfo()
        {
            APInfo apInfo = null;
            try
            {
                if (WiFiListner.Connected == true)
                {
                    byte[] assocAP = WiFiImpl.GetAssociatedMacAddr();
                    apInfo = Engine.APListMan.FindAPInList(assocAP);
                }

                if (apInfo != null)
                {
                    Log.EngineLog(LogSection.WiFiOnLogic, m_threadIdStr + "WiFi associated 2 " + apInfo.Name);
                }
            }
            catch (Exception err)
            {
                Globals.CrashReport(err); 
            }
            return apInfo;
        }

        /// <summary>
        /// Just a sleep - for CMM loop use.
        /// </summary>
        internal int GetRefreshSleep()
        {
            if (WiFiListner.Connected || (AutoMode == false))
            {
                return SCAN_INTERVAL;
            }
            return 0;
        }

        /// <summary>
        /// Issue scan command for the AP manager.
        /// </summary>
        private void RefreshAndScan()
        {
            try
            {
                Log.EngineLog(LogSection.WiFiOnLogic, "Read Scan");
                Engine.WiFiMan.ScanNow(true);
            }
            catch (Exception err)
            {
                Globals.CrashReport(err); 
            }
        }

        /// <summary>
        /// Verify if it's a Catalina Portal.
        /// </summary>
        /// <param name="_APInfo"></param>
        /// <returns></returns>
        private bool VerifyInternetConnection(APInfo _APInfo)
        {
            // Reset before the early returns so a stale request to open the browser cannot survive
            // a failed check.
            m_ShouldOpenBrowser = false; // Reset browser popup
            if ((_APInfo == null) || !WiFiListner.Connected)
            {
                return false;
            }

            try
            {
                bool inetOK = false;

                // Check for Vendor "Hack"
                if (Vendor.Current.SkipInternetCheck(_APInfo))
                {
                    Log.EngineLog("Not activating Inet Test - assuming spot has Internet");
                    inetOK = true;
                }
                else
                {
                    Log.EngineLog(LogSection.WiFiOnLogic, m_threadIdStr + "Test For INET");
                    string name = _APInfo.Name;

                    // Check inet connection
                    Log.EngineLog(LogSection.WiFiOnLogic, "Basic Connection");
                    Engine.ClientNotifier.VerifyingAP(name);

                    inetOK = Engine.WiFiMan.TestInternet(_APInfo.Verified);

                    if (inetOK == true)
                    {
                        Log.EngineLog(LogSection.WiFiOnLogic, m_threadIdStr + "TestInternet == TRUE");
                    }
                    else
                    {
                        Log.EngineLog(LogSection.WiFiOnLogic, m_threadIdStr + "TestInternet result == FALSE");
                    }

                    Log.EngineLog(LogSection.WiFiOnLogic, "Internet is " + inetOK.ToString());
                    Engine.APListMan.APVerified(_APInfo, inetOK);

                    // If CP - abort.
                    if (Engine.WiFiMan.WasCPDetected)
                    {
                        Log.EngineLog(LogSection.WiFiOnLogic, "Found CP");
                        Engine.APListMan.APisCP(_APInfo);
                        if (Vendor.Current.StayConnectedToThisCP(_APInfo))
                        {
                            inetOK = true;
                            this.m_ShouldOpenBrowser = true;
                            Log.EngineLog(LogSection.WiFiOnLogic, "Staying connected to this CP, connected=" + inetOK.ToString());
                        }
                        else
                        {
                            return false;
                        }
                    }
                }

                // Do this if we have Internet
                if (inetOK == true)
                {
                    // Play sound
                    Engine.PlaySound();

                    if (_APInfo != null)
                    {
                        Log.EngineLog(LogSection.WiFiOnLogic, "Con Success");
                        // Clearing the flag makes a working AP a candidate again in later rounds.
                        _APInfo.ConAttempted = false;
                    }
                    else
                    {
                        Log.EngineLog(LogSection.WiFiOnLogic, "Verified Con");
                    }

                    Engine.ClientNotifier.WiFiConnect();
                    // Make sure server res is in regular state
                    Engine.ServerRes.SetActiveMode(EActiveMode.REGULAR);
                }
                _APInfo.ToLog(LogType.FILE, "After check:");
                return inetOK;
            }
            catch (Exception err)
            {
                Globals.CrashReport(err); 
            }
            return false;
        }
        #endregion

        #region  Overrides
        protected override Thread prevThread()
        {
            return WiFiOnLogic.m_prevThread;
        }

        /// <summary>
        /// Blocks in 2 s steps until the previous thread clears the slot by passing null. The
        /// handover depends on ThreadObj calling this with null when a thread ends.
        /// </summary>
        protected override void prevThread(Thread thread)
        {
            if (thread != null)
            {
                // Waiters take turns, so only one of them takes the cleared slot.
                lock (m_prevThreadLock)
                {
                    // Blocking wait on previous thread until it completes
                    while (WiFiOnLogic.m_prevThread != null)
                    {
                        Log.EngineLog(LogSection.WiFiOnLogic, "Waiting for thread to exit");
                        Globals.Sleep(2000, "WiFiOnLogic.prevThread");
                    }
                    WiFiOnLogic.m_prevThread = thread;
                }
                return;
            }
            WiFiOnLogic.m_prevThread = thread;
        }

        /// <summary>
        /// Ends the stopped thread as the next one would (prepareThread): when the service quits,
        /// nothing it does may outlive the parts Engine.Quit stops after it.
        /// </summary>
        internal static void EndPrevThread()
        {
            Thread thread = m_prevThread;
            if (thread != null)
            {
                Globals.AbortThread(thread);
                thread.Join();
            }
        }
        #endregion

        public static bool AutoMode
        {
            get { return m_AutoMode; }
            set 
            { 
                m_AutoMode = value;
                Engine.ClientNotifier.StoreAutoMode();
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics ;
using Microsoft.WindowsCE.Forms;
using Util;


namespace BelraBex
{
    /// <summary>
    /// Sends client commands to the service window by posting messages; holds the service window
    /// handle in a static, so every instance shares it.
    /// </summary>
    public class ServiceNotifier
    {
        /// <summary>
        /// 0xffff is the Windows broadcast handle: a message posted here reaches every top-level
        /// window, which is how the client finds the service before it knows its handle.
        /// </summary>
        public static IntPtr HWND_BROADCAST = new IntPtr(0xffff);
        private static IntPtr m_ServiceHWND;

        // we need to import these funcs manualy since there're not defined in the .NET CF
        [DllImport("coredll.dll")]
        internal static extern int SendMessage(IntPtr HWND, uint Msg, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// PostMessage queues the message and returns at once, so none of the commands below wait
        /// for the service to act on them.
        /// </summary>
        [DllImport("coredll.dll")]
        internal static extern int PostMessage(IntPtr HWND, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Broadcasts that this client is up and passes the listener window handle in wParam, so
        /// the service can reply to it directly. GUI and non-GUI clients use different message
        /// codes so the service can tell them apart.
        /// </summary>
        internal void NotifyServiceOfClient(bool isGUI)
        {
            // BelraBexMan.ServiceListner must already be created; Start creates it just before
            // calling this.
            if (isGUI)
                PostMessage(HWND_BROADCAST, (uint)EClientMessages.TELTEREX_CLIENT_GUI_UP_MSG, BelraBexMan.ServiceListner.Hwnd, IntPtr.Zero);
            else
                PostMessage(HWND_BROADCAST, (uint)EClientMessages.TELTEREX_CLIENT_UP_MSG, BelraBexMan.ServiceListner.Hwnd, IntPtr.Zero);
        }

        /// <summary>
        /// Records where commands go. When the service came up after this client, _SendMyHwnd is
        /// true and the client hands its own handle back, since the service missed the earlier
        /// broadcast.
        /// </summary>
        public void SetServiceHWND(IntPtr _ServiceHWND, bool _SendMyHwnd, bool isGUI)
        {
            // Until this runs, m_ServiceHWND is zero and every command posted through
            // NotifyService has no target window.
            m_ServiceHWND = _ServiceHWND;

            // The nested if binds both branches to _SendMyHwnd; with false nothing is posted.
            if (_SendMyHwnd)
                if (isGUI)
                    PostMessage(m_ServiceHWND, (uint)EClientMessages.TELTEREX_CLIENT_GUI_HWND_MSG, BelraBexMan.ServiceListner.Hwnd, IntPtr.Zero);
                else
                    PostMessage(m_ServiceHWND, (uint)EClientMessages.TELTEREX_CLIENT_HWND_MSG, BelraBexMan.ServiceListner.Hwnd, IntPtr.Zero);
        }

        public static void TurnWiFiOn()
        {
            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_TURN_WIFI_ON_MSG);
        }

        public static void TurnWiFiOff()
        {
            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_TURN_WIFI_OFF_MSG);
        }

        public static void SetAutoMode()
        {
            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_AUTU_MODE_MSG);
        }

        public static void SetManualMode()
        {
            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_MANUAL_MODE_MSG);
        }

        public static void ClearCache()
        {
            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_CLEAR_CACHE_MSG);
        }

        public static void ScanReq()
        {
            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_SCAN_REQ_MSG);
        }

        public static void ReloadParams()
        {
            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_RELOAD_PARAMS_MSG);
        }

        public static void QuitService()
        {
            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_QUIT_SERVICE_MSG);
        }

        /// <summary>
        /// Goes to the stored service handle, not the broadcast, so it reaches the service only
        /// after a service handle message has been received.
        /// </summary>
        public static void ClientHasQuit(bool isGUI)
        {
            if (isGUI)
                PostMessage(m_ServiceHWND, (uint)EClientMessages.TELTEREX_CLIENT_QUIT_GUI_CLIENT_MSG, BelraBexMan.ServiceListner.Hwnd, IntPtr.Zero);
            else
                PostMessage(m_ServiceHWND, (uint)EClientMessages.TELTEREX_CLIENT_QUIT_CLIENT_MSG, BelraBexMan.ServiceListner.Hwnd, IntPtr.Zero);
        }


        /// <summary>
        /// The MAC and password travel through the registry because a posted message carries no
        /// strings. Both values are written and the key closed before the message is posted, so the
        /// service reads them complete.
        /// </summary>
        public static void ManualConnect(string _MacAddrStr, string _Password)
        {
            RegKey regkey = new RegKey(Registry.CurrentUser, "Software\\TelteRexSrv", true);

            regkey.Set("MacAddr", _MacAddrStr);
            regkey.Set("Password", _Password);
            regkey.Close();
            // Posted only after Close so the values are committed when the service handles the
            // message.
            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_MANUAL_CONNECT_MSG);
        }

        /// <summary>
        /// Same registry hand-off as ManualConnect: the value is written first, then the service is
        /// told to read it.
        /// </summary>
        public static void RemoveFromMyApproved(string _MacAddrStr)
        {
            RegKey regkey = new RegKey(Registry.CurrentUser, "Software\\TelteRexSrv", true);
            regkey.Set("RemoveMacAddrFromApproved", _MacAddrStr);
            regkey.Close();
            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_REMOVE_MY_APPROVE_MSG);
        }

        /// <summary>
        /// Commands carry no payload: wParam is zero and lParam is 0. Any data goes through the
        /// registry beforehand.
        /// </summary>
        public static void NotifyService(BelraBex.EClientMessages _ClientMessage)
        {
            PostMessage(m_ServiceHWND, (uint)_ClientMessage, IntPtr.Zero, IntPtr.Zero);
        }


 

    }

    /// <summary>
    /// Reads state the service publishes in the registry and loads list files it writes. Init must
    /// run before any property here, or m_Regkey is null.
    /// </summary>
    public class ServiceQuery
    {
        private static RegKey m_Regkey;
        private static Dictionary<ECommonCategories, int> m_CommonCategoryCount = new Dictionary<ECommonCategories, int>();

        public static void Init()
        {
            m_Regkey = new RegKey(Registry.CurrentUser, "Software\\TelteRexSrv", true);
        }

        public static void Dispose()
        {
            m_Regkey.Close();
        }

        /// <summary>
        /// Rebuilds the count for the first four ECommonCategories values, read from values named
        /// "CommonCat" plus the enum name, e.g. "CommonCat" + the name of value 0. A missing value
        /// counts as 0.
        /// </summary>
        public static void LoadCommonCategoryCount()
        {
            // Clear is needed because Add throws on a key that already exists, so a second call
            // would fail without it.
            m_CommonCategoryCount.Clear();

            for (int i=0; i<4; i++)
            {
                ECommonCategories _Type = (ECommonCategories)i;
                string _KeyName = "CommonCat" + _Type.ToString();

                m_CommonCategoryCount.Add(_Type, m_Regkey.GetInt(_KeyName, 0));
            }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy; it changes whenever LoadCommonCategoryCount
        /// runs again.
        /// </summary>
        public static Dictionary<ECommonCategories, int> CommonCategoryCount
        {
            get
            {
                return m_CommonCategoryCount;
            }
        }

        /// <summary>
        /// Only a stored 1 means on; a missing value or any other number reads as off.
        /// </summary>
        public static bool WiFiIsOn
        {
            get
            {
                return m_Regkey.GetInt("WiFiState", 0) == 1;
            }
        }

        /// <summary>
        /// Only a stored 1 means auto mode; missing or any other value reads as manual.
        /// </summary>
        public static bool IsAutoMode
        {
            get
            {
                return m_Regkey.GetInt("AutuMode", 0) == 1;
            }
        }

        public static int LatestServiceMsg
        {
            get
            {
                return m_Regkey.GetInt("LatestMsg", 0);
            }
        }

        public static string ConnectedSSID
        {
            get
            {
                return m_Regkey.GetStr("SSID", string.Empty);
            }
        }




        /// <summary>
        /// erase connect list by scan number
        /// </summary>
        /// <param name="scanNum"></param>
        public static void EraseConnectList(int scanNum)
        {
            // -1 is the "no scan" marker, so there is no file to delete.
            if (-1 == scanNum)
            {
                return;
            }

            // build list file name
            string _ListPath = Globals.TelteRexDataPath("ConList" + scanNum.ToString());
            Globals.DeleteFile(_ListPath);
        }

        /// <summary>
        /// erase locked list by scan number
        /// </summary>
        /// <param name="scanNum"></param>
        public static void EraseLockedList(int scanNum)
        {
            if (-1 == scanNum)
            {
                return;
            }

            // build list file name
            string _ListPath = Globals.TelteRexDataPath("LockedList" + scanNum.ToString());
            Globals.DeleteFile(_ListPath);
        }

        /// <summary>
        /// erase Connected and Locked Lists
        /// </summary>
        /// <param name="scanNum"></param>
        public static void EraseLists(int scanNum)
        {
            EraseConnectList(scanNum);
            EraseLockedList(scanNum);
        }

        /// <summary>
        /// read connect list from path defined by scan number 
        /// </summary>
        /// <param name="_ListUpdater">fill list in updater</param>
        /// <param name="scanNum">ConList.{scanNum}, -1 doesn't read</param>
        /// <param name="doClear">clear list before reading?</param>
        public static void ReadConnectList(IWiFiListUpdater _ListUpdater, int scanNum, bool doClear)
        {
            ReadList("ConList", _ListUpdater, scanNum, doClear);
        }
        
        /// <summary>
        /// read locked list from path defined by scan number 
        /// </summary>
        /// <param name="_ListUpdater">fill list in updater</param>
        /// <param name="scanNum">LockedList.{scanNum}, -1 doesn't read</param>
        /// <param name="doClear">clear list before reading?</param>
        public static void ReadLockedList(IWiFiListUpdater _ListUpdater, int scanNum, bool doClear)
        {
            ReadList("LockedList", _ListUpdater, scanNum, doClear);
        }

        /// <summary>
        /// Loads one scanned list file into the updater and deletes the file afterwards, so each
        /// file can be read only once. doClear empties the list even when scanNum is -1 or the file
        /// is missing.
        /// </summary>
        private static void ReadList(string _FileName, IWiFiListUpdater _ListUpdater, int scanNum, bool doClear)
        {
            if (doClear)
            {
                // clear data
                _ListUpdater.ClearList();
            }

            // read from file
            if (-1 == scanNum)
            {
                return;
            }
            
            FileInfo _FileInfo = null;

            try
            {
                // Same naming as the erase methods: base name plus scan number, e.g.
                // "LockedList3".
                string _ListPath = Globals.TelteRexDataPath(_FileName + scanNum.ToString());
                _FileInfo = new FileInfo(_ListPath);

                if (_FileInfo.Exists)
                {
                    // Fills the updater in place from a zipped serialized file; ListUpdated is
                    // raised only after that succeeds.
                    SmartSerializer.Deserialize(_FileInfo.FullName, _ListUpdater, ESavingFlagAttribute.ZIP_SERIALIZACION, true);
                    _ListUpdater.ListUpdated();

                    // remove temp file after processing
                    Globals.DeleteFile(_FileInfo.FullName);
                }
                else
                    Log.GUILog("!* File {0} does not exist - can't load list", _FileInfo.FullName);
            }
            catch (Exception E)
            {
                // Errors are logged and swallowed, so callers cannot tell a failed load from a
                // missing file.
                Log.GUILog("!* Err loading list: {0}", E.ToString());
            }
        }
    }



    /// <summary>
    /// incoming messages to service
    /// note - when adding new client messages please:
    /// 1. found this enum with the defined HExxx values
    /// 2. found ServiceListner code and add there the required actions according the client req.
    /// </summary>
    public enum EClientMessages
    {
        /// <summary>
        /// These numbers must match the values the service expects; changing one breaks the
        /// protocol with the service.
        /// </summary>
        TELTEREX_CLIENT_UP_MSG = 20001,               // update service that the client has started 
        TELTEREX_CLIENT_HWND_MSG = 20002,                     // send the client HWND to Service
        TELTEREX_CLIENT_TURN_WIFI_ON_MSG = 20003,              // turn on the WiFi card
        TELTEREX_CLIENT_TURN_WIFI_OFF_MSG = 20004,             // turn off the WiFi card
        TELTEREX_CLIENT_REMOVE_MY_APPROVE_MSG = 20005,         // remove MAC address from approved list
        TELTEREX_CLIENT_SCAN_REQ_MSG = 20007,                 // client request to do scan
        TELTEREX_CLIENT_AUTU_MODE_MSG = 20008,                // set TelteRex client to autu mode
        TELTEREX_CLIENT_MANUAL_MODE_MSG = 20009,               // set TelteRex client to manual mode
        TELTEREX_CLIENT_CLEAR_CACHE_MSG = 20010,               // clear the cach that is sent to client
        TELTEREX_CLIENT_RELOAD_PARAMS_MSG = 20013,              // re-read parmeters, needed when Power Management changes
        TELTEREX_CLIENT_DEVICE_WOKE_MSG = 20014,                // Device woke from Power Down
        TELTEREX_CLIENT_SERVER_LOGIN_MSG = 20015,              // login to the server
        TELTEREX_CLIENT_MANUAL_CONNECT_MSG = 20016,           // connect to SSID with password
        TELTEREX_CLIENT_QUIT_SERVICE_MSG = 20017,              // request service to shut down
        TELTEREX_CLIENT_QUIT_CLIENT_MSG = 20018,               // inform the service that the client is no longer alive
        TELTEREX_CLIENT_GUI_UP_MSG = 20019,               // update service that the client has started 
        TELTEREX_CLIENT_GUI_HWND_MSG = 20020,                     // send the client HWND to Service
        TELTEREX_CLIENT_QUIT_GUI_CLIENT_MSG = 20021,               // inform the service that the client is no longer alive
    }


    /// <summary>
    /// incoming messages to Client Dalegate
    /// note - when adding new client messages please:
    /// 1. found this enum with the defined HExxx values
    /// 2. found ServiceListner code and add there the required actions according the client req.
    /// </summary>
    public enum EServiceMessages
    {
        /// <summary>
        /// These values must match what the service posts; WndProc casts m.Msg to this enum
        /// directly.
        /// </summary>
        TELTEREX_SERVICE_UP_MSG = 10001,              // update client that the service has started 
        TELTEREX_SERVICE_HWND_MSG = 10002,                    // send the service HWND to Client
        TELTEREX_SERVICE_TERMINATED_MSG = 10003,              // inform the client that the serivice is terminated
        TELTEREX_SERVICE_SEEK_DONE_MSG = 10004,               // inform the client that the seek is done
        TELTEREX_SERVICE_CACHE_UPDATE_MSG = 10005,            // inform the client that the MyApproved list was updated
        TELTEREX_SERVICE_WIFI_OFF_MSG = 10006,                // inform the client that the TELTEREX_SERVICE_WIFI_OFF_MSG
        TELTEREX_SERVICE_WIFI_ON_MSG = 10007,                 // inform the client that the TELTEREX_SERVICE_WIFI_ON_MSG
        TELTEREX_SERVICE_WIFI_DISCONNECT_MSG = 10008,         // inform the client that the TELTEREX_SERVICE_WIFI_DISCONNECT_MSG
        TELTEREX_SERVICE_WIFI_CONNECT_MSG = 10009,            // inform the client that the TELTEREX_SERVICE_WIFI_CONNECT_MSG
        TELTEREX_SERVICE_SCAN_UPDATED_MSG = 10010,            // inform the client that a scan was performed
        TELTEREX_SERVICE_AUTO_CONNECT_FAILED_MSG = 10013,     // inform the client that an automatic connection failed
        TELTEREX_SERVICE_TRYING_TO_CONNECT_MSG = 10015,       // inform the client that it is trying to connect
        TELTEREX_SERVICE_WIFI_ASSOCIATE_MSG = 10017,          // inform the client that the TELTEREX_SERVICE_WIFI_CONNECT_ASSOC_MSG
        TELTEREX_SERVICE_VERIFYING_AP_MSG = 10018,            // inform the client that it is trying to verify
        TELTEREX_SERVICE_MAN_CONNECT_FAILED_MSG = 10020,      // inform the client that a manual connection failed
        TELTEREX_SERVICE_DEBUG_LOG_MSG = 10021,               // read from debugger buffer
        TELTEREX_SERVICE_VERSION_UPDATE = 10022,              // new version has been downloaded
        TELTEREX_SERVICE_CLIENT_REG_RES_MSG = 10200,  // registration has been succeeded
        TELTEREX_SERVICE_LOGIN_RES_MSG = 10201,               // login to the server has been succeeded
        TELTEREX_SERVICE_TOPLOGY_RES_MSG = 10202,             // error accured and TELTEREX_SERVER_TOPOLOGY_RESULT_MSG will not be sent
    }

    /// <summary>
    /// list of callbacks the client will process from the service
    /// </summary>
    public interface IWiFiEvents
    {
        void ScanUpdated(int scanNum);					  // a scan was performed  
        void WiFiOff();                                   // WiFi is off          
        void WiFiOn();                                    // WiFi is on (by user) 
        void WiFiDisconnect();						      // card is disconnected          
        void WiFiConnect();						          // card is connected          
        void CacheUpdated();								 // cache was updated         
        void AutomaticConFailed();                        // automatic connection failed 
        void SeekModeDone();                              // manual seek mode is over    
        void ServiceTerminated();                         // service is terminated       
        void TryingToConnect(string _SSID);					 // trying to connect 
        void WiFiAssociated(string _SSID);					// associated 
        void VerifyingAP(string _SSID);						 // start verification 
        void ManualConFailed(string _SSID);					 // manual connection failed 
        void DisplayLog(string _Log, LogType _LogType);  // display log
        void VersionUpdate(string updateFilePath);          // new version downloaded
        void ServiceIsUp();
        void ServerReg();
        void ServerLogin();
        void ServerTopo();
    }
    /// <summary>
    /// objects that will implement this interface must run in the client 
    /// and will be updated by client msgs
    /// </summary>
    public interface IWiFiListUpdater : IObjCreator
    {
        void ListUpdated();
        void ClearList();
    }

    /// <summary>
    /// Entry point: makes sure the watchdog process runs, then sets up the listener, notifier and
    /// registry reader.
    /// </summary>
    public class BelraBexMan
    {
        private static ServiceListner m_ServiceListner;
        private static ServiceNotifier m_ServiceNotifier;
        private static ServiceQuery m_ServiceQuery;

        [DllImport("win.dll", EntryPoint = "IsProcRunning")]		// get access to IsProcRunning() 
        public static extern int IsProcRunning(string _APName);		// in win.dll  

        /// <summary>
        /// Returns false only when the watchdog had to be launched and the launch threw; in that
        /// case nothing is created and the other members stay null.
        /// </summary>
        public static bool Start(IWiFiEvents _WiFiEvents, bool _IsDebug, bool isGUI)
        {
            Process proc = null;
            bool _SuccessRun = true;

            // A result of 0 from IsProcRunning is taken to mean not running; any other value skips
            // the launch.
            if (0 == IsProcRunning("ElmeNix.exe"))
            {
                string _ElmeNixPath = Globals.TelteRexPath("ElmeNix.exe");

                try
                {
                    proc = Process.Start(_ElmeNixPath, string.Empty);
                    // Only the local Process handle is released here; the started process keeps
                    // running.
                    proc.Dispose();
                }
                catch (System.Exception E)
                {
                    _SuccessRun = false;
                    Log.GUILog("!*{0}",E.Message);
                }
            }

            if (_SuccessRun)
            {
                // The listener must exist before NotifyServiceOfClient, because that call sends
                // the listener's window handle.
                m_ServiceListner = new ServiceListner();
                m_ServiceNotifier = new ServiceNotifier();
                m_ServiceQuery = new ServiceQuery();

                m_ServiceNotifier.NotifyServiceOfClient(isGUI);            // update the service that the client is up                 

                // Events the service sends before this registers would reach m_WiFiEvents while it
                // is still null.
                m_ServiceListner.RegisterClient(_WiFiEvents, _IsDebug, isGUI);

                // ServiceQuery is used through its static members, so the instance created above
                // does not hold this state.
                ServiceQuery.Init();
            }

            return _SuccessRun;
        }

        /// <summary>
        /// Closes the registry keys and the listener window; the service is left as it is.
        /// </summary>
        public static void Stop()
        {
            ServiceQuery.Dispose();
            m_ServiceListner.UnregisterClient();
        }

        internal static ServiceListner ServiceListner
        {
            get { return m_ServiceListner; }
        }

        internal static ServiceNotifier ServiceNotifier
        {
            get { return m_ServiceNotifier; }
        }

        internal static ServiceQuery ServiceQuery
        {
            get { return m_ServiceQuery; }
        }

    }


    /// <summary>
    /// Hidden message window that receives service notifications and forwards them to the client
    /// callbacks.
    /// </summary>
    class ServiceListner : MessageWindow
    {
        private RegKey m_Regkey;
        private bool m_ClientInDebugMode;
        private bool m_isGUIClient;
        private IWiFiEvents m_WiFiEvents;

        /// <summary>
        /// Opens its own registry key so WndProc can read the SSID and update path the service
        /// leaves there.
        /// </summary>
        public void RegisterClient(IWiFiEvents _WiFiEvents, bool _ClientInDebugMode, bool isGUIClient)
        {
            m_ClientInDebugMode = _ClientInDebugMode;
            m_isGUIClient = isGUIClient;
            
            m_WiFiEvents = _WiFiEvents;
            m_Regkey = new RegKey(Registry.CurrentUser, "Software\\TelteRexSrv", true);
        }

        /// <summary>
        /// Closes the window, so no message reaches WndProc any more, then the key RegisterClient
        /// opened.
        /// </summary>
        public void UnregisterClient()
        {
            Dispose();
            m_Regkey.Close();
        }

      
                

        /// <summary>
        /// Messages are handled only after the notifier exists, so service handle messages that
        /// arrive before Start creates it are passed to the base class without being recorded.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            string _CommentStr = string.Empty;

            // debug code
            if (m.Msg != (int)EServiceMessages.TELTEREX_SERVICE_DEBUG_LOG_MSG)
                Log.GUILog("{0}",((EServiceMessages)m.Msg).ToString());

            if (BelraBexMan.ServiceNotifier != null)
            {
                // If this is notification of service
                switch ((EServiceMessages)m.Msg)
                {
                    // The service announces itself with its handle in wParam; the client answers
                    // with its own handle.
                    case EServiceMessages.TELTEREX_SERVICE_UP_MSG:
                        BelraBexMan.ServiceNotifier.SetServiceHWND(m.WParam, true, this.m_isGUIClient); // send service my HWND (because the service came up now after me)
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_HWND_MSG:
                        BelraBexMan.ServiceNotifier.SetServiceHWND(m.WParam, false, this.m_isGUIClient); // save service HWND
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_TERMINATED_MSG:
                        m_WiFiEvents.ServiceTerminated();		// inform the client that the service is terminated
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_SEEK_DONE_MSG:
                        m_WiFiEvents.SeekModeDone();              // inform the client that the seek is done
                        break;

                    // Cache updates reach the client only in debug mode.
                    case EServiceMessages.TELTEREX_SERVICE_CACHE_UPDATE_MSG:
                        if (m_ClientInDebugMode)
                        { 
                            m_WiFiEvents.CacheUpdated();			// inform the client that the cache was updates
                        }                                      
                        break;
                    
                    case EServiceMessages.TELTEREX_SERVICE_WIFI_OFF_MSG:
                        m_WiFiEvents.WiFiOff();					// inform the client that the WiFi is off
                        break;
                    
                    case EServiceMessages.TELTEREX_SERVICE_WIFI_ON_MSG:  
                        m_WiFiEvents.WiFiOn();					// inform the client that the WiFi is on
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_WIFI_DISCONNECT_MSG:
                        m_WiFiEvents.WiFiDisconnect();                // inform the client that the WiFi is disconnected
                        break;
                    
                    case EServiceMessages.TELTEREX_SERVICE_WIFI_CONNECT_MSG:
                        m_WiFiEvents.WiFiConnect();					// inform the client that the WiFi is connected
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_SCAN_UPDATED_MSG:
                        // lParam carries the scan number used to name the list files, e.g. 3
                        // selects "ConList3".
                        m_WiFiEvents.ScanUpdated((int)m.LParam);	// inform the client that the scan is done
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_AUTO_CONNECT_FAILED_MSG:
                        m_WiFiEvents.AutomaticConFailed();			// inform the client that an automatic connection failed to start
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_TRYING_TO_CONNECT_MSG:
                        // String details come from the registry "SSID" value because messages
                        // carry only integers.
                        m_WiFiEvents.TryingToConnect(m_Regkey.GetStr("SSID"));				// inform the client that it is trying to connect to SSID
                        break;
				
				    case EServiceMessages.TELTEREX_SERVICE_WIFI_ASSOCIATE_MSG:
                        m_WiFiEvents.WiFiAssociated(m_Regkey.GetStr("SSID"));	// inform the client that it is associate to SSID
                        break;
                    
                    case EServiceMessages.TELTEREX_SERVICE_VERIFYING_AP_MSG:
                        m_WiFiEvents.VerifyingAP(m_Regkey.GetStr("SSID"));	// inform the client that it is verifying SSID
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_MAN_CONNECT_FAILED_MSG:
                        m_WiFiEvents.ManualConFailed(m_Regkey.GetStr("SSID"));			// inform the client that a manual connection failed
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_DEBUG_LOG_MSG:
                        if (m_ClientInDebugMode)
                        { 
                            // lParam selects the log type; it is narrowed to a byte before the
                            // cast to LogType.
                            ReadLog((LogType)(byte)(int)m.LParam);
                        }
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_VERSION_UPDATE:
                        // Keeping the path in _CommentStr also makes it appear on the status line
                        // below.
                        _CommentStr = m_Regkey.GetStr("UpdatePath");
                        m_WiFiEvents.VersionUpdate(_CommentStr);                    // inform the client a new version has arrived
                        break;

                    // results from REST methods
                    case EServiceMessages.TELTEREX_SERVICE_CLIENT_REG_RES_MSG:
                        m_WiFiEvents.ServerReg();                                   // inform client of the registration result
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_LOGIN_RES_MSG:
                        m_WiFiEvents.ServerLogin();                                 // inform client of the login result
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_TOPLOGY_RES_MSG:
                        m_WiFiEvents.ServerTopo();                                  // inform client of the topology result
                        break;
                }
            }


            // update comment on service status line
            if (false == string.IsNullOrEmpty(_CommentStr))
            {
                Log.GUILog("p:{0}", _CommentStr);
            }

            // call base
            base.WndProc(ref m);
        }

        /// <summary>
        /// read log and send client regardless if. We block transmittion in sender side
        /// </summary>
        void ReadLog(LogType _LogType)
        {
            while (true)
            {
                string _Log = string.Empty;

                if (_LogType == LogType.LogType_UDP)
                {
                    _Log = Log.ReadLog(LogType.LogType_UDP);
                }
                else
                {
                    _Log = Log.ReadLog(LogType.LogType_SERIAL);
                }

                // null and the empty string both end the loop; neither is passed to DisplayLog.
                if (_Log == null)
                {
                    break;
                }

                if (_Log == string.Empty)
                {
                    return;
                }

                m_WiFiEvents.DisplayLog(_Log, _LogType);
            }
        }


    }

}

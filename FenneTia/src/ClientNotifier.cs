/*
 * Keeps a list of client window handles and posts service events to each of them as window
 * messages. Before each post, it writes the matching state (SSID, latest message, WiFi state, scan
 * totals, update path, auto mode) under one HKCU key. The constructor wipes stale connection
 * values, Start records the adapter state, and Stop deletes every value and then closes the key;
 * event methods are meant to run between Start and Stop. Registry writes drop
 * RegKeyClosedException silently, and other exceptions go to Globals.CrashReport. The client list
 * is guarded by locking it, and the GUI counter and auto-failure latch are plain fields.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using Util;
using Microsoft.Win32;
using Prot;
using Prot.Reports;
using Comm;

namespace FenneTia 
{
	/// <summary>
	/// Tells client windows about service state by posted messages and mirrors key state in the
	/// registry for clients that start later.
	/// </summary>
	internal class ClientNotifier : Util.ILogEvents
	{
        /// <summary>
        /// Broadcast handle: the message reaches every top-level window, not just registered
        /// clients.
        /// </summary>
        public static IntPtr HWND_BROADCAST = new IntPtr(0xFFFF);

        [DllImport("coredll.dll")]
        private static extern int SendMessage(IntPtr HWND, uint Msg, IntPtr wParam, IntPtr lParam);     
        /// <summary>
        /// PostMessage from coredll.dll queues the message and returns at once; its result is
        /// ignored everywhere in this class.
        /// </summary>
        [DllImport("coredll.dll")]
        private static extern int PostMessage(IntPtr HWND, uint Msg, IntPtr wParam, IntPtr lParam); 

        /// <summary>
        /// Opened on HKEY_CURRENT_USER in the constructor and closed only by Stop; the writers
        /// catch RegKeyClosedException and lose that write.
        /// </summary>
        private RegKey      m_Regkey;
        /// <summary>
        /// Holds boxed IntPtr window handles; every read or change takes a lock on this list.
        /// </summary>
        private ArrayList   m_Clients;
        /// <summary>
        /// Latch that limits the auto-connect failure message to one post until something resets
        /// it.
        /// </summary>
        private bool        m_autoFailureAlreadySent;
        //Counts the number of clients that show FenneTia GUI
        private int         m_NumGUIClients;

        public ClientNotifier()
		{
			try 
            {
                // Ten is only the starting capacity; the list grows as more windows register.
                m_Clients = new System.Collections.ArrayList(10);
                m_Regkey = new RegKey(Registry.CurrentUser, "Software\\TelteRexSrv", true);
                // Stale SSID and last message from a previous run are wiped so clients do not show
                // an old connection.
                ClearOldConnectStates();
			} 
            catch (RegKeyClosedException) 
            {
            }
            catch (Exception e)
            {
                // If construction fails here, the object still exists, but m_Regkey or m_Clients
                // may be unset for later calls.
                Globals.CrashReport(e);
            }
        }
        /// <summary>
        /// Records the adapter state so that a client starting later can read it. Only
        /// RegKeyClosedException is caught, so any other failure reaches the caller.
        /// </summary>
        public void Start()
        {
            try 
            {
                if (WiFiListner.WiFiOn) 
                {
                    m_Regkey.Set("WiFiState", 1);
                } 
                else 
                {
                    m_Regkey.Set("WiFiState", 0);
                }
            } catch (RegKeyClosedException) {
            } 
        }
        public void Stop() 
        {
			try 
            {
                // Must run before Close, because every delete in ClearAll needs the key open.
                ClearAll();
                m_Regkey.Close();
			} 
            catch (RegKeyClosedException) 
            {
            }
            catch (Exception e)
            {
                Globals.CrashReport(e);
            }
        }

        /// <summary>
        /// Broadcasts to every top-level window rather than to m_Clients, with the listener's
        /// window handle in wParam so that any window can register back.
        /// </summary>
        internal void NotifyClientsOfService()
        {
            PostMessage(HWND_BROADCAST, (uint)EServiceMessages.TELTEREX_SERVICE_UP_MSG, Engine.ClientListner.Hwnd, IntPtr.Zero);
        }

        private void NotifyClients(EServiceMessages _EServiceMessages) 
        {
            NotifyClients(_EServiceMessages, 0);
        }

        /// <summary>
        /// Every notification ends here. wParam is always zero, and lParam carries the value: a
        /// scan list number, a log type, 1 or 0 for success, a status code or a user count.
        /// </summary>
        private void NotifyClients(EServiceMessages _EServiceMessages, long _lParam) 
        {
            try
            {
                // Posting instead of sending keeps the service from blocking on a hung client
                // window.
                lock (m_Clients) 
                {
                    // The debug-log message is not logged, so that reporting a log entry does not
                    // itself write another entry.
                    if (_EServiceMessages != EServiceMessages.TELTEREX_SERVICE_DEBUG_LOG_MSG)
                        Log.EngineLog("Sending {0}, param={1}", _EServiceMessages, _lParam);
                    foreach (IntPtr clientHwnd in m_Clients) 
                    {
                        PostMessage(clientHwnd, (uint)_EServiceMessages, IntPtr.Zero, (IntPtr)_lParam);
                    }
                }
            } 
            catch (Exception e) 
            {
                Globals.CrashReport(e);
            }
        }
        public bool HasGUIClients
        {
            get
            {
                // Only fullGUIClient registrations change this count, so windows added without
                // that flag do not count.
                return (m_NumGUIClients != 0);
            }
        }
        /// <summary>
        /// For a new handle, the listener's own handle is posted first if asked, and the window is
        /// then added. The post happens inside the lock, so it reaches the window before any
        /// broadcast that follows.
        /// </summary>
        public void AddClient(IntPtr _ClientHwnd, bool _SendMyHwnd, bool fullGUIClient) 
        {
            try 
            {
                lock(m_Clients) 
                {
                    // Duplicate registrations are ignored, so each window gets at most one copy of
                    // every message.
                    if (!m_Clients.Contains(_ClientHwnd)) 
                    {
                        if (_SendMyHwnd) 
                        {
                            PostMessage(_ClientHwnd, (uint)EServiceMessages.TELTEREX_SERVICE_HWND_MSG, 
                                Engine.ClientListner.Hwnd, IntPtr.Zero);
                        }
                        m_Clients.Add(_ClientHwnd);
                    }
                }
                // Counted even when the window was already registered; the auto-failure latch is
                // reset so the new GUI can hear the next failure.
                if(fullGUIClient)
                {
                    m_autoFailureAlreadySent = false;
                    m_NumGUIClients++;
                    if (WiFiListner.WiFiOn)
                    {
                        // Pushes the current scan list so that a newly added GUI sees networks
                        // without waiting for the next scan.
                        Engine.APListMan.NotifyGUIScanUpdate();
                    }
                }
            } 
            catch (Exception e) 
            {
                Globals.CrashReport(e);
            }
        }

        public void RemoveClient(IntPtr _ClientHwnd, bool guiCLient) 
        {
            try 
            {
                lock(m_Clients) 
                {
                    // Removing a handle that was never added changes nothing.
                    m_Clients.Remove(_ClientHwnd);
                }
                // The count never goes below zero even if a GUI client is removed twice.
                if (guiCLient && (0 != m_NumGUIClients))
                {
                    m_NumGUIClients--;
                    m_autoFailureAlreadySent = false;
                }
            } 
            catch (Exception e) 
            {
                Globals.CrashReport(e);
            }
        }

        /// <summary>
        /// ServiceTerminated, SeekModeDone and CacheUpdated post with lParam 0 and write nothing to
        /// the registry.
        /// </summary>
        public void ServiceTerminated() 
        {
            NotifyClients(EServiceMessages.TELTEREX_SERVICE_TERMINATED_MSG);
        }
        public void SeekModeDone() 
        {
            NotifyClients(EServiceMessages.TELTEREX_SERVICE_SEEK_DONE_MSG);
        }
        public void CacheUpdated() 
        {
            NotifyClients(EServiceMessages.TELTEREX_SERVICE_CACHE_UPDATE_MSG);
        }

        /// <summary>
        /// Order matters: the latch, the connection values and the scan totals are cleared, and
        /// WiFiState is set to 0 before the post, so a client reading on receipt sees the off
        /// state. If the key is closed, the Set throws and the post is skipped.
        /// </summary>
        public void WiFiOff() 
        {
            try 
            {
                m_autoFailureAlreadySent = false;
                ClearOldConnectStates();
                ClearScanTotals();
                m_Regkey.Set("WiFiState", 0);
                NotifyClients(EServiceMessages.TELTEREX_SERVICE_WIFI_OFF_MSG);
			} 
            catch (RegKeyClosedException) 
            {
            }
            catch (Exception e)
            {
                Globals.CrashReport(e);
            }
        }
        public void WiFiOn() 
        {
            try 
            {
                // Old SSID and LatestMsg are cleared, so a client that has just been told WiFi is
                // on does not show a connection from before.
                ClearOldConnectStates();
                m_Regkey.Set("WiFiState", 1);
                NotifyClients(EServiceMessages.TELTEREX_SERVICE_WIFI_ON_MSG);
			} 
            catch (RegKeyClosedException) 
            {
            }
            catch (Exception e)
            {
                Globals.CrashReport(e);
            }
        }
        /// <summary>
        /// The SSID value is left in place; only LatestMsg shows that the connection dropped.
        /// </summary>
        public void WiFiDisconnect() 
        {
            try 
            {
                // Written before the broadcast so a client reacting to the message reads the
                // matching registry state.
                m_Regkey.Set("LatestMsg", (int)EServiceMessages.TELTEREX_SERVICE_WIFI_DISCONNECT_MSG);
                NotifyClients(EServiceMessages.TELTEREX_SERVICE_WIFI_DISCONNECT_MSG);
            } 
            catch (RegKeyClosedException) 
            {
            }
            catch (Exception e)
            {
                Globals.CrashReport(e);
            }
        }
        public void ScanUpdated(int scanListNum) 
        {
            try 
            {
                // StoreScanTotals handles its own exceptions, so the post still happens when the
                // registry write fails.
                StoreScanTotals();
                NotifyClients(EServiceMessages.TELTEREX_SERVICE_SCAN_UPDATED_MSG, scanListNum);
            } 
            catch (Exception e)
            {
                Globals.CrashReport(e);
            }
        }
        public void NotifyVersionUpdate()
        {
            try 
            {
                // Only the file name of the update path is kept and resolved under the TelteRex
                // directory, and clients read that path from UpdatePath.
                string updateToFile = Globals.TelteRexPath(Path.GetFileName(BaseParams.Update.Path));
                m_Regkey.Set("UpdatePath", updateToFile);
                NotifyClients(EServiceMessages.TELTEREX_SERVICE_VERSION_UPDATE);
            } 
            catch (RegKeyClosedException) 
            {
            }
            catch (Exception e)
            {
                Globals.CrashReport(e);
            }
        }
        public void WiFiConnect() 
        {
            try 
            {
                // The SSID comes from the adapter's current association, not from a caller
                // argument.
                StoreConnectedSSID();
                m_Regkey.Set("LatestMsg", (int)EServiceMessages.TELTEREX_SERVICE_WIFI_CONNECT_MSG);
                NotifyClients(EServiceMessages.TELTEREX_SERVICE_WIFI_CONNECT_MSG);
            } 
            catch (RegKeyClosedException) 
            {
            }
            catch (Exception e)
            {
                Globals.CrashReport(e);
            }
        }
        public void AutomaticConFailed() 
        {
            // Sent once until WiFi goes off, a GUI client joins or leaves, or ResetAutoConFailure
            // clears the latch.
            if(!m_autoFailureAlreadySent)
            {
                m_autoFailureAlreadySent = true;
                NotifyClients(EServiceMessages.TELTEREX_SERVICE_AUTO_CONNECT_FAILED_MSG);
            }
        }
        /// <summary>
        /// TryingToConnect, WiFiAssociated and VerifyingAP each write the SSID, then LatestMsg,
        /// then post, so the registry already matches when the message arrives.
        /// </summary>
        public void TryingToConnect(string _SSID) 
        {
            try 
            {
                m_Regkey.Set("SSID", _SSID);
                m_Regkey.Set("LatestMsg", (int)EServiceMessages.TELTEREX_SERVICE_TRYING_TO_CONNECT_MSG);
                NotifyClients(EServiceMessages.TELTEREX_SERVICE_TRYING_TO_CONNECT_MSG);
            } 
            catch (RegKeyClosedException) 
            {
            }
            catch (Exception e)
            {
                Globals.CrashReport(e);
            }
        }
        public void WiFiAssociated(string _SSID) 
        {
            try 
            {
                m_Regkey.Set("SSID", _SSID);
                m_Regkey.Set("LatestMsg", (int)EServiceMessages.TELTEREX_SERVICE_WIFI_ASSOCIATE_MSG);
                NotifyClients(EServiceMessages.TELTEREX_SERVICE_WIFI_ASSOCIATE_MSG);
            } 
            catch (RegKeyClosedException) 
            {
            }
            catch (Exception e)
            {
                Globals.CrashReport(e);
            }
        }
        public void VerifyingAP(string _SSID) 
        {
            try 
            {
                m_Regkey.Set("SSID", _SSID);
                m_Regkey.Set("LatestMsg", (int)EServiceMessages.TELTEREX_SERVICE_VERIFYING_AP_MSG);
                NotifyClients(EServiceMessages.TELTEREX_SERVICE_VERIFYING_AP_MSG);
            } 
            catch (RegKeyClosedException) 
            {
            }
            catch (Exception e)
            {
                Globals.CrashReport(e);
            }
        }

        public void ManualConFailed(string _SSID) 
        {
            try 
            {
                // With WiFi off, nothing is written or posted for a manual failure.
                if(WiFiListner.WiFiOn) 
                {
                    if (_SSID == null) 
                    {
                        // Null is replaced with an empty string before it is written to the
                        // registry.
                        _SSID = "";
                    }
                    m_Regkey.Set("SSID", _SSID);
                    m_Regkey.Set("LatestMsg", (int)EServiceMessages.TELTEREX_SERVICE_MAN_CONNECT_FAILED_MSG);
                    NotifyClients(EServiceMessages.TELTEREX_SERVICE_MAN_CONNECT_FAILED_MSG);
                }
            } 
            catch (RegKeyClosedException) 
            {
            }
            catch (Exception e)
            {
                Globals.CrashReport(e);
            }
        }

        public void DebugLogAdded(LogType _LogType) 
        {
            // The log type is cast to uint and then widened to the long parameter, so its value is
            // passed unchanged in lParam.
            NotifyClients(EServiceMessages.TELTEREX_SERVICE_DEBUG_LOG_MSG, (uint)_LogType);
        }

        public void ClientRegRes(bool _Success) 
        {
            // Success becomes lParam 1 and failure becomes 0.
            NotifyClients(EServiceMessages.TELTEREX_SERVICE_CLIENT_REG_RES_MSG, Bool2Int(_Success));
        }
        public void LoginRes(Prot.Enums.ECStatus _ECStatus) 
        {
            NotifyClients(EServiceMessages.TELTEREX_SERVICE_LOGIN_RES_MSG, (uint)_ECStatus);

        }
        public void TopologyRes(Int16 _NumUsrsOnSpot)
        {
            // The Int16 count widens to long; a count of 3 users is posted as lParam 3.
            NotifyClients(EServiceMessages.TELTEREX_SERVICE_TOPLOGY_RES_MSG, _NumUsrsOnSpot);
        }
        public void StoreAutoMode() 
        {
            try 
            {
                // The value name "AutuMode" must stay exactly as written, because ClearAll deletes
                // the same name.
                m_Regkey.Set("AutuMode", Bool2Int(WiFiOnLogic.AutoMode));
            } 
            catch (RegKeyClosedException) 
            {
            }
            catch (Exception e)
            {
                Globals.CrashReport(e);
            }
        }
        private void ClearOldConnectStates() 
        {
            try 
            {
                // SSID is deleted, while LatestMsg is set to 0 rather than deleted, so a reader
                // finds 0 when there is no current message.
                m_Regkey.DeleteValue("SSID");
                m_Regkey.Set("LatestMsg", 0);
            } 
            catch (RegKeyClosedException) 
            {
            }
            catch (Exception e)
            {
                Globals.CrashReport(e);
            }
        }

        public void ResetAutoConFailure()
        {
            m_autoFailureAlreadySent = false;
        }

        private void ClearScanTotals()
        {
            try 
            {
                // Four categories, 0 through 3; value names are "CommonCat" plus the enum name,
                // matching StoreScanTotals.
                for (int ii = 0; ii < 4; ii++) 
                {
                    // For example, category 2 becomes value name "CommonCat" followed by that enum
                    // member's name.
                    ECommonCategories category = (ECommonCategories)ii;
                    string valName = "CommonCat" + category.ToString();
                    m_Regkey.DeleteValue(valName);
                }
            } 
            catch (RegKeyClosedException) 
            {
            }
            catch (Exception e)
            {
                Globals.CrashReport(e);
            }
        }
        private void ClearAll() 
        {
            try 
            {
                // Both helpers catch their own exceptions, so their failures do not stop the
                // deletes below.
                ClearOldConnectStates();
                ClearScanTotals();
                // These six deletes share one try block, so the first exception skips the
                // remaining ones.
                m_Regkey.DeleteValue("AutuMode");
                m_Regkey.DeleteValue("MacAddr");
                m_Regkey.DeleteValue("Password");
                m_Regkey.DeleteValue("UserName");
                m_Regkey.DeleteValue("UserPassword");
                m_Regkey.DeleteValue("WiFiState");
            } 
            catch (RegKeyClosedException) 
            {
            }
            catch (Exception e)
            {
                Globals.CrashReport(e);
            }
        }
        /// <summary>
        /// Public so that callers other than WiFiConnect can refresh the stored SSID from the
        /// adapter.
        /// </summary>
        public void StoreConnectedSSID() 
        {
            try 
            {
                m_Regkey.Set("SSID", WiFiImpl.GetAssociatedSSID());
            } 
            catch (RegKeyClosedException) 
            {
            }
            catch (Exception e)
            {
                Globals.CrashReport(e);
            }
        }

        private void StoreScanTotals()
        {
            try 
            {
                for (int ii = 0; ii < 4; ii++) 
                {
                    ECommonCategories category = (ECommonCategories)ii;
                    string valName = "CommonCat" + category.ToString();
                    // Each value is that category's counter from the access point list at the
                    // moment of the scan; ClearScanTotals removes the same four names.
                    m_Regkey.Set(valName, Engine.APListMan.CommonCategoriesCounters[category]);
                }
            } 
            catch (RegKeyClosedException) 
            {
            }
            catch (Exception e)
            {
                Globals.CrashReport(e);
            }
        }
        private static int Bool2Int(bool _BoolVal) 
        {
            // Registry values and message parameters carry flags as 1 or 0.
            return (_BoolVal) ? 1 : 0;
        }


    }
}

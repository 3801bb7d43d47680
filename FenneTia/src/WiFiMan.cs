/*
 * Drives the Wi-Fi side of the engine: it scans through WiFiImpl and rebuilds the AP list,
 * connects to a chosen access point, and decides whether the link reaches the internet. Connect
 * records the AP in m_ConnReq, and HandleConRequest then picks a password or an open connect.
 * TestInternet probes the configured sites, the first synchronously and the rest through the
 * IAsyncResult overload. AnalyzeRespone sorts each reply into its RequestState and signals
 * m_FoundInternetEvent. The calling thread waits on that event, then reads the states in site
 * order, and stopInetTest can end the test early with false.
 */
#region Using Directives

using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Net.Sockets;
using System.Net;
using Util;
using Comm;
using Prot;
using Prot.Reports;
using Prot.ServerObjs.Req;

#endregion

namespace FenneTia
{
    internal sealed class WiFiMan
    {
        // ==============================
        // Inner Objects
        // ==============================

        private class RequestState
        {
            // Data
            public readonly string m_WebSite;
            /// <summary>
            /// Per-site probe state: the request of the current test, plus the two outcomes
            /// AnalyzeRespone sets: Verified for a genuine 200 reply, and Captive for a 302 or a
            /// wrong body.
            /// </summary>
            public HttpWebRequest m_Request;
            public bool m_Verified;
            public bool m_Captive;


            public RequestState(string _WebSite)
            {
                m_WebSite = _WebSite;
            }

            /// <summary>
            /// Called for a site as it is probed, so flags left from an earlier test run are
            /// cleared before the new request reports.
            /// </summary>
            public void Init(HttpWebRequest _Request)
            {
                m_Request = _Request;
                m_Verified = false;
                m_Captive = false;
            }
        }



        // ==============================
        // Constants Area
        // ==============================
        // Web service access data
        private string[] m_WebSites = BaseParams.InitCfg.InternetCheckWebSites;
        /// <summary>
        /// The first configured site must return this text in its body for a 200 reply to count as
        /// internet.
        /// </summary>
        private const string MagicString = "makat shemesh 4";
        /// <summary>
        /// HttpWebRequest timeouts in milliseconds: 10 seconds for unverified spots and 15 seconds
        /// for verified ones.
        /// </summary>
        private const int ShortHttpTimeout = 10000;
        private const int LongHttpTimeout = 15000;

        // ==============================
        // Members Area
        // ==============================
        /// <summary>
        /// Members for HTTP request 
        /// </summary>
        private HttpWebRequest[] m_InetTstReq;
                
        /// <summary>
        /// Last connection request
        /// </summary>
        private RequestState[] m_RequestStates;
        private ConnectRequest m_ConnReq;

        /// <summary>
        /// Auto-reset event that TestInternet waits on. It is set on a decisive reply, once all
        /// sites have answered, or after a stop request.
        /// </summary>
        private AutoResetEvent m_FoundInternetEvent;

        /// <summary>
        /// Set only when the first configured site looks captive. It is cleared at each test and
        /// each connect request, and exposed through WasCPDetected.
        /// </summary>
        private bool m_CaptivePortal;

        //Indicates that the Internet test should stop now
        private bool m_stopInetTest;

        //Attempt counter
        private int m_RequestAttempt;

        // ==============================
        // .c'tor
        // ==============================    
        internal WiFiMan() 
        {
            try
            {
                m_ConnReq = new ConnectRequest();
                m_FoundInternetEvent = new AutoResetEvent(false);
                // One RequestState per site is created here and reused by every test; only the
                // HttpWebRequest objects are recreated per test.
                m_RequestStates = new RequestState[m_WebSites.Length];
                m_InetTstReq = new HttpWebRequest[m_WebSites.Length];
                for (uint ii = 0; ii < m_WebSites.Length; ii++) 
                {
                    m_RequestStates[ii] = new RequestState(m_WebSites[ii]);
                    Log.EngineLog("Created web req: {0}", m_WebSites[ii]);
                }
            } catch (Exception e){
                Globals.CrashReport(e);
            }
        }

        /// <summary>
        /// Forces a scan without updating security modes, then looks the AP up by MAC. Returns true
        /// only if the AP is listed and marked Seen.
        /// </summary>
        public bool SpotStillVisible(APInfo apInfo)
        {
            ScanNow(false);
            APInfo scannedAP = Engine.APListMan.FindAPInList(apInfo.MacAddr);
            return (scannedAP != null) && scannedAP.Seen;
        }
        
        /// <summary>
        /// Refresh reports whether the visible network list changed. Only then is the security mode
        /// optionally refreshed and the AP list rebuilt. Errors are reported, not thrown.
        /// </summary>
        internal void ScanNow(bool _UpdateWep)
        {
            bool NetListChanged = false;
            try 
            {
                WiFiImpl.Refresh(ref NetListChanged);

                if (NetListChanged) 
                {
                    if (_UpdateWep) 
                    {
                        WiFiImpl.UpdateSecurityMode();
                    }
                    Engine.APListMan.Build();
                }
            } catch (Exception e) {
                Globals.CrashReport(e);
            }
        }
        // ==============================
        // Publics
        // ==============================
        /// <summary>
        /// Handling connect and lock requests.
        /// </summary>
        private void HandleConRequest(bool _NewPswd)
        {
            // There are three outcomes. A locked AP with a known password connects with that
            // password, the WEP flag and the change marker. A locked AP still holding
            // UnknownSpotPassword is not connected, and the adapter's preferred list is cleared.
            // An open AP connects by SSID and MAC only.
            m_CaptivePortal = false;
            if (m_ConnReq.Locked) 
            {
                if (m_ConnReq.Password != BaseParams.InitCfg.UnknownSpotPassword) 
                {
                    /**** Setup Wi-Fi Client using default SSID and WEP Key ****/
                    WiFiImpl.Connect(m_ConnReq.SSID, m_ConnReq.MacAddr, m_ConnReq.Password, m_ConnReq.IsWEP, _NewPswd);
                } 
                else 
                {
                    Log.EngineLog("WiFiMan:password is invalid! spot:{0}, pass:{1} ", m_ConnReq.SSID, m_ConnReq.Password);
                    ZeroConfig.ClearPrefList(WiFiImpl.AdapterName);
                }
            } 
            else 
            {
                /**** Setup Wi-Fi Client using default SSID ****/
                WiFiImpl.Connect(m_ConnReq.SSID, m_ConnReq.MacAddr);
            }            
        }

        /// <summary>
        /// An unknown MAC resolves to null, and the overload below then does nothing.
        /// </summary>
        internal void Connect(byte[] _MacAddr, string _Password)
        {
            Connect(Engine.APListMan.FindAPInList(_MacAddr), _Password);
        }

        internal void Connect(APInfo _APInfo, string _Password)
        {
            if (_APInfo != null) 
            {
                // NewPswd marks a password that differs from the one stored on the AP, for example
                // stored abc and given abd. The AP is updated before m_ConnReq.Set reads it, so
                // the request carries the new password.
                bool NewPswd = false;
                if (_APInfo.Password != _Password) 
                {
                    NewPswd = true;
                }
                _APInfo.Password = _Password;
                m_ConnReq.Set(_APInfo);
                HandleConRequest(NewPswd);
            }
        }
        private void ActionsWhenVerified()
        {
            Log.EngineLog("WiFiMan:Disconnecting GPRS");
            // Reached only after TestInternet has confirmed internet over Wi-Fi.
            GPRSMngr.DisconnectGPRS();
        }

        internal bool TestInternet(bool isVerifiedSpot)
        {
            // Returns false at once when the engine is quitting, without probing.
            if (Engine.Quitting)
                return false;
             
            // Counters, flags and the event are reset so that a previous test's signal or attempt
            // count cannot end this one early.
            m_RequestAttempt = 0;
            m_CaptivePortal = false;
            m_stopInetTest = false;
            Log.EngineLog("WiFiMan:TestInternet started");
            bool inetAvailable = false;
            m_FoundInternetEvent.Reset();

            for(uint ii = 0; ii < m_WebSites.Length; ii++) 
            {
                if (m_stopInetTest)
                    return false;
                ServicePointManager.Expect100Continue = false;
                // The thread runs at raised priority while probes are issued and is set back to
                // normal afterwards.
                Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
                m_InetTstReq[ii] = WebRequest.Create(m_WebSites[ii]) as HttpWebRequest;
                m_InetTstReq[ii].ProtocolVersion = HttpVersion.Version10;
                // Redirects are not followed, so a captive portal's 302 reaches AnalyzeRespone as
                // HttpStatusCode.Found instead of as the portal page.
                m_InetTstReq[ii].AllowAutoRedirect = false;
                m_InetTstReq[ii].UserAgent = Profs.UserAgentString;
                if (isVerifiedSpot)
                {
                    m_InetTstReq[ii].Timeout = LongHttpTimeout;
                }
                else
                {
                    m_InetTstReq[ii].Timeout = ShortHttpTimeout;
                }
                m_RequestStates[ii].Init(m_InetTstReq[ii]);
                // Only the first site is probed synchronously. If its reply is decisive the loop
                // stops and no other site is contacted. Otherwise each remaining site gets an
                // asynchronous request completed by the callback overload of TestInternet.
                if (ii == 0)
                {
                    // Counted before the call, so a failed first probe still counts toward the
                    // total that releases the wait.
                    m_RequestAttempt++;
                    try
                    {
                        Log.EngineLog("Getting response for: {0}", m_WebSites[ii]);
                        HttpWebResponse webResponse = m_InetTstReq[ii].GetResponse() as HttpWebResponse;

                        AnalyzeRespone(m_RequestStates[ii], webResponse);
                        webResponse.Close();
                        Thread.CurrentThread.Priority = ThreadPriority.Normal;
                        if (m_RequestStates[ii].m_Verified || m_RequestStates[ii].m_Captive)
                            break;
                    }
                    catch(Exception e)
                    {
                        // Thread aborts propagate. Any other failure of the first probe is
                        // ignored, and the asynchronous probes decide.
                        if (e is ThreadAbortException)
                            throw e;
                    }
                }
                else
                {
                    m_InetTstReq[ii].BeginGetResponse(TestInternet, m_RequestStates[ii]);
                }
            }

            Thread.CurrentThread.Priority = ThreadPriority.Normal;
            // Blocks until some probe sets the event; if the first site answered decisively,
            // AnalyzeRespone has already set it. When every site has already answered (the first
            // being the only one), no probe is left to set it, so it is set here.
            if (m_RequestAttempt >= m_WebSites.Length)
                m_FoundInternetEvent.Set();
            m_FoundInternetEvent.WaitOne();
            // States are read in site order. The first verified one wins, while a captive result
            // counts only for the first configured site and is just logged for the others.
            foreach (RequestState rs in m_RequestStates ) 
            {
                if (m_stopInetTest)
                    return false;
                try 
                {
                    string WebSite = rs.m_WebSite;
                    if (WebSite == null || WebSite == String.Empty) 
                    {
                        WebSite = "NO_SITE!";
                    }
                    rs.m_Request.Abort();
                    bool isTelteRexServer = (rs.m_WebSite == BaseParams.InitCfg.InternetCheckWebSites[0]);
                    if (rs.m_Captive)
                    {
                        if (isTelteRexServer)
                        {
                            Log.EngineLog("WiFiMan:{0} -> captive", WebSite);
                            m_CaptivePortal = true;
                            break;
                        }
                    }
                    
                    if (rs.m_Verified)
                    {
                        Log.EngineLog("WiFiMan:{0} -> Internet", WebSite);
                        inetAvailable = true;
                        break;
                    }
                    Log.EngineLog("WiFiMan:{0} -> NO Internet, CP: {1}", WebSite, rs.m_Captive.ToString());
                }
                catch (Exception e) 
                {
                    if (e is ThreadAbortException)
                        throw e;
                }
            }

            if (inetAvailable)
            {
                ActionsWhenVerified();
            }
            return inetAvailable;
        }
        /// <summary>
        /// Status 302 marks a site captive, 200 marks it verified, and any other status leaves both
        /// false. For the first configured site, a 200 whose body does not match MagicString is
        /// marked captive instead. Either outcome sets the event, and nothing changes once a stop
        /// was requested.
        /// </summary>
        private void AnalyzeRespone(RequestState reqState, HttpWebResponse webResponse)
        {
            try 
            {
                if (webResponse != null) 
                {
                    bool isTelteRexServer = (reqState.m_WebSite == BaseParams.InitCfg.InternetCheckWebSites[0]);

                    Log.EngineLog("AnalyzeRespone started for {0}, StatusCode={1}, telterexWebSite={2}", 
                                reqState.m_WebSite, webResponse.StatusCode, isTelteRexServer);
                    
                    if (!m_stopInetTest)
                    {
                        reqState.m_Captive = (webResponse.StatusCode == HttpStatusCode.Found);
                        reqState.m_Verified = (webResponse.StatusCode == HttpStatusCode.OK);

                        if (reqState.m_Verified)
                        {
                            if (isTelteRexServer)
                            {
                                Log.EngineLog("Getting TelteRex site data");
                                Stream streamResponse = webResponse.GetResponseStream();
                                if (streamResponse != null)
                                {
                                    // A single Read of at most 400 bytes fills the buffer, and the
                                    // whole 400-byte buffer is decoded and compared with
                                    // MagicString.
                                    byte[] readBuffer = new byte[400];
                                    streamResponse.Read(readBuffer, 0, 400); //ASSUME 400 bytes are ready!!
                                    Log.EngineLog("Finished stream reading");
                                    UTF8Encoding encoding = new UTF8Encoding(true);
                                    string data = encoding.GetString(readBuffer, 0, readBuffer.Length);
                                    if (data.CompareTo(MagicString) != 0)
                                    {
                                        reqState.m_Verified = false;
                                        reqState.m_Captive = true;
                                    }
                                    streamResponse.Close();
                                    Log.EngineLog("Stream closed");
                                }
                            }
                        }
                        if (reqState.m_Verified || reqState.m_Captive)
                        {
                            Log.EngineLog("WiFiMan:TestInternet: Complete. Verified={0}, CP={1}", reqState.m_Verified, reqState.m_Captive);
                            m_FoundInternetEvent.Set();
                        }
                    }
                }
                else 
                {
                    Log.EngineLog("WiFiMan:HTTP bad response");
                }
            } catch (Exception e){
                Globals.CrashReport(e);
            }
        }
        /// <summary>
        /// Completion callback for the asynchronous probes. The attempt counter is raised
        /// atomically before EndGetResponse, so failed probes count too. The finally block releases
        /// the waiting thread once the count reaches the site total or a stop is requested. With
        /// three sites, the synchronous probe counts 1 and the callbacks count 2 and 3, so the last
        /// callback sets the event.
        /// </summary>
        private void TestInternet(IAsyncResult result)
        {
            try
            {
                RequestState reqState = (RequestState)result.AsyncState;
                bool isTelteRexServer = (reqState.m_WebSite == BaseParams.InitCfg.InternetCheckWebSites[0]);
                
                Interlocked.Increment(ref m_RequestAttempt);
                HttpWebResponse webResponse = reqState.m_Request.EndGetResponse(result) as HttpWebResponse;
                if (webResponse != null) 
                {
                    if (!m_stopInetTest)
                    {
                        AnalyzeRespone(reqState, webResponse);
                    }
                    webResponse.Close();
                } 
                else 
                {
                    Log.EngineLog("WiFiMan:HTTP bad response");
                }
            } 
            catch (Exception e) 
            {
                Log.EngineLog("*** WiFiMan:HTTP EXCEPTION ***");
                Log.EngineLog(e.Message);
            } 
            finally 
            {
                if (m_RequestAttempt >= m_WebSites.Length || m_stopInetTest )
                    m_FoundInternetEvent.Set();
            }
        }

        /// <summary>
        /// True when WiFiImpl reports association with the SSID of the last connect request; false
        /// if that check throws.
        /// </summary>
        internal bool APIsAssociated
        {
            get
            {
                bool retVal = false;
                try
                {
                    return WiFiImpl.IsAssociatedTo(m_ConnReq.SSID);
                }
                catch (Exception e)
                {
                    Globals.CrashReport(e);
                }
                return retVal;
            }
        }
        internal bool WasCPDetected
        {
            get
            {
                return m_CaptivePortal;
            }
            set
            {
                m_CaptivePortal = value;
            }
        }

        /// <summary>
        /// Can be called from another thread. The probe loop and the result loop return false at
        /// their next check, and pending callbacks stop analysing and set the event.
        /// </summary>
        public void stopInetTest()
        {
            m_stopInetTest = true;
        }
    }
}

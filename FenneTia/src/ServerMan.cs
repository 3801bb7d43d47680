/*
 * Runs a queued client-to-server request loop over Hessian HTTP calls. Before any queued message
 * is sent, it walks a session state machine: load profiles, register the client, log in, connect,
 * and send a connect report. ProcessMsg peeks the queue head and calls HandleReqToSrvr, which
 * chooses what to send from m_SrvrStatus. PrepareAndSendReqToSrvr prepares the request, calls the
 * server method whose name the request supplies, and passes the reply to HandleResToClient.
 * Response handlers advance m_SrvrStatus and set m_msgToGui for the GUI notifications. Topology
 * replies update access-point entries and queue catalog downloads, which DownloadMngr reports back
 * so they can be registered. Start must run first, because it creates the predefined requests and
 * managers.
 */
using com.telterex;
using System;
using System.IO;
using System.Text;
using System.Threading;
using telterex.cl;

namespace FenneTia
{
	public class ServerMan : BaseMan
	{
		#region Data Members
		/// <summary>
		/// Compared with EActiveMode.SUSPEND by numeric order in ProcessMsg, so the enum's member
		/// order matters. Start sets NEVER_ACTIVATED and Deactivate sets NON_ACTIVE.
		/// </summary>
		private EActiveMode m_ActiveMode;

		/// <summary>
		/// Set only after a topology response with a non-null Rsp has been processed; ProcessMsg
		/// measures the next topology interval from it.
		/// </summary>
		private DateTime m_lastTplgySentTime;

		/// <summary>
		/// Reset at the start of every ProcessMsg pass and set by HandleFailedReqSent; while true,
		/// the topology scheduling block is skipped so the retry wait chosen on failure is not
		/// overwritten.
		/// </summary>
		private bool m_LastSentFailed;

		private DownloadMngr m_DownloadMngr;

		private CommCacheMngr m_CommCacheMngr;

		// pre defined requests
		private ReqRegister m_clntRegReq;

		private services.LoginServiceRequest m_LoginReq;

		private telterex.cl.ReqConnect m_ConReq;

		private services.TopologyServiceRequestV2 m_TplgyReq;

		private services.ReportUpdateServiceRequest m_cnctReport;

		/// <summary>
		/// Holds a different type per response: a bool after client registration, an ECStatus after
		/// login, and the associated access point's connected-user value after topology.
		/// HandleResToClient casts it according to which response was just handled.
		/// </summary>
		private Object m_msgToGui;

		/// <summary>
		/// Static, so the guard in Start is shared by every ServerMan instance; only the first
		/// Start call in the process does any work.
		/// </summary>
		private static bool m_SrvrTrdStarted = false;

		/// <summary>
		/// Ordered comparison (&gt; CLIENT_REG) in CheckAndSetLostSession relies on the states
		/// after CLIENT_REG having higher enum values.
		/// </summary>
		private ESrvrStatus m_SrvrStatus;
		/// <summary>
		/// Counts consecutive failed sends that did not reset the session; cleared on a session
		/// reset or a new login. It is a byte, so it wraps after 255 increments.
		/// </summary>
		private byte m_NumFailedReq;
		#endregion

		#region Properties
		public String CurrUrl
		{
			get { return String.Format("http://{0}:{1}/{2}", Prot.Profs.Server.CurrCommSrvrIP.ToString(), Prot.Profs.Server.CurrPort,Prot.Profs.Server.CurrUrlOnSrvr); }
		}

		public CommCacheMngr CommCacheMngr
		{
			get { return m_CommCacheMngr; }
		}
		#endregion

		#region Mode manipulation
		internal EActiveMode ActiveMode
		{
			get { return m_ActiveMode; }			
		}

		/// <summary>
		/// Any mode other than NON_ACTIVE is stored and the pending requests are signalled. A
		/// session that is already CONNECTED is moved to CONNECT_UPDATE, so a connect report goes
		/// out before any more queued messages.
		/// </summary>
		public void SetActiveMode(EActiveMode mode)
		{
			try
			{
				if (mode == EActiveMode.NON_ACTIVE)
				{
					Deactivate();
				}
				else
				{
					Util.Log.SrvrLog("Act {0}", mode);
					m_ActiveMode = mode;

					if ((mode != EActiveMode.NON_ACTIVE) && (m_SrvrStatus == ESrvrStatus.CONNECTED))
					{
						m_SrvrStatus = ESrvrStatus.CONNECT_UPDATE;
					}

					SignalPendingReq();
					Engine.ClientNotifier.ClientRegRes(true);
				}
				Util.Log.SrvrLog("Mode:{0} Stts:{1}", m_ActiveMode, m_SrvrStatus);
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
		}
		
		public void Deactivate()
		{
			try
			{
				Util.Log.SrvrLog("Server Deactivated");
				m_ActiveMode = EActiveMode.NON_ACTIVE;
                Engine.ClientNotifier.ClientRegRes(false);
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
		}
		#endregion		

		/// <summary>
		/// Queue membership is checked before enqueuing, so the same object is never queued twice.
		/// This matters because m_TplgyReq is a single reused instance that is added from several
		/// places.
		/// </summary>
		protected override void AddMsgLogic(object _MsgObj)
		{
			try
			{
				if (!m_MsgQueue.Contains(_MsgObj))
				{
                    m_MsgQueue.Enqueue(_MsgObj);					
				}
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
		}

		/// <summary>
		/// Registers catalogs already on disk at startup: the folder is created if absent, and each
		/// file whose lowercased name starts with CatalogPrefix and whose extension is not the temp
		/// extension is added. Downloads are written with the temp extension, so unfinished ones
		/// are skipped. Because the name is lowercased first, a prefix with capitals would never
		/// match.
		/// </summary>
		private void InitCommCache()
		{
			try
			{
				m_CommCacheMngr = new CommCacheMngr();
				// create communityCache folder if needed
				DirectoryInfo diCommCache = Directory.CreateDirectory(Util.Globals.TelteRexDataPath(Util.BaseParams.SrvrMan.CommCacheFolder));
				// get all existing catalogs
				FileInfo[] arrfiCatalogs = diCommCache.GetFiles();
				foreach(FileInfo fiCatlog in arrfiCatalogs)
				{
					if ((fiCatlog.Name.ToLower().StartsWith(Util.BaseParams.SrvrMan.CatalogPrefix)) && (fiCatlog.Extension != Util.BaseParams.TmpExtension))
					{
						//add these catalogs
						m_CommCacheMngr.AddCatalog(fiCatlog.FullName,false);
					}
				}
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
		}

		#region ThreadMain

		/// <summary>
		/// this method initializes the class ServerMan
		/// </summary>
		internal override void Start()
		{
			try
			{
				// A second call, from any instance, is logged and ignored.
				if (m_SrvrTrdStarted == true)
				{
					Util.Log.SrvrLog("Srvr trd already started, ignoring this call");
					return;
				}
				m_SrvrTrdStarted = true;
				 
				base.Start();

				// Init comm cache					
				m_DownloadMngr = new DownloadMngr();
				m_DownloadMngr.OnFileDownloadComplete += new FileDownloadCompleteDlgt(DownloadMngr_OnFileDownloadComplete);
				InitCommCache();
				
				//Init pre defined requests
				m_clntRegReq = new ReqRegister();
				m_LoginReq = new services.LoginServiceRequest();
				m_ConReq = new telterex.cl.ReqConnect();
				m_TplgyReq = new services.TopologyServiceRequestV2();
				m_cnctReport = new services.ReportUpdateServiceRequest();
				// These static assignments wire the connection-report and topology-request types
				// to the shared AP list and the topology and community-cache updaters.
				CommEngine.CCMP_IE_ConnectionReport.ApFinder = Engine.APListMan;
				services.TopologyServiceRequestV2.TplgyMngr = new SrvrTopologyMan();
				services.TopologyServiceRequestV2.CommCacheUpdtr = new CommCacheTopologyUpdater();
				m_ActiveMode = EActiveMode.NEVER_ACTIVATED;

				Util.Log.SrvrLog("Server communication module started");

				// Seeds the queue with the topology request; that head item keeps ProcessMsg's
				// loop running while the state machine registers, logs in and connects.
				AddMsg(m_TplgyReq);
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
		}

		/// <summary>
		/// processes the pending requests
		/// </summary>
		protected override void ProcessMsg()
		{
			try
			{
				Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;				
				#region Server Logic Section
				m_LastSentFailed = false;

				// Checked before the queue is walked, so an expired session restarts from
				// CLIENT_REG in this same pass.
				CheckAndSetLostSession();
				
				while ((m_MsgQueue != null) && (m_MsgQueue.Count > 0))
				{
					Util.Log.SrvrLog("StrtQ {0}, Reqs: {1}, state: {2}", ActiveMode, m_MsgQueue.Count, m_SrvrStatus);
					// The queue is processed only in modes above SUSPEND, or while profiles still
					// need loading, which is allowed in any mode.
					if ((ActiveMode > EActiveMode.SUSPEND) || (m_SrvrStatus == ESrvrStatus.LOAD_PROFILES))
					{
						// Top message will be dequeued when CONNECTED state is reached
					
						object reqMsg = m_MsgQueue.Peek();					

						if (null == reqMsg)
						{
							Util.Log.SrvrLog("Message in queue was null, aborting the operation.");
							m_MsgQueue.Dequeue();
							continue;
						}

						#region ReqFromApp
						if (reqMsg != null)
						{							
							String strMyStatusBeforeSend = m_SrvrStatus.ToString();

							bool bRet = HandleReqToSrvr(reqMsg);
							if (bRet == true)
							{
								Util.Log.SrvrLog("SUCCESS {0} QMsg: {1}", strMyStatusBeforeSend, reqMsg.GetType().Name);
								continue;
							}
							else
							{
								Util.Log.SrvrLog("ERR {0} QMsg: {1}", strMyStatusBeforeSend, reqMsg.GetType().Name);
								// On failure the retry wait is set and the loop stops; the head
								// item stays queued for the next pass.
								HandleFailedReqSent();
								break;
							}
						}
						else
						{
							Util.Log.SrvrLogTNSprtd("ProcessMsg", reqMsg.GetType());
						}
						#endregion
					}
					else
					{
						break;
					}				
				}

				#endregion

				// Send a topology request if needed
				#region T
				if (!m_LastSentFailed && (ActiveMode > EActiveMode.SUSPEND))
				{
					// Remaining wait is the configured interval minus the time since the last
					// topology reply. For example, an interval of 60000 ms with 45000 ms elapsed
					// sets EventWaitTimeOut to 15000.
					TimeSpan tsSinceLastReq = DateTime.Now - m_lastTplgySentTime;
					EventWaitTimeOut = (int)(Util.BaseParams.SrvrMan.MilliSecBetweenTplgys - tsSinceLastReq.TotalMilliseconds);
					// When the interval has passed, or the session is not yet CONNECTED, the
					// topology request is queued again (the duplicate check keeps a single copy)
					// and the wait becomes 1 ms, so the state machine keeps advancing with almost
					// no delay.
					if ((EventWaitTimeOut <= 0) || (m_SrvrStatus != ESrvrStatus.CONNECTED))
					{
						AddMsg(m_TplgyReq);
						EventWaitTimeOut = 1;
					}
				}
				#endregion
				Util.Log.SrvrLog("Waiting {0} milli sec before next topology req", EventWaitTimeOut);
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
			return;
		}

		#endregion

		#region Converting and Sending
		private bool PrepareRequest(Request req)
		{
			bool bRet = false;
			try
			{
				// The header is prepared before the body; any exception is reported and yields
				// false.
				req.Header.Prepare();
				req.PrepareReq();
				bRet = true;
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
			return bRet;
		}

		private bool PrepareRequest(services.ServiceRequest req)
		{
			bool bRet = false;
			try
			{
				req.SrvcHeader.Prepare();
				req.PrepareReq();
				bRet = true;
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
			return bRet;
		}

		/// <summary>
		/// prepares an outgoing message and returns the method to call on the server
		/// </summary>
		/// <param name="reqMsg">the message to be prepared</param>
		/// <returns>method on server, null on failure</returns>
		private string PrepareRequest(object reqMsg)
		{
			string sRet = null;
			try
			{
				// A Request is tried first. If it is not one, or its preparation fails, the object
				// is then tried as a ServiceRequest; null is returned for any other type.
				Request req = reqMsg as Request;

				if ((req != null) && PrepareRequest(req))
				{
					sRet = req.MethodOnServer;
				}
				else
				{
					services.ServiceRequest svcReq = reqMsg as services.ServiceRequest;

					if ((svcReq != null) && PrepareRequest(svcReq))
					{
						sRet = svcReq.MethodOnServer;
					}
					else
					{
						Util.Log.SrvrLogTNSprtd("PrepareAndSendReqToSrvr", reqMsg.GetType());
					}
				}
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
			return sRet;
		}
		
		/// <summary>
		/// This method prepares ccmp request and sends it to server
		/// </summary>
		/// <param name="reqMsg"></param>
		/// <returns></returns>
		private bool PrepareAndSendReqToSrvr(object reqMsg)
		{			
			try
			{
				if (null == reqMsg) {
					Util.Log.SrvrLog(true, "A null message was given! will not continue..., num of pndng msgs: {0}", m_MsgQueue.Count);
					return false;
				} else {
					Util.Log.SrvrLog("Snd Obj: {0}", reqMsg.GetType().FullName);
				}

				string serverMethod = PrepareRequest(reqMsg);
				bool bRet = false;

				if (serverMethod != null)
				{
					try
					{
                        // A new proxy factory and caller are built for every send, aimed at
                        // CurrUrl as it stands at call time.
                        hessiancsharp.client.CHessianProxyFactory cHessianProxyFactory = new hessiancsharp.client.CHessianProxyFactory();

                        hessiancsharp.client.CHessianMethodCaller cHessianMethodCaller = new hessiancsharp.client.CHessianMethodCaller(cHessianProxyFactory, new Uri(CurrUrl));

                        // The server method is found by the name the request returned, on
                        // ClientRequestHandler, and the request object is passed as its only
                        // argument.
                        System.Reflection.MethodInfo mi = typeof(com.telterex.service.ClientRequestHandler).GetMethod(serverMethod);
                        Object obj = cHessianMethodCaller.DoHessianMethodCall(mi, new object[] { reqMsg });

						// A non-null reply must be a Response. The result of HandleResToClient
						// then becomes the send result, so a reply reporting failure also counts
						// as a failed send.
						if (obj != null)
						{
							telterex.cl.Response sRes = obj as telterex.cl.Response;
							if (sRes != null)
							{
								bRet = this.HandleResToClient(sRes);
							}
							else
							{
								Util.Log.SrvrLogTNSprtd("PrepareAndSendReqToSrvr got wrong rspns from srvr", obj.GetType());
							}
						}
						else if (cHessianMethodCaller.NoInternetSuspected)
						{
							if (m_ActiveMode == EActiveMode.REGULAR)
							{
								Util.Log.SrvrLog("Checking if Internet exists");
								if (!Engine.WiFiMan.TestInternet(true))
								{
									Engine.Cmm.CheckIfInternetLost();
									Util.Log.SrvrLog("Asked the Cmm to check Inet");
								}
							}
						}
					}
					catch (Exception exp)
					{
						Util.Globals.CrashReport(exp);
					}
				}
				return bRet;
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
			return false;
		}

		#endregion

		#region Handle Responses
		private bool HandleResToClient(telterex.cl.Response sRes)
		{
			bool bRet = false;
			try
			{
				if (null == sRes)
				{
					Util.Log.SrvrLog(true, "Given message is null! will not continue...");
					return false;
				}

				// Dispatches on the response ID to the handler that validates the reply and
				// advances m_SrvrStatus.
				switch (sRes.ID)
				{
					case Prot.Enums.CCMPResIDS.CCMP_RES_ID_CLIENT_REG:
					{
						bRet = HandleClientRegRes(sRes);
						break;
					}

					case Prot.Enums.CCMPResIDS.CCMP_RES_ID_LOGIN_RES:
					{
						bRet = HandleLoginRes(sRes);
						// HandleLoginRes sets m_msgToGui to an ECStatus before any other step, so
						// this cast normally matches.
						Engine.ClientNotifier.LoginRes((Prot.Enums.ECStatus)m_msgToGui);
						break;
					}

					case Prot.Enums.CCMPResIDS.CCMP_RES_ID_CON_REPORT:
					{
						if (null == sRes)
						{
							Util.Log.SrvrLog("Got con rep res: null");
						}
						else
						{
							Util.Log.SrvrLog("Got con rep res: {0}", sRes);
						}						
						// this is important to keep updated!
						bRet = HandleUpdateReportRes(sRes);						
						break;
					}

					case Prot.Enums.CCMPResIDS.CCMP_RES_ID_CON_RES:
					{
						Util.Log.SrvrLog("Connected to server");
						bRet = HandleConRes(sRes);
						break;
					}

					case Prot.Enums.CCMPResIDS.CCMP_RES_ID_TOPOLOGY_RES:
					{
						bRet = HandleTopologyRes(sRes);
						// The GUI is told the user count only when m_msgToGui currently holds an
						// Int16. It does so only if HandleTopologySingleApInfo matched the
						// associated MAC and stored that value; otherwise no topology notification
						// is sent.
						if (m_msgToGui.GetType() == typeof(Int16))
						{
							Engine.ClientNotifier.TopologyRes((Int16)m_msgToGui);
						}
						break;
					}

					default:
					{
						Util.Log.SrvrLogTNSprtd("HandleResToClient " + sRes.ID.ToString(), sRes.ID.GetType());
						break;
					}
				}

				if (bRet)
				{
					// Only a successfully handled reply refreshes this timestamp;
					// CheckAndSetLostSession measures the keep-alive limit from it.
					Prot.Profs.Server.LastSuccessfulMsgToSrvr = DateTime.Now;
				}
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
			return bRet;
		}		

		public void LoginWithDifferentUser(string userName, string pswd)
        {
            try
            {
                // The user ID is set to the guest ID for the guest name and to the unknown-user ID
                // otherwise. The real ID arrives in the login reply.
                Prot.Profs.User.CurrUserName = userName;
				Prot.Profs.User.CurrPswd = pswd; // null if Guest
                
				if (userName == Util.BaseParams.InitCfg.GuestUserName)
				{
					Prot.Profs.User.CurrUserID = Util.BaseParams.InitCfg.GuestUserID;
				}
				else
				{
					Prot.Profs.User.CurrUserID = Util.BaseParams.InitCfg.UnknownUserID;
				}

				// Restarts the session at CLIENT_REG with no failures counted, and resets the
				// comm-server IP so the login reply can supply it again.
				m_SrvrStatus = ESrvrStatus.CLIENT_REG;
				m_NumFailedReq = 0;
				Prot.Profs.Server.CurrCommSrvrIP = Prot.Profs.Server.UnresolvedIPAddr;

				if (m_MsgQueue != null)
				{
                    // An empty queue would give ProcessMsg nothing to peek, so the topology
                    // request is queued to drive registration and login.
                    if (m_MsgQueue.Count <= 0)
                    {
                        AddMsg(m_TplgyReq);
                    }
				}				
                // Status is CLIENT_REG here, so SetActiveMode does not switch to CONNECT_UPDATE;
                // it just activates and signals.
                SetActiveMode(EActiveMode.REGULAR);
            }
            catch (Exception exp)
            {
                Util.Globals.CrashReport(exp);
            }
		}

		private bool CheckAndSetLostSession()
		{
			bool bRet = false;
			try
			{
				// Example: with KeepAliveMaxTime at 5 minutes and the last success 6 minutes ago,
				// a CONNECTED session drops to CLIENT_REG and true is returned. States at or below
				// CLIENT_REG are left unchanged and give false.
				if (DateTime.Now - Prot.Profs.Server.LastSuccessfulMsgToSrvr >= Util.BaseParams.SrvrMan.KeepAliveMaxTime)
				{					
					if (m_SrvrStatus > ESrvrStatus.CLIENT_REG)
					{
						m_SrvrStatus = ESrvrStatus.CLIENT_REG;
						m_NumFailedReq = 0;
						// if some message sent to a (supposidly) bad server, 
						// start from point 0
						Prot.Profs.Server.CurrCommSrvrIP = Prot.Profs.Server.UnresolvedIPAddr;
						Util.Log.SrvrLog("Status changed to {0}", m_SrvrStatus);
						bRet = true;
					}
				}
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
			return bRet;
		}

		private void HandleFailedReqSent()
		{
			try
			{
				// Signals Cmm that the server cycle failed, and sets the flag that stops
				// ProcessMsg from rescheduling topology in this pass.
				Engine.Cmm.SignalServerCycleComplete(false);
				m_LastSentFailed = true;
				// A failure is counted only when the session was not just reset, since a reset
				// already zeroes the counter.
				if (!CheckAndSetLostSession())
				{
					++m_NumFailedReq;
					Util.Log.SrvrLog("Atmpt: {0}, Last Msg: {1}", m_NumFailedReq, Util.Globals.TimeToString(Prot.Profs.Server.LastSuccessfulMsgToSrvr));
				}
				Util.Log.SrvrLog("Will try {0} in {1} millisec", m_SrvrStatus, Util.BaseParams.SrvrMan.MilliSecRetryTimeOutRegular);

				// SUSPEND mode uses its own retry timeout; every other mode uses the regular one.
				if (m_ActiveMode == EActiveMode.SUSPEND)
                {
					EventWaitTimeOut = Util.BaseParams.SrvrMan.MilliSecRetryTimeOutSuspend;
                }
				else
                {
                    EventWaitTimeOut = Util.BaseParams.SrvrMan.MilliSecRetryTimeOutRegular;
                }
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
		}
		#endregion

		#region Sending messages to Server Handler
		/// <summary>
		/// this method handles a request from the client to the server 
		/// </summary>
		/// <param name="sReq">message to be sent to srvr once connected</param>
		/// <returns>true if successfully sent</returns>
		bool HandleReqToSrvr(object sReq)
		{
			bool bRet = false;
			try
			{
				switch (m_SrvrStatus)
				{
					#region Load profiles
					// Loads profiles locally without a server call, then moves on to registration
					// in the same loop.
					case ESrvrStatus.LOAD_PROFILES:
					{
						Prot.Profs.LoadAll();
						m_SrvrStatus = ESrvrStatus.CLIENT_REG;
						bRet = true;
						break;
					}
					#endregion
					#region Client register
					case ESrvrStatus.CLIENT_REG:
					{
						// Registration is sent only while the client ID is still the unknown
						// value; a stored ID skips straight to LOGIN_REQ.
						if (Prot.Profs.Client.CurrClientID == Util.BaseParams.InitCfg.UnknownClientID)
						{
							bRet = this.PrepareAndSendReqToSrvr(m_clntRegReq);
						}
						else
						{
							m_SrvrStatus = ESrvrStatus.LOGIN_REQ;
							bRet = true;
						}
						break;
					}
					#endregion
					#region Login request
					case ESrvrStatus.LOGIN_REQ:
					{
						bRet = this.PrepareAndSendReqToSrvr(m_LoginReq);
						break;
					}
					#endregion
					#region Connect request
					case ESrvrStatus.CONNECT_REQ:
					{						
						bRet = this.PrepareAndSendReqToSrvr(m_ConReq);
						break;
					}
					#endregion
					#region Connected
					case ESrvrStatus.CONNECTED:
					{
						// Only in this state is the queued message itself sent, and it is removed
						// only on success so a failed send is retried.
						bRet = this.PrepareAndSendReqToSrvr(sReq);
						if (bRet)
						{
							m_MsgQueue.Dequeue();
						}
						break;
					}
					#endregion
					#region Connected and update connection
					case ESrvrStatus.CONNECT_UPDATE:
					{
						// send a connect report
						bRet = this.PrepareAndSendReqToSrvr(m_cnctReport);
						if (bRet)
						{
							m_SrvrStatus = ESrvrStatus.CONNECTED;
						}
						break;
					}
					#endregion
					default:
					{
						// Any status not listed returns false, which ProcessMsg treats as a failed
						// send.
						Util.Log.SrvrLogTNSprtd("ProcessMsg: " + m_SrvrStatus.ToString(), sReq.GetType());
						break;
					}
				}
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
			return bRet;
		}
		#endregion			

		#region Launch varrious handlers
		#region Client Register
		/// <summary>
		/// this method handles a "register" message which the server sent
		/// or a failure to register
		/// </summary>
		/// <param name="sRes"></param>
		/// <returns></returns>
		private bool HandleClientRegRes(telterex.cl.Response sRes)
		{
			bool bRet = false;
			try
			{				
				telterex.cl.ResRegister sResReg = sRes as telterex.cl.ResRegister;
				if (sResReg != null)
				{
					// Success needs both a SUCCESS status and a header, since the new client ID
					// comes from Header.Cnc and is saved at once.
					if ((sResReg.Status == Prot.Enums.ECStatus.SUCCESS) && (sResReg.Header != null))
					{
						Prot.Profs.Client.CurrClientID = sResReg.Header.Cnc;
						Prot.Profs.Client.Save();

						m_SrvrStatus = ESrvrStatus.LOGIN_REQ;
						bRet = true;
					}
					else
					{
						String strHdrSts = String.Empty;
						if (sResReg.Header == null)
						{
							strHdrSts = "Header is null!";
						}
						else
						{
							strHdrSts = "Header OK";
						}
						Util.Log.SrvrLog("HandleClientRegRes Failed! {0}({1}), {2}, {3}", sResReg.Status, (byte)sResReg.Status, strHdrSts, sResReg.Description);
					}
				}
				else if (sResReg == null)
				{
					Util.Log.SrvrLogTNSprtd("HandleClientRegRes", sRes.GetType());
				}
				else if (sResReg.Header == null)
				{
					Util.Log.SrvrLogTNSprtd("HandleClientRegRes - Header is null!", sRes.GetType());
				}
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
			// Set even on failure or exception, so m_msgToGui is false in those cases.
			this.m_msgToGui = bRet;
			return bRet;
		}
		#endregion

		#region Connect
		/// <summary>
		/// this method handles the connect response from the server
		/// </summary>
		/// <param name="sRes"></param>
		/// <returns></returns>
		private bool HandleConRes(telterex.cl.Response sRes)
		{
			bool bRet = false;
			try
			{
				telterex.cl.ResConnect sResCon = sRes as telterex.cl.ResConnect;
				if (sResCon != null)
				{
					if (sResCon.Status == Prot.Enums.ECStatus.SUCCESS)
					{
						// bRet is set before DoUpdate runs, so an exception from the update is
						// reported but the connect still counts as successful.
						m_SrvrStatus = ESrvrStatus.CONNECTED;
						if (m_ConReq.OneTouch != null)
						{							
							// The one-touch data of the connect request just sent is kept in the
							// static LastBtnsData.
							telterex.cl.ReqConnect.LastBtnsData = m_ConReq.OneTouch;
						}
						bRet = true;
						if (sResCon.Update != null)
						{
							sResCon.Update.DoUpdate();
						}
					}
					else
					{						
						Util.Log.SrvrLog("HandleConRes Failed");
					}
				}
				else if (sResCon == null)
				{
					Util.Log.SrvrLogTNSprtd("HandleConRes", sRes.GetType());
				}
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
			return bRet;
		}
		#endregion

		#region Login
		private bool HandleLoginRes(telterex.cl.Response sRes)
		{
			bool bRet = false;			
			try
			{
				// Starts as STATUS_FAIL, so the GUI receives a failure for every outcome except
				// SUCCESS or a real user's ENGAGED.
				m_msgToGui = Prot.Enums.ECStatus.STATUS_FAIL;
				services.LoginServiceResponse sResLgn = sRes as services.LoginServiceResponse;
				if ((sResLgn != null) && (sResLgn.Response != null))
				{
					if (sResLgn.Response.ConnStatues == Prot.Enums.ECStatus.SUCCESS)
					{                        
						// The returned comm-server IP becomes the host in CurrUrl for all later
						// calls, and the cookie becomes the session ID; all profiles are then
						// saved.
						Prot.Profs.Server.CurrApSrvrIP = sResLgn.Response.AppServerIP;
						Prot.Profs.Server.CurrCommSrvrIP = sResLgn.Response.CommServerIP;
						Prot.Profs.Client.CurrSessionID = sResLgn.Response.Cookie;
						Prot.Profs.User.CurrUserID = sResLgn.Response.CnuId.Value;
						Prot.Profs.SaveAll(false);
						Util.Log.SrvrLog("Uid: {0} ssn: {1} comIP: {2}", 
							sResLgn.Response.CnuId.Value, 
							sResLgn.Response.Cookie, 
							sResLgn.Response.CommServerIP);
						m_SrvrStatus = ESrvrStatus.CONNECT_REQ;
						m_msgToGui = Prot.Enums.ECStatus.SUCCESS;
						bRet = true;
					}
					else
					{
						// report "Already-Logged-in" only for real users
						if ((!Prot.Profs.User.IsGuest) &&
							(sResLgn.Response.ConnStatues == Prot.Enums.ECStatus.ENGAGED))
						{
							m_msgToGui = Prot.Enums.ECStatus.ENGAGED;
						}

						Util.Log.SrvrLog("HandleLoginRes Failed!, stts: {0}", sResLgn.Response.ConnStatues);												
					}
				}
				else if (sResLgn == null)
				{
					Util.Log.SrvrLogTNSprtd("HandleLoginRes", sRes.GetType());
				}
				else if (sResLgn.Response == null)
				{
					Util.Log.SrvrLog(true, "Given null Response inside LoginServiceResponse");
				}
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
			return bRet;
		}
		#endregion

		#region Topology
		private void HandleTopologySingleApInfo(CommEngine.CCMP_IE_TopologyRspV3 _TplgyApInfo, byte[] _CurrMacAdrs)
		{
			try
			{
				// The SSID bytes are decoded as UTF-8 only for the log line.
				String strSsId = Encoding.UTF8.GetString(_TplgyApInfo.SsId.Value, 0, _TplgyApInfo.SsId.Value.Length);
				Util.Log.SrvrLog("Given Tplgy={0}, cnr={1}, Acsblty={2}, SrvcTyp={3}, Cat={4}, LgnTyp={5}, Paid={6}, Users={7}, Enc={8}, MsrMsk={9}, Mac={10}",
					strSsId, _TplgyApInfo.CnrId.Value, _TplgyApInfo.Accessability.AccessibilityIds, _TplgyApInfo.ApServiceType, _TplgyApInfo.CategoryId,
					_TplgyApInfo.LoginType, _TplgyApInfo.Paid, _TplgyApInfo.ConnectedUsers, _TplgyApInfo.EncType.Val,
					_TplgyApInfo.MeasurmentMask.GetVal(), _TplgyApInfo.MacAddr.ToString());

				// Check if current mac
				if (_TplgyApInfo.MacAddr.Equals(_CurrMacAdrs))
				{
					Prot.Profs.Client.CurrAccessPointID = _TplgyApInfo.CnrId.Value;
					m_msgToGui = _TplgyApInfo.ConnectedUsers.Value;
				}

				Prot.ServerObjs.Req.APInfo apInfo = Engine.APListMan.FindAPInList(_TplgyApInfo.MacAddr.Value);
				if (apInfo != null)
				{
					apInfo.ToLog(Util.LogType.SRV, "State before topology: ");
					apInfo.CnrID = _TplgyApInfo.CnrId.Value;
					apInfo.LoginType = _TplgyApInfo.LoginType;
					apInfo.Paid = _TplgyApInfo.Paid;
					apInfo.Category = _TplgyApInfo.CategoryId;

					// Service types other than the two handled leave IsCP unchanged.
					switch (_TplgyApInfo.ApServiceType.ServiceType)
					{
						case Prot.Enums.EServiceType.eServiceNone:
						{
							apInfo.IsCP = false;
							break;
						}
						case Prot.Enums.EServiceType.eServiceCaptivePortal:
						{
							apInfo.IsCP = true;
							break;
						}
					}

					// Server accessibility is applied only to accessible, non-captive-portal
					// entries. GOOD keeps Verified as it is; BAD and BLOCKED clear it;
					// NOT_PREFERRED sets its flag and resets the last-verified change.
					if (!apInfo.IsCP && apInfo.CanBeAccessed)
					{
						Util.Log.SrvrLog("-Vrf: {0}, SRVR Acblty: {1}", apInfo.Verified, _TplgyApInfo.Accessability.AccessibilityIds);
						switch (_TplgyApInfo.Accessability.AccessibilityIds)
						{
							case Prot.Enums.EApAccessibilityIds.GOOD:
							{
								break;
							}
							case Prot.Enums.EApAccessibilityIds.BAD:
							{
								apInfo.Verified = false;
								break;
							}
							case Prot.Enums.EApAccessibilityIds.BLOCKED:
							{
								apInfo.Verified = false;
								break;
							}
							case Prot.Enums.EApAccessibilityIds.NOT_PREFERRED:
							{
								apInfo.VerifiedNotPreferred = true;
								apInfo.ResetLastVerfiedChanged();
								break;
							}
						}
					}
					apInfo.ToLog(Util.LogType.SRV, "State after topology: ");
				}
				else
				{
					Util.Log.SrvrLog("Spot was not found in list");
				}
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
		}

		private void HandleTopologyResRsp(CommEngine.CCMP_IE_TopologyRspV3[] _Rsp)
		{
			try
			{				
				// GUI scan updates are held during the batch. They are released after the catch
				// block, so they are also released when an exception is reported.
				Engine.APListMan.HoldGuiScanUpdates = true;
				int nReqObjects = 0;
				if ((m_TplgyReq != null) && (m_TplgyReq.Req != null))
				{
					nReqObjects = m_TplgyReq.Req.Length;
				}

				Util.Log.SrvrLog("Got {0} ({1} snt) tplgy objs", _Rsp.Length, nReqObjects);
                // The associated MAC is read once and compared with every entry in the response.
                byte[] _CurrMacAdrs = Comm.WiFiImpl.GetAssociatedMacAddrOldFrmt();
                //this is a topology response
				foreach (CommEngine.CCMP_IE_TopologyRspV3 _TplgyApInfo in _Rsp)
				{
					HandleTopologySingleApInfo(_TplgyApInfo, _CurrMacAdrs);
				}
				m_lastTplgySentTime = DateTime.Now;
				Util.Log.SrvrLog("Tplgy res {0} Usrs, update sccss", this.m_msgToGui);
				Engine.Cmm.SignalServerCycleComplete(true);
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
			Engine.APListMan.HoldGuiScanUpdates = false;
		}

		private void HandleTopologyResCommCache(telterex.cl.ResCommunityCache _CommCacheRes)
		{
			try
			{
				foreach (telterex.cl.ResPartition rp in _CommCacheRes.ResPartitions)
				{
					// A name is accepted only if it starts with the catalog prefix after
					// lowercasing and has no directory part. A name such as "../x" fails because
					// Path.GetFileName returns "x".
					if ((rp.PidName.ToLower().StartsWith(Util.BaseParams.SrvrMan.CatalogPrefix)) && (Path.GetFileName(rp.PidName) == rp.PidName))
					{
						string url = rp.Url.TrimEnd(new char[] { '/' });                       
						url = String.Format("{0}/{1}", url, rp.PidName);
                        // The file is saved under the data path with the temp extension, so
                        // InitCommCache ignores it on a later start.
                        string file = Path.Combine(Util.BaseParams.SrvrMan.CommCacheFolder, rp.PidName + Util.BaseParams.TmpExtension);
						file = Util.Globals.TelteRexDataPath(file);
						m_DownloadMngr.AddDownload(url, file);
					}
					else
					{
						Util.Log.SrvrLog("File {0} is not a catalog file, will not download", rp.PidName);
					}
				}
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
		}

		private bool HandleTopologyRes(telterex.cl.Response sRes)
		{
			if (null == sRes)
			{
				Util.Log.SrvrLog("!*Given null Response in HandleTopologyRes");
				return false;
			}

			bool bRet = false;
			try
			{
				services.TopologyServiceResponseV2 sResTpl = sRes as services.TopologyServiceResponseV2;
				if (sResTpl != null)
				{
					// The community cache part is handled whether or not Rsp is present, but only
					// a non-null Rsp makes the response count as successful.
					if (sResTpl.ResCommunityCache != null)
					{
						Util.Log.SrvrLog("Got ResCommunityCache object");
						HandleTopologyResCommCache(sResTpl.ResCommunityCache);
					}
					else
					{
						Util.Log.SrvrLog("ResCommunityCache is null");
					}

					if (sResTpl.Rsp != null)
					{
						HandleTopologyResRsp(sResTpl.Rsp);
                        bRet = true;
					}
					else
					{
						Util.Log.SrvrLog("!*Given null Rsp inside TopologyServiceResponse");
					}
				}
				else
				{
					Util.Log.SrvrLogTNSprtd("HandleTopologyRes", sRes.GetType());
				}
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
			return bRet;
		}
		#endregion

		#region Update connection
		private bool HandleUpdateReportRes(telterex.cl.Response sRes)
		{
			bool bRet = false;
			try
			{
				services.ReportUpdateServiceResponse sResRep = sRes as services.ReportUpdateServiceResponse;
				if (sResRep != null)
				{
					// Only the response's Success flag decides the result; the CONNECT_UPDATE step
					// moves to CONNECTED only when it is true.
					if (sResRep.Success)
					{						
						bRet = true;
					}
					else
					{
						Util.Log.SrvrLog("HandleUpdateReportRes Failed!");
					}
				}
				else if (sResRep == null)
				{
					Util.Log.SrvrLogTNSprtd("HandleUpdateReportRes", sRes.GetType());
				}
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
			return bRet;
		}
		#endregion
		#endregion		

		private void DownloadMngr_OnFileDownloadComplete(DownloadData _DwnldData, bool _Success)
		{
			try
			{
				if (_Success)
				{
					// Successful downloads are added with true, unlike the false used for catalogs
					// found on disk at startup.
					m_CommCacheMngr.AddCatalog(_DwnldData.FileFullPath, true);
				}
				else
				{
					Util.Log.SrvrLog("Failed to download {0}", _DwnldData.DownloadUrl);
				}
			}
			catch (Exception exp)
			{
				Util.Globals.CrashReport(exp);
			}
		}
	}

	/// <summary>
	/// Two DownloadData objects are equal when their download URLs match, whatever their file
	/// paths, and the hash code follows the URL to stay consistent with Equals.
	/// </summary>
	public class DownloadData
	{
		#region Data Memebers
		private string m_DownloadUrl;
		private string m_FileFullPath;
		private int m_DownloadsAttempted;
		/// <summary>
		/// Starts at DateTime.MinValue until a value is assigned.
		/// </summary>
		private DateTime m_LastLoopTime = DateTime.MinValue;
		#endregion

		#region Properties
		public int DownloadsAttempted
		{
			get { return m_DownloadsAttempted; }
			set { m_DownloadsAttempted = value; }
		}
		public DateTime LastLoopTime
		{
			get { return m_LastLoopTime; }
			set { m_LastLoopTime = value; }
		}
		public string FileFullPath
		{
			get { return m_FileFullPath; }
			set { m_FileFullPath = value; }
		}
		public string DownloadUrl
		{
			get { return m_DownloadUrl; }
			set { m_DownloadUrl = value; }
		}
		#endregion

		public DownloadData()
		{
		}

		public DownloadData(string _DownloadUrl, string _FileFullPath)
		{
			m_DownloadUrl = _DownloadUrl;
			m_FileFullPath = _FileFullPath;
		}

		public override bool Equals(object obj)
		{
			DownloadData ddOther = obj as DownloadData;
			if (null == ddOther)
				return false;

			return m_DownloadUrl == ddOther.m_DownloadUrl;
		}

		public override int GetHashCode()
		{
			return m_DownloadUrl.GetHashCode();
		}
	}
}

using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CommEngine;
using hessiancsharp.client;
using hessiancsharp.io;
using Prot;
using Prot.Enums;
using services;
using SolveTo;
using telterex.cl;
using Util;
using Xunit;

/// <summary>
/// The five server calls as ServerMan makes them: requests of telterexlib.dll prepared by their own
/// PrepareReq, sent through the Hessian stand-in to the server stand-in (in process, on a free
/// port, with the example data of stubs/TelteRexServer and a state folder of its own).
/// </summary>
public class HessianTests : IDisposable
{
	private static readonly string ServerCfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "stubs", "TelteRexServer", "server.cfg");
	/// <summary>
	/// A new folder per test instance, so reports.txt and clients.txt in it hold only what this
	/// test caused.
	/// </summary>
	private readonly string m_State = Path.Combine(Path.GetTempPath(), "telterex_server_" + Guid.NewGuid().ToString("N"));
	private readonly TelteRexServer.Server m_Server;

	public HessianTests()
	{
		// xUnit makes a new instance for each test, so each test gets a server of its own and
		// client numbering starts again at 1.
		m_Server = new TelteRexServer.Server(new string[] { ServerCfg, "Port=" + FreePort(), "StateFolder=" + m_State });
		m_Server.Start();
	}

	public void Dispose()
	{
		m_Server.Stop();
		Directory.Delete(m_State, true);
	}

	/// <summary>
	/// Port 0 lets the system pick a free port. The probe is stopped before returning so the server
	/// can bind that port.
	/// </summary>
	private static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	private static object Call(string _Url, string _Method, object _Req)
	{
		CHessianMethodCaller caller = new CHessianMethodCaller(new CHessianProxyFactory(), new Uri(_Url));
		return caller.DoHessianMethodCall(typeof(com.telterex.service.ClientRequestHandler).GetMethod(_Method), new object[] { _Req });
	}

	private object Send(Request _Req)
	{
		_Req.Header.Prepare();
		_Req.PrepareReq();
		return Call(m_Server.BaseUrl + "remoting/HessianService", _Req.MethodOnServer, _Req);
	}

	private object Send(ServiceRequest _Req)
	{
		_Req.SrvcHeader.Prepare();
		_Req.PrepareReq();
		return Call(m_Server.BaseUrl + "remoting/HessianService", _Req.MethodOnServer, _Req);
	}

	private CCMP_IE_LoginRsp Login(string _User, string _Pswd)
	{
		// The credentials are static and shared. The finally puts the guest back even when the
		// call throws, so later requests are built as guest.
		Profs.User.CurrUserName = _User;
		Profs.User.CurrPswd = _Pswd;
		try
		{
			return ((LoginServiceResponse)Send(new LoginServiceRequest())).Response;
		}
		finally
		{
			Profs.User.CurrUserName = BaseParams.InitCfg.GuestUserName;
			Profs.User.CurrPswd = BaseParams.InitCfg.GuestPswd;
		}
	}

	private TopologyServiceResponseV2 Topology(params string[] _Macs)
	{
		// Static hooks that other tests set. They are cleared so that only the MACs given here
		// make up the request.
		TopologyServiceRequestV2.TplgyMngr = null;
		TopologyServiceRequestV2.CommCacheUpdtr = null;
		TopologyServiceRequestV2 req = new TopologyServiceRequestV2();
		req.Req = new CCMP_IE_TopologyReqV3[_Macs.Length];
		for (int ii = 0; ii < _Macs.Length; ii++)
		{
			req.Req[ii] = new CCMP_IE_TopologyReqV3();
			req.Req[ii].MacAddr = new CT_MacAddr(_Macs[ii]);
		}
		return (TopologyServiceResponseV2)Send(req);
	}

	private string Get(string _Path)
	{
		return new WebClient().DownloadString(m_Server.BaseUrl + _Path);
	}

	[Fact]
	public void Register_GivesEachClientANewIdInTheHeader()
	{
		ResRegister first = (ResRegister)Send(new ReqRegister());
		ResRegister second = (ResRegister)Send(new ReqRegister());
		Assert.Equal(ECStatus.SUCCESS, first.Status);
		// The server numbers clients from 1 in order of registration. That holds only because this
		// server is new for this test.
		Assert.Equal(1, first.Header.Cnc);
		Assert.Equal(2, second.Header.Cnc);
	}

	[Fact]
	public void Login_AnswersTheServerAddressCookieAndUserId()
	{
		CCMP_IE_LoginRsp guest = Login(BaseParams.InitCfg.GuestUserName, BaseParams.InitCfg.GuestPswd);
		Assert.Equal(ECStatus.SUCCESS, guest.ConnStatues);
		// The guest login answers a user id of -1. A named user gets the id from the server data.
		Assert.Equal(-1, guest.CnuId.Value);
		CCMP_IE_LoginRsp user = Login("dana@example.org", "dana-pass");
		Assert.Equal(ECStatus.SUCCESS, user.ConnStatues);
		Assert.Equal("127.0.0.1", user.CommServerIP.ToString());
		Assert.Equal("127.0.0.1", user.AppServerIP.ToString());
		Assert.NotEqual(0, user.Cookie);
		Assert.Equal(1001, user.CnuId.Value);
	}

	[Fact]
	public void Login_WrongPasswordIsRefused()
	{
		Assert.NotEqual(ECStatus.SUCCESS, Login("dana@example.org", "omer-pass").ConnStatues);
	}

	[Fact]
	public void Connect_OffersTheNewerUpdateWhichCanBeFetched()
	{
		ResConnect res = (ResConnect)Send(new ReqConnect());
		Assert.Equal(ECStatus.SUCCESS, res.Status);
		Assert.Equal(EUpdateFlags.NonCritical, res.Update.Flags);
		// 0x0001_0001_0000_0000, that is 281479271677952.
		Assert.Equal((1L << 48) | (1L << 32), res.Update.TelterexVer);
		Assert.Equal("127.0.0.1", res.Update.Host);
		string file = Path.Combine(Path.GetDirectoryName(ServerCfg), "updates", "TelteRexUpdate.cab");
		Assert.Equal(File.ReadAllText(file), Get(res.Update.Path));
	}

	[Fact]
	public void Topology_AnswersAKnownAPAndOffersTheCatalogs()
	{
		TopologyServiceResponseV2 res = Topology("00-1A-2B-3C-4D-02");
		CCMP_IE_TopologyRspV3 ap = Assert.Single(res.Rsp);
		Assert.Equal(5002, ap.CnrId.Value);
		Assert.Equal(ECategories.AIRPORT, ap.CategoryId);
		Assert.Equal(Vendors.ELoginType.SIGN_IN, ap.LoginType);
		Assert.True(ap.Paid);
		Assert.Equal(EApAccessibilityIds.NOT_PREFERRED, ap.Accessability.AccessibilityIds);
		Assert.Equal((short)12, ap.ConnectedUsers.Value);
		ResPartition catalog = Assert.Single(res.ResCommunityCache.ResPartitions);
		string file = Path.Combine(Path.GetDirectoryName(ServerCfg), "catalogs", catalog.PidName);
		Assert.Equal(File.ReadAllText(file), Get("catalogs/" + catalog.PidName));
		Assert.Contains("00-1A-2B-3C-4D-02", File.ReadAllText(Path.Combine(m_State, "reports.txt")));
	}

	[Fact]
	public void Topology_LeavesOutAnAPTheServerDoesNotKnow()
	{
		// An unknown MAC is listed before a known one; only the known one comes back.
		TopologyServiceResponseV2 res = Topology("00-1A-2B-3C-4D-03", "00-1A-2B-3C-4D-01");
		Assert.Equal(5001, Assert.Single(res.Rsp).CnrId.Value);
	}

	[Fact]
	public void ReportUpdate_IsRecordedAndAcknowledged()
	{
		ReportUpdateServiceResponse res = (ReportUpdateServiceResponse)Send(new ReportUpdateServiceRequest());
		Assert.True(res.Success);
		Assert.Contains("reportUpdate", File.ReadAllText(Path.Combine(m_State, "reports.txt")));
	}

	[Fact]
	public void AReplyOfAnotherTypeIsNoResponse()
	{
		HttpListener other = new HttpListener();
		// A second listener on another free port. It answers any call with an object that is not a
		// Response.
		string url = string.Format("http://127.0.0.1:{0}/", FreePort());
		other.Prefixes.Add(url);
		other.Start();
		ThreadPool.QueueUserWorkItem(delegate
		{
			HttpListenerContext ctx = other.GetContext();
			// The whole call is read before the reply is written.
			ctx.Request.InputStream.CopyTo(Stream.Null);
			new CHessianOutput(ctx.Response.OutputStream).WriteReply(new telterex.cl.Log());
			ctx.Response.Close();
		});
		// Call returns whatever type was decoded, so the caller has to check for Response itself.
		object reply = Call(url, "login", new LoginServiceRequest());
		other.Close();
		Assert.IsType<telterex.cl.Log>(reply);
		Assert.Null(reply as Response);
	}

	[Fact]
	public void TheSameObjectTwiceInOneCallIsReadBackAsOne()
	{
		TopologyServiceRequestV2 req = new TopologyServiceRequestV2();
		CCMP_IE_TopologyReqV3 ap = new CCMP_IE_TopologyReqV3();
		// The same instance twice: the stream must keep it as one reference.
		req.Req = new CCMP_IE_TopologyReqV3[] { ap, ap };
		MemoryStream call = new MemoryStream();
		new CHessianOutput(call).WriteCall("topologyV2", new object[] { req });
		// Rewound so the reader starts at the first byte written.
		call.Position = 0;
		string method;
		TopologyServiceRequestV2 read = (TopologyServiceRequestV2)new CHessianInput(call).ReadCall(out method)[0];
		Assert.Same(read.Req[0], read.Req[1]);
		// Distinct field objects of one instance must not be merged into one reference.
		Assert.NotSame(read.Req[0].CnrId, read.Req[0].SsId);
	}
}

using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Comm;
using CommEngine;
using Prot.Enums;
using Prot.ServerObjs.Req;
using services;
using SolveTo;
using telterex.cl;
using Util;
using Xunit;

public class ProtocolTests
{
	/// <summary>
	/// The MAC of the CafeFree line that Air writes.
	/// </summary>
	private static readonly byte[] CafeMac = { 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x01 };

	/// <summary>
	/// Answers CnrID 77 for any MAC; the last assertion of the first test checks for it.
	/// </summary>
	private class Finder : IApFinder
	{
		public APInfo FindAPInList(byte[] _MacAddr)
		{
			APInfo ap = new APInfo();
			ap.CnrID = 77;
			return ap;
		}
	}

	private class TopologyMan : ITopologyMan
	{
		public CCMP_IE_TopologyReqV3[] GetTopologyV3List() { return new CCMP_IE_TopologyReqV3[] { new CCMP_IE_TopologyReqV3() }; }
		public CCMP_IE_TopologyReqV4[] GetTopologyV4List() { return null; }
	}

	private class CacheUpdater : ICommCacheUpdater
	{
		public void UpdaeReqCommCache(out ReqCommunityCache _CcToUpdate)
		{
			_CcToUpdate = new ReqCommunityCache();
			_CcToUpdate.ReqPartition = new ReqPartition[] { new ReqPartition() };
			_CcToUpdate.ReqPartition[0].PidName = "p_1";
		}
	}

	/// <summary>
	/// Puts an open and a locked AP on the radio stand-in's air; associates to the open one when asked.
	/// </summary>
	private static void Air(bool _Associate)
	{
		string file = Path.Combine(Path.GetTempPath(), "telterex_test_radio.txt");
		// One line per AP: name, MAC, RSSI, security, key. The two lines use dashed and colon MAC
		// forms.
		File.WriteAllText(file, "CafeFree, 00-1A-2B-3C-4D-01, -48, OPEN,\nHomeNet, 00:1A:2B:3C:4D:03, -57, WPA, secret\n");
		Environment.SetEnvironmentVariable("TELTEREX_RADIO_FILE", file);
		bool changed = false;
		WiFiImpl.Refresh(ref changed);
		// Drops any association left by an earlier test.
		WiFiImpl.Disconnect();
		if (_Associate)
			Assert.True(WiFiImpl.Connect("CafeFree", CafeMac));
	}

	[Fact]
	public void Requests_BuildFromTheCurrentAssociation()
	{
		Air(true);
		Environment.SetEnvironmentVariable("DEVICE_OPERATOR", "Op1");
		string linkDir = Path.Combine(BaseParams.InitCfg.OneTouchLinksFolder, "5");
		Directory.CreateDirectory(linkDir);
		// The folder name 5 becomes the button index. LinkData is the text after the '#'.
		File.WriteAllText(Path.Combine(linkDir, "Home.lnk"), "17#\\Windows\\home.exe");
		CCMP_IE_ConnectionReport.ApFinder = new Finder();
		TopologyServiceRequestV2.TplgyMngr = new TopologyMan();
		TopologyServiceRequestV2.CommCacheUpdtr = new CacheUpdater();
		try
		{
			ReqRegister reg = new ReqRegister();
			reg.Header.Prepare();
			reg.PrepareReq();
			Assert.Equal(40, ReqRegister.GetUniqueDeviceID().Length);
			// With an AP associated, the no-APs-or-WiFi-off bit is clear.
			Assert.Equal((EClientFlags)0, reg.Flags & EClientFlags.NoApsAroundOrWiFiOff);

			Prot.Profs.User.CurrUserName = "Zoë";
			LoginServiceRequest login = new LoginServiceRequest();
			login.SrvcHeader.Prepare();
			login.PrepareReq();
			Assert.Equal(CafeMac, login.Req.MacAddr.Value);
			// The SSID is sent as ASCII with a terminating zero byte.
			Assert.Equal("CafeFree\0", Encoding.ASCII.GetString(login.Req.SsId.Value));
			// UTF-8 with a terminator: Z, o, two bytes for ë, then 0, so 5 bytes.
			Assert.Equal(Encoding.UTF8.GetBytes("Zoë\0"), login.Req.UserName);

			ReqConnect con = new ReqConnect();
			con.PrepareReq();
			Assert.Equal(CafeMac, con.Bssid);
			Assert.Equal("Op1", con.CellOperator);
			OneTouchBtnData btn = Array.Find(con.OneTouch, delegate(OneTouchBtnData _Btn) { return _Btn.Index == 5; });
			Assert.Equal("\\Windows\\home.exe", btn.LinkData);

			TopologyServiceRequestV2 topo = new TopologyServiceRequestV2();
			topo.PrepareReq();
			Assert.Equal("127.0.0.1", topo.ClientIP);
			Assert.Single(topo.Req);
			Assert.Equal("p_1", topo.ReqCommunityCache.ReqPartition[0].PidName);

			new ReportUpdateServiceRequest().PrepareReq();
			Assert.Equal(77, Prot.Profs.Client.CurrAccessPointID);
		}
		finally
		{
			Directory.Delete(linkDir, true);
			Prot.Profs.User.CurrUserName = BaseParams.InitCfg.GuestUserName;
			CCMP_IE_ConnectionReport.ApFinder = null;
			TopologyServiceRequestV2.TplgyMngr = null;
			TopologyServiceRequestV2.CommCacheUpdtr = null;
		}
	}

	[Fact]
	public void Requests_BuildWithNoAssociation()
	{
		Air(false);

		LoginServiceRequest login = new LoginServiceRequest();
		login.PrepareReq();
		// With no association the MAC is six zero bytes.
		Assert.Equal(new byte[6], login.Req.MacAddr.Value);

		ReqConnect con = new ReqConnect();
		con.PrepareReq();
		Assert.Equal(new byte[6], con.Bssid);

		TopologyServiceRequestV2 topo = new TopologyServiceRequestV2();
		topo.PrepareReq();
		Assert.Equal("0.0.0.1", topo.ClientIP);

		new ReportUpdateServiceRequest().PrepareReq();
		Assert.Equal((long)BaseParams.InitCfg.UnknownAccessPointID, Prot.Profs.Client.CurrAccessPointID);
	}

	[Fact]
	public void ConnectResponse_UpdateIsSavedAndDownloaded()
	{
		// The update's port is an Int16, so the file is served below 32768.
		TcpListener http = new TcpListener(IPAddress.Loopback, 20000 + System.Diagnostics.Process.GetCurrentProcess().Id % 10000);
		// 20000 plus pid mod 10000 gives a port from 20000 to 29999; for example pid 12345 gives
		// 22345.
		http.Start();
		Thread serve = new Thread(delegate()
		{
			using (TcpClient client = http.AcceptTcpClient())
			{
				NetworkStream stream = client.GetStream();
				// Reads the request once, then answers; Content-Length 11 is the length of "new
				// version".
				stream.Read(new byte[4096], 0, 4096);
				byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Length: 11\r\n\r\nnew version");
				stream.Write(reply, 0, reply.Length);
			}
		});
		serve.Start();
		string saved = Globals.TelteRexPath("TelteRexTest.cab");
		try
		{
			ResConnect res = new ResConnect();
			res.Update = new Update();
			res.Update.Flags = EUpdateFlags.NonCritical;
			res.Update.TelterexVer = 99;
			res.Update.Host = "http://127.0.0.1/";
			res.Update.Port = (short)((IPEndPoint)http.LocalEndpoint).Port;
			res.Update.Path = "/upd/TelteRexTest.cab";
			res.Update.DoUpdate();

			// Waits up to 10 s, polling every 100 ms.
			for (int i = 0; (i < 100) && !BaseParams.Update.UpdateComplete; i++)
				Thread.Sleep(100);
			Assert.True(BaseParams.Update.UpdateComplete);
			Assert.Equal("127.0.0.1", BaseParams.Update.Host);
			Assert.True(File.Exists(BaseParams.Update.UpdateParamsFileName));
			Assert.Equal("new version", File.ReadAllText(saved));
		}
		finally
		{
			http.Stop();
			File.Delete(saved);
			File.Delete(BaseParams.Update.UpdateParamsFileName);
		}
	}

	[Fact]
	public void TopologyResponse_ReadsCategoryLoginTypePaidAndAccessibility()
	{
		CCMP_IE_TopologyRspV3 rsp = new CCMP_IE_TopologyRspV3();
		// A new answer defaults to DEFAULT, UNKNOWN and not paid.
		Assert.Equal(Prot.ECategories.DEFAULT, rsp.CategoryId);
		Assert.Equal(Vendors.ELoginType.UNKNOWN, rsp.LoginType);
		Assert.False(rsp.Paid);

		rsp.CategoryId = Prot.ECategories.HOTEL;
		rsp.LoginType = Vendors.ELoginType.ACCEPT_TERMS;
		rsp.Paid = true;
		rsp.Accessability = new CT_Accessibility(EApAccessibilityIds.NOT_PREFERRED);
		Assert.Equal(Prot.ECategories.HOTEL, rsp.CategoryId);
		Assert.Equal(Vendors.ELoginType.ACCEPT_TERMS, rsp.LoginType);
		Assert.True(rsp.Paid);
		Assert.Equal(EApAccessibilityIds.NOT_PREFERRED, rsp.Accessability.AccessibilityIds);
	}

	[Fact]
	public void MacAddr_ParsesBothFormatsFormatsAndCompares()
	{
		byte[] mac = { 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x5E };
		CT_MacAddr dashed = new CT_MacAddr("00-1A-2B-3C-4D-5E");
		CT_MacAddr plain = new CT_MacAddr("001a2b3c4d5e");
		Assert.True(dashed.Equals(plain));
		Assert.True(plain.Equals(mac));
		Assert.Equal("00-1A-2B-3C-4D-5E", plain.ToString());
		// An 8-byte array equals the 6-byte MAC, so only the first six bytes count.
		Assert.True(new CT_MacAddr(new byte[] { 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x5E, 0, 0 }).Equals(mac));
		Assert.False(dashed.Equals(new CT_MacAddr("00-1A-2B-3C-4D-5F")));
		// Equal addresses hash alike, as keys of a dictionary must.
		Assert.Equal(dashed.GetHashCode(), plain.GetHashCode());
		Assert.Equal(new CT_IPAddr(new byte[] { 127, 0, 0, 1 }).GetHashCode(), new CT_IPAddr(new byte[] { 127, 0, 0, 1 }).GetHashCode());
	}

	[Fact]
	public void MeasurementMask_AddsBitsAndNamesThem()
	{
		CT_MeasurementType mask = new CT_MeasurementType(EMsrType.NotCllctd_Mask);
		// A mask with nothing collected is named "None".
		Assert.Equal("None", mask.ToString());

		mask = new CT_MeasurementType(EMsrType.ECllctd_Mask);
		mask.AddMsrType(EMsrType.EMsrTyp_Captive);
		mask.AddMsrType(EMsrType.EMsrTyp_Assoc);
		// 128 | 2048 | 1 = 2177.
		Assert.Equal(128 | 2048 | 1, mask.GetVal());
		Assert.Equal("AccChgd CP DfAP", mask.ToString());
	}
}

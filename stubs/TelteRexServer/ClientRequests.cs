// Part of the TelteRex server stand-in: the methods of com.telterex.service.ClientRequestHandler
// the client calls, each answered with the response class of telterexlib.dll that the client reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using CommEngine;
using Prot;
using Prot.Enums;
using services;
using SolveTo;
using telterex.cl;
using Vendors;

namespace TelteRexServer
{
	public partial class Server
	{
		private readonly Random m_Random = new Random();

		private object Call(string _Method, object _Req)
		{
			switch (_Method)
			{
				case "telterexClRegister":
					return Register((ReqRegister)_Req);
				case "login":
					return Login((LoginServiceRequest)_Req);
				case "telterexClConnect":
					return Connect((ReqConnect)_Req);
				case "topologyV2":
					return Topology((TopologyServiceRequestV2)_Req);
				case "reportUpdate":
					return ReportUpdate((ReportUpdateServiceRequest)_Req);
			}
			throw new MissingMethodException("ClientRequestHandler", _Method);
		}

		/// <summary>
		/// A new client id, one more than the clients registered so far (clients.txt of the state
		/// folder), in the response header.
		/// </summary>
		private ResRegister Register(ReqRegister _Req)
		{
			string clients = Path.Combine(FilePath("StateFolder"), "clients.txt");
			int id = (File.Exists(clients) ? File.ReadAllLines(clients).Length : 0) + 1;
			Record("clients.txt", id + " " + DateTime.Now.ToString("s") + " " + Dump(_Req));
			ResRegister res = new ResRegister();
			res.Status = ECStatus.SUCCESS;
			res.Header = new Header();
			res.Header.Cnc = id;
			res.Description = "Registered";
			return res;
		}

		/// <summary>
		/// Accepts a user of the users file with the right password ('*' there takes any, as for
		/// the guest): this server as comm and app server, a new session cookie, the user id.
		/// </summary>
		private LoginServiceResponse Login(LoginServiceRequest _Req)
		{
			string name = Encoding.UTF8.GetString(_Req.Req.UserName).TrimEnd('\0');
			string pswd = Encoding.UTF8.GetString(_Req.Req.Password).TrimEnd('\0');
			CCMP_IE_LoginRsp rsp = new CCMP_IE_LoginRsp();
			rsp.ConnStatues = ECStatus.STATUS_FAIL;
			foreach (string[] user in DataLines("Users"))
			{
				if ((user[0] == name) && ((user[1] == "*") || (user[1] == pswd)))
				{
					rsp.ConnStatues = ECStatus.SUCCESS;
					rsp.CommServerIP = new CT_IPAddr(IPAddress.Parse(ADDRESS).GetAddressBytes());
					rsp.AppServerIP = rsp.CommServerIP;
					rsp.Cookie = m_Random.Next(1, int.MaxValue);
					rsp.CnuId = new CT_CnuId(int.Parse(user[2]));
				}
			}
			LoginServiceResponse res = new LoginServiceResponse();
			res.Status = rsp.ConnStatues;
			res.Response = rsp;
			return res;
		}

		/// <summary>
		/// OK, with an Update when the update file's version (UpdateVersion) is newer than the
		/// client's.
		/// </summary>
		private ResConnect Connect(ReqConnect _Req)
		{
			ResConnect res = new ResConnect();
			res.Status = ECStatus.SUCCESS;
			Version ver = new Version(m_Settings["UpdateVersion"]);
			long verNum = ((long)ver.Major << 48) | ((long)ver.Minor << 32) | ((long)ver.Build << 16) | (long)ver.Revision;
			if (verNum > _Req.TelterexVer)
			{
				res.Update = new Update();
				res.Update.Flags = (EUpdateFlags)Enum.Parse(typeof(EUpdateFlags), m_Settings["UpdateFlags"]);
				res.Update.TelterexVer = verNum;
				res.Update.Title = m_Settings["UpdateTitle"];
				res.Update.Descr = m_Settings["UpdateDescr"];
				res.Update.Host = ADDRESS;
				res.Update.Port = (short)Port;
				res.Update.Path = UPDATES_URL + "/" + Path.GetFileName(FilePath("UpdateFile"));
				res.Update.Kbytes = (int)(new FileInfo(FilePath("UpdateFile")).Length / 1024);
			}
			return res;
		}

		/// <summary>
		/// Records each reported AP (reports.txt) and answers for those the hotspot file knows;
		/// offers the catalogs the client lacks or has older.
		/// </summary>
		private TopologyServiceResponseV2 Topology(TopologyServiceRequestV2 _Req)
		{
			List<CCMP_IE_TopologyRspV3> rsp = new List<CCMP_IE_TopologyRspV3>();
			foreach (CCMP_IE_TopologyReqV3 ap in _Req.Req ?? new CCMP_IE_TopologyReqV3[0])
			{
				Record("reports.txt", DateTime.Now.ToString("s") + " topologyV2 " + _Req.ClientIP + " " + Dump(ap));
				foreach (string[] spot in DataLines("Hotspots"))
				{
					if (string.Equals(spot[0], ap.MacAddr.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						rsp.Add(SpotInfo(spot, ap));
					}
				}
			}
			TopologyServiceResponseV2 res = new TopologyServiceResponseV2();
			res.Status = ECStatus.SUCCESS;
			res.Rsp = rsp.ToArray();
			res.ResCommunityCache = Catalogs(_Req.ReqCommunityCache);
			return res;
		}

		/// <summary>
		/// One line of the hotspot file:
		/// MAC CnrId Category LoginType Paid(0/1) Accessibility Users ServiceType Cipher SSID
		/// </summary>
		private static CCMP_IE_TopologyRspV3 SpotInfo(string[] _Spot, CCMP_IE_TopologyReqV3 _Ap)
		{
			CCMP_IE_TopologyRspV3 info = new CCMP_IE_TopologyRspV3();
			info.MacAddr = _Ap.MacAddr;
			info.MeasurmentMask = _Ap.MeasurmentMask;
			info.CnrId = new CT_CnrID(long.Parse(_Spot[1]));
			info.CategoryId = (ECategories)Enum.Parse(typeof(ECategories), _Spot[2]);
			info.LoginType = (ELoginType)Enum.Parse(typeof(ELoginType), _Spot[3]);
			info.Paid = (_Spot[4] == "1");
			info.Accessability = new CT_Accessibility((EApAccessibilityIds)Enum.Parse(typeof(EApAccessibilityIds), _Spot[5]));
			info.ConnectedUsers = new CT_Uint16();
			info.ConnectedUsers.Value = short.Parse(_Spot[6]);
			info.ApServiceType = new CT_ApServiceType();
			info.ApServiceType.Value = (byte)(int)Enum.Parse(typeof(EServiceType), _Spot[7]);
			info.EncType = new CT_Cipher((ECipher)Enum.Parse(typeof(ECipher), _Spot[8]));
			info.SsId = new CT_SSID(Encoding.UTF8.GetBytes(string.Join(" ", _Spot, 9, _Spot.Length - 9)));
			return info;
		}

		/// <summary>
		/// The files of the catalog folder the client has no partition of, or one with an older
		/// time stamp than the catalog stamps file gives (name stamp, one a line; 0 when missing).
		/// </summary>
		private ResCommunityCache Catalogs(ReqCommunityCache _Have)
		{
			Dictionary<string, long> stamps = new Dictionary<string, long>();
			foreach (string[] line in DataLines("CatalogStamps"))
			{
				stamps[line[0]] = long.Parse(line[1]);
			}
			List<ResPartition> offer = new List<ResPartition>();
			foreach (string file in Directory.GetFiles(FilePath("CatalogFolder")))
			{
				string name = Path.GetFileName(file);
				long stamp;
				stamps.TryGetValue(name, out stamp);
				bool current = false;
				if ((_Have != null) && (_Have.ReqPartition != null))
				{
					foreach (ReqPartition part in _Have.ReqPartition)
					{
						current |= (part.PidName == name) && (part.TimeStamp >= stamp);
					}
				}
				if (!current)
				{
					ResPartition part = new ResPartition();
					part.PidName = name;
					part.Url = BaseUrl + CATALOGS_URL;
					offer.Add(part);
				}
			}
			ResCommunityCache cache = new ResCommunityCache();
			cache.MaxPartitions = offer.Count;
			cache.ResPartitions = offer.ToArray();
			return cache;
		}

		/// <summary>
		/// Records the connection report (reports.txt) and acknowledges it.
		/// </summary>
		private ReportUpdateServiceResponse ReportUpdate(ReportUpdateServiceRequest _Req)
		{
			Record("reports.txt", DateTime.Now.ToString("s") + " reportUpdate " + Dump(_Req.Req));
			ReportUpdateServiceResponse res = new ReportUpdateServiceResponse();
			res.Status = ECStatus.SUCCESS;
			res.Success = true;
			return res;
		}

		/// <summary>
		/// An object as text for the records: its fields by name, byte arrays in hex.
		/// </summary>
		private static string Dump(object _Obj)
		{
			if ((_Obj == null) || (_Obj is string) || _Obj.GetType().IsPrimitive || _Obj.GetType().IsEnum)
			{
				return Convert.ToString(_Obj);
			}
			if (_Obj is byte[])
			{
				return BitConverter.ToString((byte[])_Obj);
			}
			List<string> parts = new List<string>();
			if (_Obj is IEnumerable)
			{
				foreach (object item in (IEnumerable)_Obj)
				{
					parts.Add(Dump(item));
				}
				return "[" + string.Join(" ", parts) + "]";
			}
			for (Type t = _Obj.GetType(); t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					parts.Add(field.Name + "=" + Dump(field.GetValue(_Obj)));
				}
			}
			return "{" + string.Join(" ", parts) + "}";
		}
	}
}

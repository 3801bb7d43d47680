// Stands in for the phone's Wi-Fi adapter (the driver and Zero Config calls behind Comm.WiFiImpl),
// compiled into telterexlib.dll. The air is a text file: $TELTEREX_RADIO_FILE, else radio.txt in the
// install folder. One access point a line, '#' starts a comment:
//     SSID, MAC, RSSI (dBm), security (OPEN, WEP or WPA), key
// Kept here per process: power (on at start), the scan list (the file as last read by Refresh),
// the association (made by Connect only with the right key for a locked AP, dropped when the AP
// leaves the air), the preferred (WZC) list with the keys that worked, and the IP address
// (127.0.0.1 while associated).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

using Util;

namespace Comm
{
	public class WiFiImpl
	{
		private class Spot
		{
			public string Ssid;
			public byte[] Mac;
			public int Rssi;
			public string Security;
			public string Key;

			public bool Locked
			{
				get { return (Security != string.Empty) && (Security != "OPEN"); }
			}

			public AccessPoint ToAccessPoint()
			{
				AccessPoint ap = new AccessPoint();
				ap.Name = Ssid;
				ap.MacAddr = (byte[])Mac.Clone();
				ap.Rssi = Rssi;
				ap.Locked = Locked;
				ap.IsWEP = (Security == "WEP");
				return ap;
			}

			public Spot WithKey(string _Key)
			{
				Spot spot = (Spot)MemberwiseClone();
				spot.Key = _Key;
				return spot;
			}

			public override string ToString()
			{
				return string.Join(",", new string[] { Ssid, BitConverter.ToString(Mac), Rssi.ToString(), Security });
			}
		}

		private static readonly object m_Lock = new object();
		private static bool m_Power = true;
		private static List<Spot> m_Scan = new List<Spot>();
		private static Spot m_Associated;
		private static List<Spot> m_Preferred = new List<Spot>();

		public static string AdapterName
		{
			get { return "WLAN1"; }
		}

		public static byte[] AdapterMacAddr
		{
			get { return new byte[] { 0x02, 0x00, 0x00, 0x00, 0x00, 0x01 }; }
		}

		/// <summary>
		/// Switching off drops the association and the scan list.
		/// </summary>
		public static bool Power
		{
			get { return m_Power; }
			set
			{
				lock (m_Lock)
				{
					m_Power = value;
					if (!value)
					{
						m_Associated = null;
						m_Scan.Clear();
					}
				}
			}
		}

		private static string RadioFile
		{
			get { return Environment.GetEnvironmentVariable("TELTEREX_RADIO_FILE") ?? Globals.TelteRexPath("radio.txt"); }
		}

		private static List<Spot> ReadAir()
		{
			List<Spot> spots = new List<Spot>();
			if (!File.Exists(RadioFile))
			{
				Log.EngineLog("Radio file {0} not found", RadioFile);
				return spots;
			}
			foreach (string line in File.ReadAllLines(RadioFile))
			{
				string text = line.Split('#')[0].Trim();
				if (text == string.Empty)
					continue;
				string[] parts = text.Split(',');
				try
				{
					Spot spot = new Spot();
					spot.Ssid = parts[0].Trim();
					spot.Mac = Globals.MacAddrStrToByteArray(parts[1].Trim().Replace(":", "-"));
					spot.Rssi = int.Parse(parts[2].Trim());
					spot.Security = (parts.Length > 3) ? parts[3].Trim().ToUpper() : string.Empty;
					spot.Key = (parts.Length > 4) ? parts[4].Trim() : string.Empty;
					spots.Add(spot);
				}
				catch (Exception)
				{
					Log.EngineLog("Radio file line skipped: {0}", line);
				}
			}
			return spots;
		}

		private static Spot FindSpot(List<Spot> _Spots, string _SSID, byte[] _MacAddr)
		{
			foreach (Spot spot in _Spots)
			{
				if ((_MacAddr != null) ? Globals.IsEqual(spot.Mac, _MacAddr) : (spot.Ssid == _SSID))
					return spot;
			}
			return null;
		}

		/// <summary>
		/// Scans: reads the air again. _NetListChanged tells whether the list differs from the last scan.
		/// </summary>
		public static void Refresh(ref bool _NetListChanged)
		{
			lock (m_Lock)
			{
				List<Spot> scan = m_Power ? ReadAir() : new List<Spot>();
				_NetListChanged = string.Join("\n", scan.ConvertAll<string>(Convert.ToString).ToArray()) !=
					string.Join("\n", m_Scan.ConvertAll<string>(Convert.ToString).ToArray());
				m_Scan = scan;
				if ((m_Associated != null) && (FindSpot(m_Scan, null, m_Associated.Mac) == null))
				{
					m_Associated = null;
				}
			}
		}

		/// <summary>
		/// The air file already names each AP's security, so there is nothing more to ask.
		/// </summary>
		public static void UpdateSecurityMode()
		{
		}

		/// <summary>
		/// Forgets the scan list; the next Refresh reads the air again.
		/// </summary>
		public static void ClearWiFiCard()
		{
			lock (m_Lock)
			{
				m_Scan = new List<Spot>();
			}
		}

		/// <summary>
		/// The APs of the last scan, as new objects on every call.
		/// </summary>
		public static IEnumerable<AccessPoint> APEnumerator
		{
			get
			{
				lock (m_Lock)
				{
					return m_Scan.ConvertAll<AccessPoint>(delegate(Spot _Spot) { return _Spot.ToAccessPoint(); });
				}
			}
		}

		public static List<AccessPoint> WZCProfiles
		{
			get
			{
				lock (m_Lock)
				{
					return m_Preferred.ConvertAll<AccessPoint>(delegate(Spot _Spot) { return _Spot.ToAccessPoint(); });
				}
			}
		}

		internal static void ClearPreferred()
		{
			lock (m_Lock)
			{
				m_Preferred.Clear();
			}
		}

		/// <summary>
		/// Associates to the AP of the last scan with this MAC (or, without one, this SSID). A locked
		/// AP needs its key; a working key is kept in the preferred list. Any earlier association is
		/// dropped first.
		/// </summary>
		public static bool Connect(string _SSID, byte[] _MacAddr, string _Password, bool _IsWEP, bool _NewPswd)
		{
			lock (m_Lock)
			{
				m_Associated = null;
				Spot spot = FindSpot(m_Scan, _SSID, _MacAddr);
				if ((spot == null) || !m_Power || (spot.Locked && (_Password != spot.Key)))
				{
					Log.EngineLog("Radio: connect to {0} failed", _SSID);
					return false;
				}
				Spot pref = FindSpot(m_Preferred, null, spot.Mac);
				if (pref != null)
				{
					m_Preferred.Remove(pref);
				}
				m_Preferred.Add(spot.WithKey(_Password));
				m_Associated = spot;
				Log.EngineLog("Radio: associated to {0}", spot.Ssid);
				return true;
			}
		}

		/// <summary>
		/// Connects with the key of the preferred list, if any.
		/// </summary>
		public static bool Connect(string _SSID, byte[] _MacAddr)
		{
			Spot pref;
			lock (m_Lock)
			{
				pref = FindSpot(m_Preferred, _SSID, _MacAddr);
			}
			return Connect(_SSID, _MacAddr, (pref != null) ? pref.Key : null, false, false);
		}

		public static void Disconnect()
		{
			lock (m_Lock)
			{
				m_Associated = null;
			}
		}

		public static bool IsAssociatedTo(string _SSID)
		{
			Spot assoc = m_Associated;
			return (assoc != null) && (assoc.Ssid == _SSID);
		}

		/// <summary>
		/// null when not associated.
		/// </summary>
		public static byte[] GetAssociatedMacAddr()
		{
			Spot assoc = m_Associated;
			return (assoc != null) ? (byte[])assoc.Mac.Clone() : null;
		}

		/// <summary>
		/// Always six bytes: all zeros when not associated.
		/// </summary>
		public static byte[] GetAssociatedMacAddrOldFrmt()
		{
			return GetAssociatedMacAddr() ?? (byte[])BaseParams.InitCfg.UnknownMacAddress.Clone();
		}

		/// <summary>
		/// null when not associated.
		/// </summary>
		public static string GetAssociatedMacAddrStr()
		{
			byte[] mac = GetAssociatedMacAddr();
			return (mac != null) ? Globals.MacAddrByteArrayToMacAddrStr(mac) : null;
		}

		/// <summary>
		/// Empty when not associated.
		/// </summary>
		public static string GetAssociatedSSID()
		{
			Spot assoc = m_Associated;
			return (assoc != null) ? assoc.Ssid : string.Empty;
		}

		/// <summary>
		/// 127.0.0.1 while associated, else null.
		/// </summary>
		public static IPAddress GetIPAddress()
		{
			return (m_Associated != null) ? IPAddress.Loopback : null;
		}
	}
}

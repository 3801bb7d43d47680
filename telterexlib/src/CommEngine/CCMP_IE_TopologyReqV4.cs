/*
 * Holds the fields that describe one access point for a topology report: identity (id, SSID, MAC),
 * radio and security settings, IP configuration, service type, measured link statistics, version
 * counters, reported coordinates and mapping type. Every field is set and read through a plain
 * property with no checks or conversion, except MappingType, which stores its enum in one byte.
 * This class computes neither SIZE nor MsgLength; both hold only what is assigned to them.
 */
using SolveTo;

namespace CommEngine
{
	/// <summary>
	/// Holds all the AP topology info needed to build the topology request.
	/// </summary>
	public class CCMP_IE_TopologyReqV4
	{
		/// <summary>
		/// Raw int id of the element; nothing here checks it against the IE id enumeration.
		/// </summary>
		private int m_ieId;
		private int m_msgLength;
		private CT_CnrID m_cnrId;
		private CT_SSID m_ssId;
		
		/// <summary>
		/// CT_MacAddr is a class, so this field and m_routerMacAddr are null until assigned.
		/// </summary>
		private CT_MacAddr m_macAddr;
		
		/// <summary>
		/// Despite the mask name, this is stored as a single CT_MeasurementType value with no bit
		/// handling in this class.
		/// </summary>
		private CT_MeasurementType m_measurmentMask;
		/// <summary>
		/// Typed as CT_NetworkType, whose constants are 0 for infrastructure and 1 for ad hoc.
		/// Being a class, it is null until assigned.
		/// </summary>
		private CT_NetworkType m_apBand;
		private CT_Cipher m_encType;
		/// <summary>
		/// Plain byte with no range check, so any value from 0 to 255 is kept as given.
		/// </summary>
		private byte m_keyEncIdx;
		private CT_Accessibility m_accessability;

		/// <summary>
		/// The gateway, DNS and subnet mask are independent CT_IPAddr properties; nothing here
		/// relates one to another.
		/// </summary>
		private CT_IPAddr m_defaultGw;
		private CT_IPAddr m_dns;
		private CT_IPAddr m_subnetMask;
		private CT_MacAddr m_routerMacAddr;

		
		/// <summary>
		/// CT_ApServiceType stores one byte and exposes it as EServiceType.
		/// </summary>
		private CT_ApServiceType m_apServiceType;

		/// <summary>
		/// The basic version and the RSSI figures use CT_Uint32, while modulation, retransmission
		/// and ping figures use CT_Uint16.
		/// </summary>
		private CT_Uint32 m_topologyBasicVer;
		/// <summary>
		/// Reserved2 to Reserved4 carry no meaning in this class; they are stored and returned
		/// unchanged.
		/// </summary>
		private CT_Uint32 m_reserved2;
		private CT_Uint32 m_reserved3;
		private CT_Uint32 m_reserved4;
		private CT_Uint32 m_avgRssi;
		private CT_Uint32 m_rssiVariance;
		private CT_Uint16 m_avgModulation;
		private CT_Uint16 m_avgRetrans;
		private CT_Uint16 m_pingAvgDelay;
		private CT_Uint16 m_pingVariance;

		

		private CT_Uint32 m_locationVer;
		private CT_Uint32 m_mapperVer;

		/// <summary>
		/// Latitude and longitude are separate CT_Double objects, null until assigned.
		/// </summary>
		private CT_Double m_reportedLat;
		private CT_Double m_reportedLong;


		/// <summary>
		/// Kept as a byte; the MappingType property converts to and from EMappingType.
		/// </summary>
		private byte m_MappingType;


		/// <summary>
		/// Public field rather than a property, left at 0 unless assigned.
		/// </summary>
		public int SIZE;

		#region m_ieId

		/// <summary>
		/// The information element id.
		/// </summary>
		public int IeId
		{
			get
			{
				return this.m_ieId;
			}
			set
			{
				this.m_ieId = value;
			}
		}

		#endregion

		/// <summary>
		/// The length of the information element.
		/// </summary>
		public int MsgLength
		{
			get
			{
				return this.m_msgLength;
			}
			set
			{
				this.m_msgLength = value;
			}
		}
		/// <summary>
		/// The id of the AP
		/// </summary>
		public CT_CnrID CnrId
		{
			get
			{
				return this.m_cnrId;
			}
			set
			{
				this.m_cnrId = value;
			}
		}

		/// <summary>
		/// The ssid of the AP
		/// </summary>
		public CT_SSID SsId
		{
			get
			{
				return this.m_ssId;
			}
			set
			{
				this.m_ssId = value;
			}
		}
		/// <summary>
		///Spot mac address.
		/// </summary>
		public CT_MacAddr MacAddr
		{
			get
			{
				return this.m_macAddr;
			}
			set
			{
				this.m_macAddr = value;
			}
		}

		#region measurementType

		/// <summary>
		/// Pass-through accessor. The same unchecked get/set pattern holds for every property from
		/// here down to ReportedLong.
		/// </summary>
		public CT_MeasurementType MeasurmentMask
		{
			get { return m_measurmentMask; }
			set { m_measurmentMask = value; }
		}

		#endregion


		#region apBand

		public CT_NetworkType ApBand
		{
			get { return m_apBand; }
			set { m_apBand = value; }
		}

		#endregion
		
		#region encType

		public CT_Cipher EncType
		{
			get { return m_encType; }
			set { m_encType = value; }
		}

		#endregion

		#region keyEncIdx

		public byte KeyEncIdx
		{
			get { return m_keyEncIdx; }
			set { m_keyEncIdx = value; }
		}

		#endregion

		#region accessability

		public CT_Accessibility Accessability
		{
			get { return m_accessability; }
			set { m_accessability = value; }
		}

		#endregion

	
		#region defaultGw

		public CT_IPAddr DefaultGw 
		{
			get {return m_defaultGw;}
			set {m_defaultGw = value;}
		}

		#endregion

		#region dns

		public CT_IPAddr Dns
		{
			get {return m_dns;}
			set	{m_dns = value;}
		}

		#endregion

		#region subnetMask

		public CT_IPAddr SubnetMask
		{
			get {return m_subnetMask;}
			set {m_subnetMask = value;}
		}

		#endregion

		#region routerMacAddr

		public CT_MacAddr RouterMacAddr
		{
			get {return m_routerMacAddr;}
			set {m_routerMacAddr = value;}
		}

		#endregion

		#region apServiceType

		public CT_ApServiceType ApServiceType
		{
			get {return m_apServiceType;}
			set {m_apServiceType = value;}
		}

		#endregion

		#region topologyBasicVer

		public CT_Uint32 TopologyBasicVer
		{
			get {return m_topologyBasicVer;}
			set {m_topologyBasicVer = value;}
		}

		#endregion

		#region reserved2

		public CT_Uint32 Reserved2
		{
			get {return m_reserved2;}
			set {m_reserved2 = value;}
		}

		#endregion

		#region reserved3

		public CT_Uint32 Reserved3
		{
			get {return m_reserved3;}
			set {m_reserved3 = value;}
		}

		#endregion

		#region reserved4

		public CT_Uint32 Reserved4
		{
			get {return m_reserved4;}
			set {m_reserved4 = value;}
		}

		#endregion

		#region avgRssi

		public CT_Uint32 AvgRssi
		{
			get {return m_avgRssi;}
			set {m_avgRssi = value;}
		}

		#endregion

		#region rssiVariance

		public CT_Uint32 RssiVariance
		{
			get { return m_rssiVariance; }
			set { m_rssiVariance = value; }
		}

		#endregion

		#region avgModulation

		public CT_Uint16 AvgModulation
		{
			get { return m_avgModulation; }
			set { m_avgModulation = value; }
		}

		#endregion

		#region avgRetrans

		public CT_Uint16 AvgRetrans
		{
			get { return m_avgRetrans; }
			set { m_avgRetrans = value; }
		}

		#endregion

		#region pingAvgDelay

		public CT_Uint16 PingAvgDelay
		{
			get { return m_pingAvgDelay; }
			set { m_pingAvgDelay = value; }
		}

		#endregion

		#region pingVariance

		public CT_Uint16 PingVariance
		{
			get {return m_pingVariance;}
			set {m_pingVariance = value;}
		}

		#endregion

		#region locationVer

		public CT_Uint32 LocationVer
		{
			get {return m_locationVer;}
			set {m_locationVer = value;}
		}

		#endregion

		#region mapperVer

		public CT_Uint32 MapperVer
		{
			get {return m_mapperVer;}
			set {m_mapperVer = value;}
		}

		#endregion

		#region reportedLat

		public CT_Double ReportedLat
		{
			get {return m_reportedLat;}
			set {m_reportedLat = value;}
		}

		#endregion

		#region reportedLong

		public CT_Double ReportedLong
		{
			get {return m_reportedLong;}
			set {m_reportedLong = value;}
		}

		#endregion

		#region m_mappingType



		public Prot.Enums.EMappingType MappingType
		{
			// Reading casts the stored byte back to the enum, so a byte with no matching member
			// comes back as an unnamed enum value.
			get { return (Prot.Enums.EMappingType)m_MappingType; }
			// Setting keeps only the low 8 bits of the enum value; for example, 0x102 would be
			// stored as 0x02 and read back as 2.
			set { m_MappingType = (byte)value; }
		}

		#endregion

	}
}

using System;
using System.Security.Cryptography;

namespace Prot
{
	public abstract class BaseIE
	{
		private readonly Enums.CCMPIEIDS m_ID;

		public BaseIE(Enums.CCMPIEIDS _ID)
		{
			m_ID = _ID;
		}

		public Enums.CCMPIEIDS ID
		{
			get { return m_ID; }
		}
	}

	public enum ECategories : byte
	{
		DEFAULT = 0,
		RESTAURANT = 1,
		TRANSPORTATION = 3,
		PARK = 4,
		LIBRARY = 5,
		HOTEL = 7,
		COFFEESHOP = 8,
		RECREATION = 9,
		OFFICE = 10,
		MEDICAL = 11,
		COMMUNITY = 12,
		RETAIL = 13,
		OTHER = 14,
		SCHOOL = 17,
		EDUCATION = 18,
		BOOK_STORE = 19,
		AIRPORT = 20,
		PORT = 21,
		ENTERTAINMENT = 22,
		CAMPING = 23,
		MALL = 24,
		CLUB = 25,
		SHOP = 26,
		BUSINESS = 27,
		HOSPITAL = 28,
		TOURIST = 29,
		RESIDENTIAL = 30,
		ORGANIZATION = 31,
		Last = 32	// keep last
	}
}

namespace Prot.Enums
{
	#region Enums

	/// <summary>
	/// Client and Server IE IDs
	/// </summary>
	public enum CCMPIEIDS : ushort
	{
		CCMP_IE_ID_DUMMY1 = 0,					// 0 - First value in the list must start with 0
		CCMP_IE_ID_DUMMY2 = 1,
		CCMP_IE_ID_CLIENT_REG_RES,				// 2 - Res IE, can be sent from the GW to the client
		CCMP_IE_ID_NETWORK_PROFILE_RES,			// 3 - Res IE, can be sent from the GW to the client
		CCMP_IE_ID_AP_REG_REQ,					// 4 - Req IE, can be sent from the client to the GW
		CCMP_IE_ID_AP_REG_RES,					// 5 - Res IE, can be sent from the GW to the client
		CCMP_IE_ID_CONNECT_RES,					// 6 - Res IE, can be sent from the GW to the client
		CCMP_IE_ID_DUMMY3,						// 7	
		CCMP_IE_ID_DUMMY4,						// 8
		CCMP_IE_ID_DUMMY5,						// 9	
		CCMP_IE_ID_DUMMY6,						// 10
		CCMP_IE_ID_DISCONNECT,					// 11 - Req IE, can be sent from the client to the GW, and DisConnectRes from the GW to the client
		CCMP_IE_ID_DUMMY7,						// 12
		CCMP_IE_ID_DUMMY8,						// 13
		CCMP_IE_ID_TRACE_RES,					// 14 - Res IE, can be sent from the GW to the client
		CCMP_IE_ID_ONGOING_LOG,					// 15 - Req IE, can be sent from the client to the GW, optionally used if the client can start log reporting
		CCMP_IE_ID_RET_LOG_FILE_RES,			// 16 - Res IE, can be sent from the GW to the client
		CCMP_IE_ID_REPORT_FILE_REQ,				// 17 - Req IE, can be sent from the client to the GW
		CCMP_IE_ID_ACCESS_REQ,					// 18 - Req IE, can be sent from the client to the GW
		CCMP_IE_ID_ACCESS_RES,					// 19 - Res IE, can be sent from the GW to the client
		CCMP_IE_ID_LOGIN_REQ,					// 20 - Req IE, can be sent from the client to the GW
		CCMP_IE_ID_LOGIN_RES,					// 21 - Res IE, can be sent from the GW to the client
		CCMP_IE_ID_PASS_RET_REQ,				// 22 - Req IE, can be sent from the client to the GW
		CCMP_IE_ID_PASS_RET_RES,				// 23 - Res IE, can be sent from the GW to the client
		CCMP_IE_ID_DUMMY9,						// 24
		CCMP_IE_ID_DUMMY10,						// 25
		CCMP_IE_ID_BIN_FILE_REQ,				// 26 - Req IE, can be sent from the client to the GW
		CCMP_IE_ID_BIN_FILE_RES,				// 27 - Res IE, can be sent from the GW to the client
		CCMP_IE_ID_CLIENT_REG_REQ,				// 28 - Req IE, can be sent from the client to the GW
		CCMP_IE_ID_DUMMY15,						// 29
		CCMP_IE_ID_CONNECT_REPORT,				// 30 - Req IE, can be sent from the client to the GW
		CCMP_IE_ID_AP_UNREG_REQ,				// 31
		CCMP_IE_ID_AP_UNREG_RES,				// 32
		CCMP_IE_ID_DUMMY16,						// 33
		CCMP_IE_ID_LOGGER_INFO_RES, 			// 34 - Res IE sent by the gateway to the client with loggers information

		CCMP_IE_ID_DUMMY11,						// 35
		CCMP_IE_ID_DUMMY12,						// 36
		CCMP_IE_ID_DUMMY13,						// 37

		CCMP_IE_ID_EXTENDED_LIFE_REQ,			// 38 - Req IE, client request IE to check extented life license
		CCMP_IE_ID_CONDOR_CONF_RES,				// 39

		CCMP_IE_ID_TOPOLOGY_REQ,				// 40 Apr2010
		CCMP_IE_ID_TOPOLOGY_RES, 				// 41 Apr2010

		CCMP_IE_ID_CACHE_RET_REQ,				// 42 - Req IE, client request IE to retrieve cache from gw server
		CCMP_IE_ID_CACHE_RET_RES,				// 43 - Res IE, gw server response to client with cache header

		CCMP_IE_ID_NON_VISIBLE_REP_REQ,			// 44 - Req IE, client request IE to report non visible networks
        CCMP_IE_ID_LOCATION_REPORT,             // 45 - Request IE, contain the user location data
		CCMP_IE_ID_CRITICAL_ERROR_LOG_REQ,

		// client update
		CCMP_IE_ID_VERSION_UPDATE,
		CCMP_IE_ID_STATISTIC_FILES_RES,
		CCMP_IE_ID_STATISTIC_INFO_RES,
		CCMP_IE_ID_CONNECT_REQ,
		CCMP_IE_ID_MEASURMENT_PARAMS,
		CCMP_IE_ID_LOGGER_PROF_RES,   //52 - logger profile

		CCMP_IE_ID_SERVER_INFO_RES,//53
		CCMP_NUMBER_OF_IES,						// 54
		CCMP_IE_ID_HEADER = 55
	}

	/// <summary>
	/// CCMP telterexProt Request IDs
	/// </summary>
	public enum CCMPReqIDS
	{
		CCMP_REQ_ID_CLIENT_REG = 0,	// Must start with 0 (needed for enums bitmap)
		CCMP_REQ_ID_AP_REG,
		CCMP_REQ_DUMMY1,
		CCMP_REQ_ID_REPORT_LOG_FILE,
		CCMP_REQ_DUMMY2,
		CCMP_REQ_DUMMY3,
		CCMP_REQ_ID_DISCONNECT_REQ,
		CCMP_REQ_DUMMY4,
		CCMP_REQ_ID_ACCESS_REQ,
		CCMP_REQ_ID_LOGIN_REQ,
		CCMP_REQ_ID_PASS_RET,
		CCMP_REQ_DUMMY5,
		CCMP_REQ_ID_BIN_FILE_REQ,
		CCMP_REQ_ID_CON_REPORT,
		CCMP_REQ_ID_AP_UNREG_REQ,

		CCMP_REQ_ID_EXTENDED_LIFE,
		CCMP_REQ_ID_TOPOLOGY_REQ,
		CCMP_REQ_ID_CACHE_RETRIVE,
		CCMP_REQ_ID_CON_REQ,
		
		CCMP_REQ_MAX_ID				// keep it last
	}

	/// <summary>
	/// CCMP telterexProt Response IDs
	/// </summary>
	public enum CCMPResIDS
	{
		CCMP_RES_ID_CLIENT_REG = 0,	// Must start with 0 (needed for enums bitmap)
		CCMP_RES_ID_AP_REG,
		CCMP_RES_DUMMY1,
		CCMP_RES_ID_REPORT_LOG_FILE,
		CCMP_RES_DUMMY2,
		CCMP_RES_DUMMY3,
		CCMP_RES_DUMMY4,
		CCMP_RES_DUMMY5,
		CCMP_RES_ID_ACCESS_RES,
		CCMP_RES_ID_LOGIN_RES,
		CCMP_RES_ID_PASS_RET,
		CCMP_RES_DUMMY6,
		CCMP_RES_ID_BIN_FILE_RES,
		CCMP_RES_ID_CON_REPORT,
		CCMP_RES_ID_AP_UNREG_RES,
		CCMP_RES_ID_EXTENDED_LIFE,
		CCMP_RES_ID_TOPOLOGY_RES,
		CCMP_RES_ID_CACHE_RETRIVE,
		CCMP_RES_ID_CON_RES,
	}

	public enum ECipher : byte
	{
		NONE = 0,
		ENCRYPTED = 1,
		WEP = 2,
		WPA = 3,
		OPEN = NONE,
		WPA_AES = WPA
	}

	public enum EPlatform
	{
		PC_Laptop = 1,
		PC_Desktop = 100,
		WM_PPC = 1000,
		WM_SmartPhone = 2000,
		SymbianTouch = 10000,
		SymbianNonTouch = 11000,
		IPhone = 30000,
		Ipod = 31000
	}

	public enum EConnectionType : byte
	{
		DIALUP_14_4K = 0,
		DIALUP_28_8K = 1,
		DIALUP_56_6K = 2,
		ISDN_64K = 3,
		ISDN_128K = 4,
		DSL_256K = 5,
		DSL_512K = 6, 
		DSL_1024K = 7,
		DSL_2048K = 8,
		CABLE_T1 = 9,
		CABLE_T3 = 10
	}

	public enum EOSVersion
	{
		OS_XP = 0,
		OS_VISTA = 1,
		OS_MAC = 2,
		OS_CE = 3,
		OS_Symbian = 4,
	}

	public enum EApStateIds
	{
		AP_STATE_IGNORE = 0,
		AP_STATE_BLOCKED = 1,
		AP_STATE_NOT_AUTHORIZED = 2,
		AP_STATE_AUTHORIZED = 3,
		AP_STATE_ACNR = 4,
		AP_STATE_NON_TELTEREX = 5,
	}

	/// <summary>
	/// Old status codes
	/// </summary>
	public enum ECStatus : byte
	{
		STATUS_OK = 0,
		SUCCESS = STATUS_OK,
		STATUS_FAIL = 1,
		STATUS_CANCELED = 2,
		STATUS_TIMEOUT = 3,
		STATUS_PARAM_ERROR = 4,
		ENGAGED = 5,			// the user is logged in elsewhere
		STATUS_PROTOCOL_ERROR = 9,
		STATUS_USER_DOES_NOT_EXIST = 18,
		STATUS_PWD_RETRIEVE_ERROR = 27
	}

	public enum ERelation
	{
		eNoRelationship = 0,
		eFriendshipApproved  = 1,
		eFriendshipNotApprovedYet = 2,
		eFriendshipNeedsMyApproval  = 3,
		eFriendshipNotApprovedAtAll = 4
	}
	public enum EMessageItemType
	{
		eFriendshipNotSpecified = 0,
		eFriendshipRequest = 1,
		eFriendshipConfirm = 2,
		eFriendshipMutualConfirm = 3,
		eFriendshipDeny = 4,
		eRemoveFriend = 5,
		eMappingRequest = 6,
		eFriendshipLater = 7
	}

	public enum EGender
	{
		eMale,
		eFemale, 
		eUnKnown
	}
	public enum EMappingType : byte
	{
		eNotMappedType = 0, 
		eGPSBackBoneMappedType = 1, 
		eMMLMappedType = 2, 
		ePartnerMappedType = 3, 
		eGPSUserMappedType = 4, 
		eAutoMappedType = 5,
		eNoInformationType = 15, 
		eMaxMappingType = 16
	}
	public enum ERouterType
	{
		eNetwork,
		eAdHoc,
		eUnKnownNetwork
	}
	public enum EInactivityState
	{
		eConNotInit,
		eConActive,
		eConInactive
	}
	public enum EFireWallType
	{
		eFWSignaling,
		eFWInternetNoWLan,
		eFWInternetWithWLan,
		eFWNone
	}
	public enum EServerType
	{
		GateServer = 0,
		LoginServer = 1,
		CommEngineSerer = 2,
		AppServer = 3,
		LogServer = 4,
		CacheServer = 5
	}

	public enum EServiceType
	{
		eServiceNone,
		eServiceCaptivePortal
	}

	/// <summary>
	/// The different encryption types 
	/// </summary>
	public enum EEncType
	{
		eNotEnc,
		eGenEnc,
		eWepEnc,
		eWpaEnc,
		eWpa2Enc
	}

	#region EReportLogType


	/// <summary>
	/// A combination of the different log report types
	/// </summary>
	public enum ELogReportType : ushort
	{
		REPORT_LOG_MASK_NONE = 0,
		REPORT_LOG_MASK_CRITICAL_CRASH = 1,
		REPORT_LOG_MASK_LOG_FILE = 2,
		REPORT_LOG_MASK_STATISTICS = 4
	}

	#endregion EReportLogType

	#region  Client Flags

	public enum EClientFlags:ulong
	{
		AdapterIsDisabled = (1 << 0),
		ServiceIsStopped = (1 << 1),
		OtherWiFiManager = (1 << 2),
		NoWiFiCard = (1 << 3),
		NoApsAroundOrWiFiOff = (1 << 4),
		LanIsConnected = (1 << 5),
		ApIsConnected = (1 << 6),
        UseTodayOrHomePlugIn = (1<<7),
	}

	#endregion Client Flags

	public enum EUpdateFlags : byte
	{
		NoUpdate = 0,
		NonCritical = 1,
		Critical = 2
	}

	#region Version Update Flags

	public enum EVerUpdateFlags
	{
		NO_UPDATE = 0,
		NON_CRITICAL_UPDATE = 1,
		CRITICAL_UPDATE = 2,
		CLIENT_UPDATE = 4,
		DRIVER_UPDATE = 8
	}

	#endregion Version Update Flags

	#region Message Type

	/// <summary>
	/// Log Messages Type 
	/// </summary>
	/// <remarks>each type has a values that implies its level</remarks>
	public enum EMsrType
	{
        MSR_TYPE_NONE = 0,
		MSR_TYPE_DEFAULT_AP = 1,

		MSR_TYPE_LONG_TRIP_MEASURED = 64,

		MSR_TYPE_ACCESSIBILITY_STATE_CHANGED = 128,
		
		MSR_TYPE_CAPTIVE_PORTAL_DETECTED = 2048,

		NotCllctd_Mask = MSR_TYPE_NONE,
		EMsrTyp_Assoc = MSR_TYPE_DEFAULT_AP,
		ECllctd_Mask = MSR_TYPE_ACCESSIBILITY_STATE_CHANGED,
		EMsrTyp_Captive = MSR_TYPE_CAPTIVE_PORTAL_DETECTED,
	}

	#endregion Message Type

	#region Ap Accessibility

	public enum EApAccessibilityIds
	{
		NOT_MEASURED = 0,
		NO_GW = 1,
		KNOWN_GW = 2,
		INTERNET_ACCESS = 3,
		// the server's verdict
		GOOD,
		BAD,
		BLOCKED,
		NOT_PREFERRED,
		// what the client measured
		INET_USER = INTERNET_ACCESS,
		INET_NOT_FREE = KNOWN_GW,
	}
	#endregion Ap Accessibility
	#endregion Enums

}

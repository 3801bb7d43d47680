using Prot.Enums;

using SolveTo;

namespace CommEngine
{
	/// <summary>
	/// The CNR has received a login request from the CNU and has authenticated the CNU .
	/// </summary>
	public class CCMP_IE_LoginRsp
	{
		private int m_ieId;
		private int m_msgLength;
		/// <summary>
		/// One byte holding an ECStatus value; values above 255 are truncated by the setter.
		/// </summary>
		private byte m_connStatues;	//ECStatus
		private CT_IPAddr m_commServerIP;
		private CT_IPAddr m_appServerIP;
		private int m_cookie;
		private CT_CnuId m_cnuId;
	
		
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
		/// The where does the CNU stands with the CNC.
		/// </summary>
		public ECStatus ConnStatues
		{
			// Casts the stored byte back to ECStatus, so a byte with no matching name still comes
			// back as a number.
			get
			{
				return (ECStatus)m_connStatues;
			}
			set
			{
				m_connStatues = (byte)value;
			}
		}
		
		/// <summary>
		///  Communication Server IP address.
		/// </summary>
		public CT_IPAddr CommServerIP
		{
			get
			{
				return this.m_commServerIP;
			}
			set
			{
				this.m_commServerIP = value;
			}
		}

		public CT_IPAddr AppServerIP
		{
			get
			{
				return this.m_appServerIP;
			}
			set
			{
				this.m_appServerIP = value;
			}
		}

		public int Cookie
		{
			get
			{
				return this.m_cookie;
			}
			set
			{
				this.m_cookie = value;
			}
		}

		public CT_CnuId CnuId
		{
			get
			{
				return this.m_cnuId;
			}
			set
			{
				this.m_cnuId = value;
			}
		}

		/// <summary>
		/// SIZE is never set here and stays 0 until a caller assigns it.
		/// </summary>
		public int SIZE;

		/// <summary>
		/// The cookie is an int, hence four bytes on the wire.
		/// </summary>
		public int COOKIE_SIZE = 4;
	}
}

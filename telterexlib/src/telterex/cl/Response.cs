/*
 * Base for server responses. A subclass passes its response id to the constructor, and the header
 * and status are set afterwards through properties.
 */
using Prot.Enums;

namespace telterex.cl
{
	/// <summary>
	/// The base class for a response.
	/// </summary>
	public abstract class Response : Service
	{
		// fields
		private Header header;
		private int rspID;
		/// <summary>
		/// Stored in one byte, so ECStatus values above 255 keep only their low 8 bits.
		/// </summary>
		private byte status;

		public Response(CCMPResIDS _ID)
		{
			this.rspID = (int)_ID;
		}

		// properties
		public CCMPResIDS ID
		{
			get
			{
				return (CCMPResIDS)this.rspID;
			}
			set
			{
				this.rspID = (int)value;
			}
		}
		
		public Header Header
		{
			get
			{
				return this.header;
			}
			set
			{
				this.header = value;
			}
		}

		public ECStatus Status
		{
			get
			{
				return (ECStatus)status;
			}
			set 
			{
				status = (byte)value;
			}
		}
	}
}

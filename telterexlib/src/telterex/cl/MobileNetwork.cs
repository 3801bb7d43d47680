/*
 * Network tuning values for a mobile client: packet retry count, packet and transaction timeouts,
 * background scan setting, and the most topology spots to report. All are plain fields with no
 * range checks; ResConnect carries one next to PcNetwork.
 */
namespace telterex.cl
{
	/// <summary>
	/// Network settings for a mobile client.
	/// </summary>
	public class MobileNetwork
	{
		/// <summary>
		/// Short fields hold at most 32767, and nothing here clamps them.
		/// </summary>
		private short pktRetry;
		private short pktTimeout;
		private short transTimeout; 
		private int bgScan; 
		//xtra
		private short maxTplgySpots;

		public short PktRetry
		{
			get 
			{
				return this.pktRetry;
			}
			set
			{
				this.pktRetry = value;
			}
		}
		
		public short MaxTplgySpots
		{	
			get 
			{
				return this.maxTplgySpots;
			}
			set
			{
				this.maxTplgySpots = value;
			}
		}
	
		public short PktTimeout
		{
			get 
			{
				return this.pktTimeout ;
			}
			set
			{
				this.pktTimeout = value;
			}
		}

		public short TransTimeout
		{
			get 
			{
				return this.transTimeout;
			}
			set
			{
				this.transTimeout = value;
			}
		}
		public int BgScan
		{
			get 
			{
				return this.bgScan ;
			}
			set
			{
				this.bgScan = value;
			}
		}
	}
}

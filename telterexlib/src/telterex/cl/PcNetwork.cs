/*
 * Network tuning values for a PC client: packet retry count and timeout, topology and scan
 * intervals, and the most topology spots to report. The fields are plain values with no unit or
 * range checks; ResConnect carries one next to MobileNetwork.
 */
namespace telterex.cl
{
	/// <summary>
	/// Network settings for a PC client.
	/// </summary>
	public class PcNetwork
	{
		private short pktRetry;
		private short pktTimeout;
		private int tplgyInterval;
		private int scanInterval;
		//xtra:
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

		public short PktTimeout
		{
			get 
			{
				return this.pktTimeout;
			}
			set
			{
				this.pktTimeout = value;    
			}
		}

		public int TplgyInterval
		{
			get 
			{
				return this.tplgyInterval;
			}
			set
			{
				this.tplgyInterval = value;
			}
		}
		
		public int ScanInterval	
		{
			get 
			{
				return this.scanInterval;
			}
			set
			{
				this.scanInterval = value;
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
	}
}

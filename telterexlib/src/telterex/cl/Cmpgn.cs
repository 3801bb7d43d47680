/*
 * Campaign details attached to a request. The constructor reads the campaign id and channel from
 * the registry through RegKey, and logs any failure instead of throwing. The keyword, creative,
 * referring URL, landing page, download date and cookie are left for callers to set. ToString
 * lists all eight values for logging.
 */
using System;
using Util;


namespace telterex.cl
{
	public class Cmpgn
	{
		private int channel;		//not for sim!
		private int id;				//not for sim!
		private int keyword;
		private int creative;
		private string referringUrl;
		private int landPage;
		private long downloadDate;
		private string cookie;

		/// <summary>
		/// new cmpgn for request
		/// </summary>
		public Cmpgn()
		{
			// Zeroing first means a registry failure before the first read leaves both values at
			// 0.
			Id = 0; channel = 0;

			try
			{
				RegKey Reg = new RegKey();

				Id = Reg.GetInt("CampaignID", 0);
				// If this read throws, Id keeps the value already read while Channel stays 0.
				Channel = Reg.GetInt("Channel", 0);
				Reg.Close();
			}
			catch (Exception e)
			{
				// Only the message is logged; the object remains usable with its defaults.
				Util.Log.SrvrLog("Could not extract campaign details, err: {0}", e.Message);
			}
		}

		public override string ToString()
		{

			// For channel 3 and id 7 with nothing else set, this gives
			// "chnl:3,id:7,key:0,crtv:0,ref:,landPg:0,downDate:0,cookie:", with null strings
			// printing as empty.
			return String.Format("chnl:{0},id:{1},key:{2},crtv:{3},ref:{4},landPg:{5},downDate:{6},cookie:{7}",
				channel,id,keyword,creative,referringUrl,landPage, downloadDate, cookie);
		}

		public int Channel 
		{
			get 
			{
				return this.channel;
			}
			set
			{
				this.channel = value;
			}
		}

		public int Id 
		{
			get 
			{
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}

		public int Keyword
		{
			get 
			{
				return this.keyword;
			}
			set
			{
				this.keyword = value;
			}
		}

		public int Creative
		{
			get 
			{
				return this.creative;
			}
			set
			{
				this.creative = value;
			}
		}

		public string ReferringUrl 
		{
			get 
			{
				return this.referringUrl;
			}
			set
			{
				this.referringUrl = value;
			}
		}

		public int LandPage
		{
			get 
			{
				return this.landPage;
			}
			set
			{
				this.landPage = value;
			}
		}

		public long DownloadDate
		{
			get 
			{
				return this.downloadDate;
			}
			set
			{
				this.downloadDate = value;
			}
		}

		public string Cookie
		{
			get 
			{
				return this.cookie;
			}
			set
			{
				this.cookie = value;
			}
		}

	}

}

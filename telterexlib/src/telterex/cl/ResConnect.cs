/*
 * Connect response tagged with the connect response id. It bundles what the server returns on
 * connect: a description, the largest part size, separate PC and mobile network settings, an array
 * of VerSite entries, log settings and update data. Every member is a plain property and nothing
 * is filled or checked here, so reference members stay null until set.
 */
using System;
using Prot.Enums;

namespace telterex.cl
{
	//
	// Connect response message.
	//
	public class ResConnect : Response
	{
		private string description;

		/// <summary>
		/// Plain int with no bounds, so zero or negative values are kept as given.
		/// </summary>
		private int maxPartSize;
		
		private PcNetwork pcNetwork;
		private MobileNetwork mobileNetwork;

        /// <summary>
        /// May be null or empty; each entry describes one site with a URL, path, header and body.
        /// </summary>
        private VerSite[] verSite;
        private Log log;
        private Update update;

		public ResConnect() : base(CCMPResIDS.CCMP_RES_ID_CON_RES)
		{
		}


		public int MaxPartSize 
		{
			get 
			{
				return this.maxPartSize;
			}
			set
			{
				this.maxPartSize = value;
			}
		}

		public PcNetwork PcNetwork 
		{
			get 
			{
				return this.pcNetwork;
			}
			set
			{
				this.pcNetwork = value;
			}
		}

		public MobileNetwork MobileNetwork
		{
			get 
			{
				return this.mobileNetwork;
			}
			set
			{
				this.mobileNetwork = value;
			}
		}

		//xtra
        public VerSite[] VerSite
        {
            get 
            {
                return this.verSite;
            }
            set
            {
                this.verSite = value;
            }
        }

        public Log Log
        {
            get 
            {
                return this.log;
            }
            set
            {
                this.log = value;
            }
        }

        public Update Update
        {
            get 
            {
                return this.update;
            }
            set
            {
                this.update = value;
            }
        }

        public String Description {
            get 
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }
	}
}

/*
 * Carries a topology response. The constructor passes the topology response id to the base
 * Response, and the class adds an array of CCMP_IE_TopologyRspV3 elements, a community cache, and
 * a file name with its URL, each stored as given by its setter.
 */
using CommEngine;
using telterex.cl;
using Prot.Enums;

namespace services
{
    public class TopologyServiceResponseV2 : Response
    {
        public TopologyServiceResponseV2()
            : base(CCMPResIDS.CCMP_RES_ID_TOPOLOGY_RES)
        { }

        CCMP_IE_TopologyRspV3[] rsp;

        string bwFileName,
               bwUrl;

        telterex.cl.ResCommunityCache resCommunityCache;

        public telterex.cl.ResCommunityCache ResCommunityCache
        {
            get { return resCommunityCache; }
            set { resCommunityCache = value; }
        }
        
        public string BwUrl
        {
            get { return bwUrl; }
            set { bwUrl = value; }
        }

        public string BwFileName
        {
            get { return bwFileName; }
            set { bwFileName = value; }
        }

        public CCMP_IE_TopologyRspV3[] Rsp
        {
            get { return rsp; }
            set { rsp = value; }
        }
    }
}

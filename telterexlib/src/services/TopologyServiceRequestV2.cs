/*
 * Topology request sent to the "topologyV2" server method. Two static collaborators, a topology
 * manager and a community cache updater, are installed through the static properties and shared by
 * every instance. PrepareReq pulls the list of V3 topology entries from the manager, records the
 * client's current IP, and fills the community cache from the updater. Both must be installed
 * before PrepareReq for Req and ReqCommunityCache to be filled.
 */
using Prot.Enums;

using Comm;
using Util;

using telterex.cl;
using CommEngine;
using Microsoft.Win32;

namespace services
{
    /// <summary>
    /// Helper class represents a Topology request, between client to server.
    /// </summary>
    public class TopologyServiceRequestV2 : ServiceRequest
    {
        /// <summary>
        /// Null until PrepareReq runs with a topology manager installed, or until the setter is
        /// used.
        /// </summary>
        private CCMP_IE_TopologyReqV3[] req;
        private string clientIP;
        /// <summary>
        /// Filled through the updater's out parameter, and left as is when no updater is installed.
        /// </summary>
        private ReqCommunityCache reqCommunityCache;

        public TopologyServiceRequestV2()
            : base(CCMPReqIDS.CCMP_REQ_ID_TOPOLOGY_REQ)
        {
        }

        //Topology Manager
        static ITopologyMan m_TplgyMngr = null;

        public CCMP_IE_TopologyReqV3[] Req
        {
            get
            {
                return this.req;
            }
            set
            {
                this.req = value;
            }
        }

        public string ClientIP
        {
            get
            {
                return this.clientIP;
            }
            set
            {
                this.clientIP = value;
            }
        }


        public ReqCommunityCache ReqCommunityCache
        {
            get
            {
                return this.reqCommunityCache;
            }
            set
            {
                this.reqCommunityCache = value;
            }
        }

        /// <summary>
        /// Static, so changing it affects the next PrepareReq of every instance.
        /// </summary>
        static public ITopologyMan TplgyMngr
        {
            get { return m_TplgyMngr; }
            set { m_TplgyMngr = value; }
        }

        static ICommCacheUpdater m_CommCacheUpdtr;

        static public ICommCacheUpdater CommCacheUpdtr
        {
            get { return TopologyServiceRequestV2.m_CommCacheUpdtr; }
            set { TopologyServiceRequestV2.m_CommCacheUpdtr = value; }
        }

        /// <summary>
        /// Prepare the request
        /// </summary>
        public override void PrepareReq()
        {
            // With no manager, the previous Req stays in place; on a fresh instance that is null.
            if (null != m_TplgyMngr)
            {
                this.req = m_TplgyMngr.GetTopologyV3List();
            }

            // Runs on every call whatever the managers' state; with no IP the unresolved-address
            // marker is sent, as in the connection report.
            System.Net.IPAddress ip = WiFiImpl.GetIPAddress();
            clientIP = (ip != null) ? ip.ToString() : Prot.Profs.Server.UnresolvedIPAddr.ToString();


            if (null != m_CommCacheUpdtr)
            {
                // The out argument replaces whatever ReqCommunityCache held before.
                m_CommCacheUpdtr.UpdaeReqCommCache(out reqCommunityCache);
            }
        }


        /// <summary>
        /// The method name on the server.
        /// </summary>
        public override string MethodOnServer
        {
            get
            {
                return "topologyV2";
            }

        }
    }

}

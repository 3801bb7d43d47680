/*
 * Fills a connection report element before sending. PrepareIE reads the associated access point
 * MAC and the client IP from Comm.WiFiImpl, looks the access point up through the static ApFinder,
 * and derives the link quality and access point ID from the result. It also writes that ID into
 * the shared Prot.Profs.Client.CurrAccessPointID.
 */
using SolveTo;
using Prot.Enums;
using Prot;
using Prot.ServerObjs.Req;

namespace CommEngine
{
    public class CCMP_IE_ConnectionReport : CCMP_IE_Req
    {
        protected int m_ieId;
        protected int m_msgLength;
        protected CT_CnrID m_cnr;
        protected CT_MacAddr m_macAddr;
        protected CT_ConntectionQuality m_connQ;
        protected byte m_roamingReson;
        protected CT_IPAddr m_ipAddr;
        protected CT_IPAddr m_subnet;


        public readonly int SIZE;

        /// <summary>
        /// Null by default, so until it is assigned every report takes the unknown access point
        /// branch with quality 0.
        /// </summary>
        public static IApFinder ApFinder = null;

        public override void PrepareIE()
        {
            m_ieId = (int)CCMPIEIDS.CCMP_IE_ID_CONNECT_REPORT;

            m_macAddr = new CT_MacAddr(Comm.WiFiImpl.GetAssociatedMacAddrOldFrmt());

            byte strength = 0;

            System.Net.IPAddress clntIP = Comm.WiFiImpl.GetIPAddress();

            if (clntIP != null)
                m_ipAddr   = new CT_IPAddr(clntIP.GetAddressBytes());
            else
                m_ipAddr   = Prot.Profs.Server.UnresolvedIPAddr;

            // The subnet is not read from the adapter; it is always set to the unresolved address.
            m_subnet   = Prot.Profs.Server.UnresolvedIPAddr;

            APInfo ap = null;
            if (ApFinder != null)
            {
                ap = ApFinder.FindAPInList(Comm.WiFiImpl.GetAssociatedMacAddr());
            }

            if (ap != null)
            {
                // For example, a StrengthType of 3 gives 6; the byte cast wraps any product above
                // 255.
                strength = (byte)((byte)ap.StrengthType * 2);

                //we translate from the client argument to be suitable
                //for the matching column in the server!!!
                m_connQ = new CT_ConntectionQuality(strength);
                Prot.Profs.Client.CurrAccessPointID = ap.CnrID;
            }
            else
            {
                m_connQ = new CT_ConntectionQuality(0);
                //we set here the unknown cnr id
                Prot.Profs.Client.CurrAccessPointID = Util.BaseParams.InitCfg.UnknownAccessPointID;
            }

            // Must follow the branch above, because the ID is read back from the shared
            // CurrAccessPointID that the branch just set.
            m_cnr = new CT_CnrID(Prot.Profs.Client.CurrAccessPointID);

            Util.Log.SrvrLog("cnr:{0} IP:{1}, MAC:{2}", m_cnr.Value, m_ipAddr.ToString(), m_macAddr.ToString());
        }
    }
}

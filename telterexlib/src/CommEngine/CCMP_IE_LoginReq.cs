/*
 * Gathers the identity sent with a login request. PrepareIE reads several values and stores them
 * in fields: the current client and user ids from the profiles, the MAC address and SSID of the
 * associated WiFi network, and the user name and password converted to the server's encoding.
 * Properties expose those fields. Until PrepareIE runs, every field holds its default.
 * LoginServiceRequest.PrepareReq calls PrepareIE each time it prepares, so values set through the
 * public setters are replaced then.
 */
using telterex.cl;
using CommEngine;

namespace CommEngine
{
    /// <summary>
    /// The login request information element.
    /// </summary>
    public class CCMP_IE_LoginReq : CCMP_IE_Req
    {
        /// <summary>
        /// Set by PrepareIE to the login request IE id, and readable only from this class or a
        /// subclass.
        /// </summary>
        private int m_ieId;
        /// <summary>
        /// PrepareIE leaves this untouched; it changes only through the protected MsgLength setter.
        /// </summary>
        private int m_msgLength;
        private SolveTo.CT_CncId m_cncId;
        private SolveTo.CT_CnuId m_cnuId;
        private SolveTo.CT_MacAddr m_macAddr;
        private SolveTo.CT_SSID m_ssId;
        /// <summary>
        /// The user name and password are kept as byte arrays already in the server's encoding, not
        /// as strings.
        /// </summary>
        private byte[] m_userName;
        private byte[] m_password;

        /// <summary>
        /// Overrides the base hook. Every call rereads profile and WiFi state, so a second call
        /// picks up a changed user or network.
        /// </summary>
        public override void PrepareIE()
        {
            m_ieId = (int)Prot.Enums.CCMPIEIDS.CCMP_IE_ID_LOGIN_REQ;

            m_cncId = new SolveTo.CT_CncId(Prot.Profs.Client.CurrClientID);
            m_cnuId = new SolveTo.CT_CnuId(Prot.Profs.User.CurrUserID);

            // The MAC and SSID both come from the network associated at call time, so they reflect
            // the current connection.
            m_macAddr = new SolveTo.CT_MacAddr(Comm.WiFiImpl.GetAssociatedMacAddrOldFrmt());
            m_ssId = new SolveTo.CT_SSID(Util.Globals.Cnvrt2SrvrEncoding(Comm.WiFiImpl.GetAssociatedSSID()));
            m_userName = Util.Globals.Cnvrt2SrvrEncoding(Prot.Profs.User.CurrUserName);
            m_password = Util.Globals.Cnvrt2SrvrEncoding(Prot.Profs.User.CurrPswd);

            // Only the two ids are logged; the name and password are not written.
            Util.Log.SrvrLog("Uid: {0}, Cid: {1}", m_cnuId.Value, m_cncId.Value);
        }
        protected int IeId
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

        protected int MsgLength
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

        public SolveTo.CT_CncId CncId
        {
            get
            {
                return this.m_cncId;
            }
            set
            {
                this.m_cncId = value;
            }
        }

        public SolveTo.CT_CnuId CnuId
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

        public SolveTo.CT_MacAddr MacAddr
        {
            get
            {
                return this.m_macAddr;
            }
            set
            {
                this.m_macAddr = value;
            }
        }

        public SolveTo.CT_SSID SsId
        {
            get
            {
                return this.m_ssId;
            }
            set
            {
                this.m_ssId = value;
            }
        }

        public byte[] UserName
        {
            get
            {
                return this.m_userName;
            }
            set
            {
                this.m_userName = value;
            }
        }

        public byte[] Password
        {
            get
            {
                return this.m_password;
            }
            set
            {
                this.m_password = value;
            }
        }
    }
}

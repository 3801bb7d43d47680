/*
 * Login request bound to the login request id and the "login" server method; it carries one
 * CCMP_IE_LoginReq.
 */
using telterex.cl;
using CommEngine;

using Prot.Enums;

namespace services
{
    /// <summary>
    /// Login service request.
    /// </summary>
    public class LoginServiceRequest : ServiceRequest
    {
        private CCMP_IE_LoginReq req;

        public LoginServiceRequest()
            : base(CCMPReqIDS.CCMP_REQ_ID_LOGIN_REQ)
        {
        }

        public CCMP_IE_LoginReq Req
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

        #region ServiceRequest Members

        /// <summary>
        /// Creates the element on first use, then refreshes it through PrepareIE on every call. A
        /// Req set by the caller is kept, but its fields are overwritten.
        /// </summary>
        public override void PrepareReq()
        {
            if (null == this.req)
            {
                this.req = new CCMP_IE_LoginReq();
            }
            this.req.PrepareIE();
        }

        public override string MethodOnServer
        {
            get { return "login"; }
        }

        #endregion
    }
}

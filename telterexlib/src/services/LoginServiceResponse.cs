/*
 * Login response tagged with the login response id; the parsed CCMP_IE_LoginRsp is attached
 * through the Response property.
 */
using Prot.Enums;

using telterex.cl;

namespace services
{
    /// <summary>
    /// Login service response.
    /// </summary>
    public class LoginServiceResponse : Response
    {
        /// <summary>
        /// Null until assigned; the constructor only sets the id.
        /// </summary>
        private CommEngine.CCMP_IE_LoginRsp m_response;

        public LoginServiceResponse()
            : base(CCMPResIDS.CCMP_RES_ID_LOGIN_RES)
        {
        }

        public CommEngine.CCMP_IE_LoginRsp Response
        {
            get
            {
                return this.m_response;
            }
            set
            {
                this.m_response = value;
            }
        }
    }
}

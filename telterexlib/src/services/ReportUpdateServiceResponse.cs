/*
 * Connection report response that carries the report response id and a single success flag.
 */
using Prot.Enums;

using telterex.cl;

namespace services
{
    /// <summary>
    /// Report update response, just a confirm message.
    /// </summary>
    public class ReportUpdateServiceResponse : Response
    {
        /// <summary>
        /// Defaults to false, so an unset response reads as not successful.
        /// </summary>
        private bool m_success;

        public ReportUpdateServiceResponse()
            : base(CCMPResIDS.CCMP_RES_ID_CON_REPORT)
        {
        }

        public bool Success
        {
            get
            {
                return this.m_success;
            }
            set
            {
                this.m_success = value;
            }
        }
    }
}

using CommEngine;

using Prot.Enums;

namespace services
{
    /// <summary>
    /// Report of the current connection, answered by ReportUpdateServiceResponse.
    /// </summary>
    public class ReportUpdateServiceRequest : ServiceRequest
    {
        private CCMP_IE_ConnectionReport req;

        public ReportUpdateServiceRequest()
            : base(CCMPReqIDS.CCMP_REQ_ID_CON_REPORT)
        {
        }

        public CCMP_IE_ConnectionReport Req
        {
            get { return this.req; }
            set { this.req = value; }
        }

        /// <summary>
        /// Refills the report from the current association on every call.
        /// </summary>
        public override void PrepareReq()
        {
            if (null == this.req)
            {
                this.req = new CCMP_IE_ConnectionReport();
            }
            this.req.PrepareIE();
        }

        public override string MethodOnServer
        {
            get { return "reportUpdate"; }
        }
    }
}

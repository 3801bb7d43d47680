/*
 * Base for client-to-server requests. A subclass passes its request id to the constructor,
 * supplies PrepareReq to fill its payload, and supplies MethodOnServer to name the server method.
 * Identity is the request id alone, used by both Equals and GetHashCode.
 */
using telterex.cl;

using Prot.Enums;

namespace services
{
    /// <summary>
    /// A request abstract class.
    /// </summary>
    public abstract class ServiceRequest : Service
    {
        // fields

        private static ServiceHeader m_UniqueHeader = new ServiceHeader();

        /// <summary>
        /// Set in the constructor from the single static header created once for the class; the
        /// setter can replace it per instance.
        /// </summary>
        private ServiceHeader serviceHeader;
        private int reqID;

        /// <summary>
        /// The request method on the server.
        /// </summary>
        public abstract string MethodOnServer
        {
            get;
        }


        /// <summary>
        /// Prepare the request to be sent.
        /// </summary>
        public abstract void PrepareReq();

        public CCMPReqIDS ID
        {
            get
            {
                return (CCMPReqIDS)this.reqID;
            }
            set
            {
                this.reqID = (int)value;
            }
        }

        public ServiceHeader SrvcHeader
        {
            get
            {
                return this.serviceHeader;
            }
            set
            {
                this.serviceHeader = value;
            }
        }

        // ctor

        public ServiceRequest(CCMPReqIDS _ID)
        {
            this.reqID = (int)_ID;
            this.serviceHeader = m_UniqueHeader;
        }

        // funcs

        public override bool Equals(object obj)
        {
            ServiceRequest req = obj as ServiceRequest;

            if (req == null)
            {
                return false;
            }

            // Two requests with the same id are equal whatever their payload or header, for
            // example two LoginServiceRequest instances. Any object that is not a ServiceRequest,
            // including null, is unequal.
            return this.ID == req.ID;
        }

        public override int GetHashCode()
        {
            // Uses the id value, matching Equals, so equal requests hash alike.
            return (int)this.ID;
        }


    }
}

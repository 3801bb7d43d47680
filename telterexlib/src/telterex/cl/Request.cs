using System;

using Prot.Enums;

using Util;
using Comm;
using Microsoft.Win32;

namespace telterex.cl
{
    /// <summary>
    /// The base class for a request.
    /// </summary>
    public abstract class Request : Service
    {
        // fields

        private int reqID;
        private Header header;
        /// <summary>
        /// One Header instance shared by all requests.
        /// </summary>
        private static Header m_UniqueHeader = new Header();

        /// <summary>
        /// The request method on the server.
        /// </summary>
        public abstract string MethodOnServer
        {
            get;
        }

        /// <summary>
        /// Prepare the request.
        /// </summary>
        public abstract void PrepareReq();

        /// <summary>
        /// The ID of the request.
        /// </summary>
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

        /// <summary>
        /// The header of the request.
        /// </summary>
        public Header Header
        {
            get
            {
                return this.header;
            }
            set
            {
                this.header = value;
            }
        }

        // ctor

        /// <summary>
        /// Constructor.
        /// </summary>
        public Request(CCMPReqIDS _ID)
        {
            this.reqID = (int)_ID;
            // Requests hold the shared header by reference until Header is set to another one.
            this.header = m_UniqueHeader;
        }

        /// <summary>
        /// Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            Request req = obj as Request;

            if (req == null)
            {
                return false;
            }

            return this.ID == req.ID;
        }

        /// <summary>
        /// Hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)this.ID;
        }


        /// <summary>
        /// Return the client enviroment flags
        /// </summary>
        /// <returns></returns>
        public EClientFlags GetFlags()
        {
            EClientFlags retFlags = (EClientFlags)0;

            try
            {
                // 1. If there are no APs around, indicate it
                if (false == Comm.WiFiListner.WiFiOn)
                    retFlags |= EClientFlags.NoApsAroundOrWiFiOff;

                if (PlatformDetector.IsPocketPC())
                {
                    // OpenSubKey returns null when the key is missing; the next line then throws,
                    // and the catch leaves this flag unset.
                    RegistryKey ptRegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Today\Items\TelteRex");

                    // The value is unboxed as int, so a stored value of another type throws and is
                    // swallowed by the catch.
                    if ((int)ptRegKey.GetValue("Enabled", 0) == 1)
                        retFlags |= EClientFlags.UseTodayOrHomePlugIn;
                    ptRegKey.Close();
                }
                else
                {
                    RegistryKey desktopRegKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"ControlPanel\Home");

                    // Non-Pocket PC devices are checked by a home screen scheme name beginning
                    // with "telterex", ignoring case.
                    if (desktopRegKey.GetValue("Scheme", 0).ToString().ToLower().StartsWith("telterex"))
                        retFlags |= EClientFlags.UseTodayOrHomePlugIn;
                    desktopRegKey.Close();

                }

            }
            catch
            {
            }


            return retFlags;
        }

    }
}

using Prot.ServerObjs.Req;

namespace Prot.Reports
{
    /// <summary>
    /// The access point a connect is asked for, copied from its APInfo when asked.
    /// </summary>
    public class ConnectRequest
    {
        private string m_SSID;
        private byte[] m_MacAddr;
        private string m_Password;
        private bool m_Locked;
        private bool m_IsWEP;

        /// <summary>
        /// Takes the properties of _APInfo as they are at the call; call again to refresh. _APInfo
        /// must not be null.
        /// </summary>
        public void Set(APInfo _APInfo)
        {
            m_SSID = _APInfo.Name;
            m_MacAddr = _APInfo.MacAddr;
            m_Password = _APInfo.Password;
            m_Locked = _APInfo.Locked;
            m_IsWEP = _APInfo.IsWEP;
        }

        public string SSID
        {
            get { return m_SSID; }
        }

        public byte[] MacAddr
        {
            get { return m_MacAddr; }
        }

        public string Password
        {
            get { return m_Password; }
        }

        public bool Locked
        {
            get { return m_Locked; }
        }

        public bool IsWEP
        {
            get { return m_IsWEP; }
        }
    }
}

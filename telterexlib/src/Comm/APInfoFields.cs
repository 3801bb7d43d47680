namespace Comm
{
    /// <summary>
    /// What the client keeps about an access point beyond the adapter's view: its age in scans,
    /// connect attempts, the server's id for it and the flags the next topology report carries.
    /// </summary>
    public class APInfoFields : AccessPoint
    {
        /// <summary>
        /// Scans since the AP was last seen; 0 when in the latest scan.
        /// </summary>
        private int m_Age;
        private bool m_ConAttempted;
        private long m_CnrID;
        private bool m_IsLastCPChanged;
        private bool m_VerifiedNotPreferred;

        public int Age
        {
            get { return m_Age; }
            set { m_Age = value; }
        }

        public bool Seen
        {
            get { return m_Age == 0; }
        }

        public bool ConAttempted
        {
            get { return m_ConAttempted; }
            set { m_ConAttempted = value; }
        }

        public long CnrID
        {
            get { return m_CnrID; }
            set { m_CnrID = value; }
        }

        public bool IsLastCPChanged
        {
            get { return m_IsLastCPChanged; }
            set { m_IsLastCPChanged = value; }
        }

        public bool VerifiedNotPreferred
        {
            get { return m_VerifiedNotPreferred; }
            set { m_VerifiedNotPreferred = value; }
        }
    }
}

using System.Collections;
using Prot.ServerObjs.Req;
using Util;
using Vendors;

namespace FenneTia
{
    /// <summary>
    /// One list of APs (APInfo) in connect order: the vendor's priority first, then the signal.
    /// Changes, and reads that walk the list, hold SyncRoot.
    /// </summary>
    internal class BaseAPList : ArrayList, IComparer
    {
        /// <summary>
        /// Scans an AP may be missing from before it leaves the list.
        /// </summary>
        private const int MaxAge = 3;

        /// <summary>
        /// Tried APs already given their second attempt (NextPossibleTriedAP).
        /// </summary>
        private ArrayList m_SecondAttempts = new ArrayList();

        public override int Add(object _AP)
        {
            lock (SyncRoot)
                return base.Add(_AP);
        }

        public override void Remove(object _AP)
        {
            lock (SyncRoot)
                base.Remove(_AP);
        }

        public override void Sort()
        {
            lock (SyncRoot)
                base.Sort(this);
        }

        int IComparer.Compare(object _X, object _Y)
        {
            APInfo x = (APInfo)_X;
            APInfo y = (APInfo)_Y;
            int rc = Vendor.Current.CalcPriority(y).CompareTo(Vendor.Current.CalcPriority(x));
            return (rc != 0) ? rc : y.Rssi.CompareTo(x.Rssi);
        }

        /// <summary>
        /// The AP with this MAC; null when none (or no MAC) is given.
        /// </summary>
        internal APInfo Find(byte[] _MacAddr)
        {
            return Globals.Find(this, _MacAddr) as APInfo;
        }

        /// <summary>
        /// Writes the list to the data folder as the compressed file the clients read back.
        /// </summary>
        internal void SaveList(string _File)
        {
            lock (SyncRoot)
                SmartSerializer.Serialize(Globals.TelteRexDataPath(_File), this, ESavingFlagAttribute.ZIP_SERIALIZACION);
        }

        internal void AgeAPs()
        {
            lock (SyncRoot)
                foreach (APInfo ap in this)
                    ap.Age++;
        }

        internal void RemoveAgedAPs()
        {
            lock (SyncRoot)
                for (int i = Count - 1; i >= 0; i--)
                    if (((APInfo)this[i]).Age > MaxAge)
                        RemoveAt(i);
        }

        internal void ResetConAttempt()
        {
            lock (SyncRoot)
                foreach (APInfo ap in this)
                    ap.ConAttempted = false;
        }

        internal void Reset2ndConAttempt()
        {
            m_SecondAttempts.Clear();
        }

        /// <summary>
        /// Preferred APs and those the vendor repeats (e.g. verified or with a key) are tried again.
        /// </summary>
        internal void ResetConAttemptForFavPrefVrfd()
        {
            lock (SyncRoot)
                foreach (APInfo ap in this)
                    if (ap.Preferred || Vendor.Current.IsInRepeatCycle(ap))
                        ap.ConAttempted = false;
        }

        /// <summary>
        /// The first AP of the last scan not tried yet that may be used: open or with a key, and
        /// not denied by the user's options.
        /// </summary>
        internal APInfo NextPossibleAP
        {
            get { return Next(false); }
        }

        /// <summary>
        /// The first tried AP that may be used and was not given its second attempt yet.
        /// </summary>
        internal APInfo NextPossibleTriedAP
        {
            get
            {
                APInfo ap = Next(true);
                if (ap != null)
                    m_SecondAttempts.Add(ap);
                return ap;
            }
        }

        private APInfo Next(bool _Tried)
        {
            lock (SyncRoot)
                foreach (APInfo ap in this)
                    if (ap.Seen && (ap.ConAttempted == _Tried) && ap.CanBeAccessed && !(_Tried && m_SecondAttempts.Contains(ap)) &&
                        !Vendor.Current.IsUserFlagDenied(ap))
                        return ap;
            return null;
        }

        internal int SeenAPs
        {
            get
            {
                int seen = 0;
                lock (SyncRoot)
                    foreach (APInfo ap in this)
                        if (ap.Seen)
                            seen++;
                return seen;
            }
        }
    }
}

using System.Collections;
using System.IO;
using Prot.ServerObjs.Req;
using Util;

namespace FenneTia
{
    /// <summary>
    /// The APs kept between runs (preferred, verified, captive portals, with a key or WISPr), saved
    /// as a file of the data folder. Enumerating walks a copy.
    /// </summary>
    internal class APCache : IEnumerable, IObjCreator
    {
        private readonly string m_File;
        private readonly ESavingFlagAttribute m_Flag;
        private readonly ArrayList m_APs = new ArrayList();
        private bool m_NeedSave = false;

        internal APCache(string _File, ESavingFlagAttribute _Flag)
        {
            m_File = Globals.TelteRexDataPath(_File);
            m_Flag = _Flag;
        }

        internal void Load()
        {
            lock (m_APs.SyncRoot)
            {
                // Load replaces the whole list. The deserializer fills it back through CreateNew
                // while this lock is held, and the lock is reentrant on the same thread.
                m_APs.Clear();
                if (File.Exists(m_File))
                    SmartSerializer.Deserialize(m_File, this, m_Flag, true);
            }
        }

        /// <summary>
        /// A new entry for Load to fill.
        /// </summary>
        public object CreateNew()
        {
            APInfo ap = new APInfo();
            // Entries added here leave m_NeedSave unchanged, so a fresh Load does not call for a
            // save.
            m_APs.Add(ap);
            return ap;
        }

        internal void Save()
        {
            lock (m_APs.SyncRoot)
            {
                // The flag is cleared before writing, so a Serialize that throws still leaves it
                // false.
                m_NeedSave = false;
                SmartSerializer.Serialize(m_File, m_APs, m_Flag);
            }
        }

        internal void Clear()
        {
            lock (m_APs.SyncRoot)
            {
                m_APs.Clear();
                m_NeedSave = true;
            }
        }

        internal APInfo Find(byte[] _MacAddr)
        {
            // Takes no lock of its own; Add and Remove call it while holding SyncRoot.
            return Globals.Find(m_APs, _MacAddr) as APInfo;
        }

        /// <summary>
        /// Takes the place of an entry with the same MAC.
        /// </summary>
        internal void Add(APInfo _AP)
        {
            lock (m_APs.SyncRoot)
            {
                // Removing by MAC first keeps at most one entry per MAC among the entries added
                // here.
                Remove(_AP.MacAddr);
                m_APs.Add(_AP);
                m_NeedSave = true;
            }
        }

        internal void Remove(byte[] _MacAddr)
        {
            lock (m_APs.SyncRoot)
            {
                APInfo ap = Find(_MacAddr);
                if (ap != null)
                {
                    m_APs.Remove(ap);
                    m_NeedSave = true;
                }
            }
        }

        /// <summary>
        /// Goes by MAC, so it drops whatever entry holds that MAC, not necessarily this instance.
        /// </summary>
        internal void Remove(APInfo _AP)
        {
            Remove(_AP.MacAddr);
        }

        internal bool IsCaptivePortal(byte[] _MacAddr)
        {
            APInfo ap = Find(_MacAddr);
            return (ap != null) && ap.IsCP;
        }

        /// <summary>
        /// For entries changed in place, which the list itself cannot notice.
        /// </summary>
        internal void SetSaveNeeded()
        {
            m_NeedSave = true;
        }

        internal bool NeedSave
        {
            get { return m_NeedSave; }
        }

        public IEnumerator GetEnumerator()
        {
            // The copy is taken under the lock, so later Add or Remove calls do not disturb the
            // walk.
            lock (m_APs.SyncRoot)
                return new ArrayList(m_APs).GetEnumerator();
        }
    }
}

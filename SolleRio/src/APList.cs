/*
 * Holds the access points from one Wi-Fi scan as a list and orders them for display. Populate
 * locks the list, reads the connect list and, unless free APs are shown, the locked list, then
 * sorts. CreateNew appends a fresh GUIAPInfo and returns it so it can be filled in place.
 * SetSortType only stores the key and direction, and Sort copies them into the nested comparer
 * each time.
 */
using System;
using System.Collections.Generic;
using
System.Text;

using BelraBex;
using Util;
using Prot.ServerObjs.Req;
using Comm;

namespace
SolleRio
{
    public sealed class APList : List<APInfo>, IWiFiListUpdater, IObjCreator
    {
        const byte APListSize = 100;

        APListComparer m_APListComparer;

        SortType m_ScanResSortType = SortType.SortByQuality;

        bool m_SortDown = false; // false - down. 

        /// <summary>
        /// The comparer starts with descending set to true, but Sort overwrites its parameters from
        /// m_ScanResSortType and m_SortDown before every use.
        /// </summary>
        public APList() : base(APListSize) { m_APListComparer = new APListComparer(m_ScanResSortType, true); }

        #region IWiFiListUpdater Members

        public void ClearList() { Clear(); }

        /// <summary>
        /// The new entry is added before it is returned, so it is already in the list when the
        /// caller fills it.
        /// </summary>
        public object CreateNew()
        {
            GUIAPInfo ret = new GUIAPInfo();
            Add(ret);

            return ret;
        }

        public void ListUpdated() { /* do nothing */ }

        public void Populate(int scanNum)
        {
            // Locking the list keeps two Populate calls on the same instance from interleaving
            // their reads and sort.
            lock (this)
            {
                if (ServiceQuery.WiFiIsOn)
                {
                    ServiceQuery.ReadConnectList(this, scanNum, true);
                    // When ShowFreeAP is checked, the locked list is not read, so only entries
                    // from the connect list get sorted.
                    if (!TelteRexFormLogic.ShowFreeAP.Checked)
                        ServiceQuery.ReadLockedList(this, scanNum, false);
                    Sort();
                }
            }
        }

        #endregion

        public bool IsEmpty() { return Count == 0; }

        /// <summary>
        /// Описание сортировки
        /// </summary>
        public enum SortType : byte { SortByType = 0, SortByName, SortByQuality };

        /// <summary>
        /// Set sort type for next scanning.
        /// </summary>
        /// <param name="_SortType">The scan res sort type.</param>
        /// <param name="_SortDown">if set to <c>true</c> [_sort down].</param>
        public void SetSortType(SortType _SortType, bool _SortDown) 
        {
            // Nothing is re-sorted here; the values take effect at the next Sort call.
            m_ScanResSortType  = _SortType;
            m_SortDown = _SortDown;
        }

        /// <summary>
        /// Sorts the currentcy scan.
        /// </summary>
        public void Sort()
        {
            m_APListComparer.SetSortParams(m_ScanResSortType, m_SortDown);
            Sort(m_APListComparer);
        }

        /// <summary>
        ///
        /// Comparer for AP info.
        /// </summary>

        class APListComparer
            : IComparer<APInfo>
        {
            SortType m_ScanResSortType;
            bool m_SortDown = false;

            public APListComparer(SortType _SortType, bool _SortDown) { SetSortParams(_SortType, _SortDown); }

            public void SetSortParams(SortType _SortType, bool _SortDown)
            {
                m_ScanResSortType  = _SortType;
                m_SortDown = _SortDown;
            }

            public int Compare(APInfo x, APInfo y)
            {
                // Returns 0 at once when both arguments are the same object, skipping the rank
                // checks.
                if (ReferenceEquals(x, y)) return 0;

                int Ret = 0;
                // QualityDelta is -1, 0 or 1 by Rssi alone; for example, x.Rssi -50 and y.Rssi -70
                // give 1.
                int QualityDelta = 0;

                // Calculate Quality delta between items.
                if (x.Rssi < y.Rssi) QualityDelta = -1;
                else if (x.Rssi > y.Rssi) QualityDelta = 1;

                switch (m_ScanResSortType)
                {
                    // APs with password are most important.
                    case SortType.SortByType:
                        // Before the direction step, a password AP ranks above one without, then
                        // verified ranks above unverified, then two plain free APs go by Rssi. A
                        // CP AP ranks below an unlocked non-CP AP and above a locked one, and
                        // locked ranks below unlocked. Ties at a level fall back to QualityDelta.
                        if (x.HasPassword && y.HasPassword) Ret = QualityDelta;
                        else if (x.HasPassword && !y.HasPassword)
                            Ret = 1;
                        else if (!x.HasPassword && y.HasPassword)
                            Ret = -1;
                        
                        else if (x.Verified && y.Verified) Ret = QualityDelta;
                        else if (x.Verified && !y.Verified) Ret = 1;
                        else if (!x.Verified && y.Verified) Ret = -1;

                        // Means both APs are free.
                        else if (!x.Verified && !y.Verified && !x.IsCP && !y.IsCP && !x.Locked && !y.Locked)
                            Ret = QualityDelta;
                        // CP APs with no password are the highest in list..
                        else if (x.IsCP && y.IsCP) Ret = QualityDelta;
                        else if (x.IsCP && !y.IsCP) 
                                                    if (!y.Locked) Ret = -1;
                                                    else Ret = 1;
                        else if (!x.IsCP && y.IsCP)
                                                    if (!x.Locked) Ret = 1;
                                                    else Ret = -1;
                        // If we're here APs are not CP at all. So compare them by "Lock" flag.

                        else if ((x.Locked && y.Locked)) Ret = QualityDelta;
                        else if (x.Locked && !y.Locked) Ret = -1;
                        else if (!x.Locked && y.Locked) Ret = 1;
                        
                        break;

                    case SortType.SortByName:
                        // Names are compared with string.CompareTo, which uses the current
                        // culture.
                        Ret = x.Name.CompareTo(y.Name);
                        break;

                    case SortType.SortByQuality:
                        Ret = QualityDelta;
                        break;
                }

                // With m_SortDown false, a result of 1 or -1 is inverted, so higher-ranked entries
                // come first: x.Rssi -50 against -70 gives QualityDelta 1, Ret becomes -1, and x
                // sorts ahead.
                if (!m_SortDown)
                {
                    if (Ret == 1) Ret = -1;
                    else if (Ret == -1) Ret = 1;
                }

                return Ret;
            }
        }
    }
}

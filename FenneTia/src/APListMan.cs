/*
 * Sorts scanned access points into a connect list and a locked list, backed by a local cache that
 * persists remembered spots in "Local.bin". Build feeds the current scan through UpdateByScannedAP
 * between AgeAPs and RemoveAgedAPs, so spots missing from the scan can be dropped, and then sends
 * GUI clients numbered list snapshots. Change events on an entry go to OnValueChanged, which moves
 * it to the list GetListForAP picks and adds it to the cache when ShoulbBeInLocalCache holds. A
 * timer saves a dirty cache and sends any pending notification, while GetNextPossibleAP walks the
 * lists to pick connection candidates.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Threading;
using Prot;
using Prot.ServerObjs.Req;
using Util;
using Comm;
namespace FenneTia
{
    /// <summary>
    /// State is touched by Build, the timer thread and change events. Build's lock(this) and the
    /// Synchronized NotifyGUIScanUpdate use the same monitor, the instance itself.
    /// </summary>
    internal class APListMan : IApFinder
    {
        #region Members
        /// <summary>
        /// Toggled by GetNextPossibleAP so that, once the connect list runs dry, calls alternate
        /// between the locked list and spots already tried; ResetConAttempts clears it.
        /// </summary>
        private bool m_LastConAttemptWasCP = false;
        private List<BaseAPList> m_ConnLists = new List<BaseAPList>();
        private APCache m_LocalCache;
        private bool m_HoldGuiScanUpdates = false;
        /// <summary>
        /// Names met so far in the current scan, cleared at the start of UpdateAPLists; only the
        /// first spot with a given name stays visible.
        /// </summary>
        private Hashtable m_NamesHash;
        /// <summary>
        /// Alias of m_ConnLists at the Connect index, so both names refer to the same list object.
        /// </summary>
        private BaseAPList m_ConnectList;
        private BaseAPList m_LockedList;
        private System.Threading.Timer m_ScanNotifyAndCacheSaveTimer;
        /// <summary>
        /// Set when ValidateCorrectList moves an entry and cleared by OnSaveFinished after clients
        /// are told; the timer and OnValueChanged send the pending update.
        /// </summary>
        private bool m_ScanUpdateNeeded = false;
        /// <summary>
        /// Per-scan counts by category, refilled by UpdateAPLists through
        /// IncreaseCommonCategoryCounter.
        /// </summary>
        private Dictionary<ECommonCategories, int> m_CommonCategoriesCounters = new Dictionary<ECommonCategories, int>();
        /// <summary>
        /// One delegate instance, so the IsXEventSet checks in UpdateByScannedAP test for the same
        /// handler that gets attached.
        /// </summary>
        private ValueChangedDlgt m_OnValueChanged;
        /// <summary>
        /// Next snapshot number; it grows only after clients are notified.
        /// </summary>
        private int m_ScanNum = 0;

        #endregion


        internal APListMan()
        {
            // Built once and reused for every subscription made by AddUnknownAP and
            // UpdateByScannedAP.
            m_OnValueChanged = new ValueChangedDlgt(OnValueChanged);

            try
            {

                // Counters must exist before any scan, because the ++ on a missing dictionary key
                // would throw KeyNotFoundException.
                ResetCommonCategoriesCounters();

                // One list per EConnListTypes value below Last, so a list's index equals its enum
                // value, as m_ConnLists[(int)listToAdd] relies on.
                for (int i = 0; i < (int)EConnListTypes.Last; i++)
                {
                    m_ConnLists.Add(new BaseAPList());
                }

                m_ConnectList = m_ConnLists[(int)EConnListTypes.Connect];
                m_LockedList = m_ConnLists[(int)EConnListTypes.Locked];

                m_NamesHash = new Hashtable(10);

                // The cache is loaded before preferred profiles are merged, so profiles update
                // existing entries instead of duplicating them.
                m_LocalCache = new APCache("Local.bin", ESavingFlagAttribute.Both);
                m_LocalCache.Load();

                if (WiFiListner.WiFiOn)
                    LoadNewPreferred(WiFiImpl.WZCProfiles);

                // The first tick comes after GuiScanRefreshTime and the timer repeats at that
                // period on a thread-pool thread.
                m_ScanNotifyAndCacheSaveTimer = new System.Threading.Timer(new TimerCallback(OnScanNotifyAndCacheSaveTimer), null, BaseParams.GuiScanRefreshTime, BaseParams.GuiScanRefreshTime);

            }
            catch (Exception exc)
            {
                // Errors are reported, not thrown, so the object can be left partly set up.
                Globals.CrashReport(exc);
            }
        }

        /// <summary>
        /// Marks each unlocked profile as Preferred in the local cache, creating a cache entry when
        /// its MAC is not cached yet; Preferred flags on entries missing from this list are left
        /// unchanged.
        /// </summary>
        private void LoadNewPreferred(List<AccessPoint> currPrefProfiles)
        {
            try
            {
                // currPrefProfiles will be null if the getting the OID failed (not due to cleared list)
                // therefore, we will do nothing - retaining the previous list, just as the OID now returns
                if (currPrefProfiles == null)
                {
                    Log.EngineLog("No preferred profiles to load");
                    return;
                }

                Log.EngineLog("preferred profiles loaded: {0}", currPrefProfiles.Count);

                APInfo aPInfo;
                foreach (AccessPoint ap in currPrefProfiles)
                {
                    /*Ignore locked profiles*/
                    if (ap.Locked)
                        continue;

                    aPInfo = m_LocalCache.Find(ap.MacAddr);

                    if (aPInfo == null)
                    {
                        aPInfo = new APInfo();
                        aPInfo.Update(ap);
                        m_LocalCache.Add(aPInfo);
                        // Preferred is set on the object already added, so the cache entry carries
                        // the flag too.
                        aPInfo.Preferred = true;
                    }
                    else
                    {
                        aPInfo.Preferred = true;
                    }
                }
            }
            catch (Exception exc)
            {
                Globals.CrashReport(exc);
            }
        }

        #region Public Functions
        /// <summary>
        /// Saves the cache first, then disposes the periodic timer.
        /// </summary>
        internal void Stop()
        {
            try
            {
                SaveCaches();
                m_ScanNotifyAndCacheSaveTimer.Dispose();
            }
            catch (Exception exc)
            {
                Globals.CrashReport(exc);
            }
        }
        /// <summary>
        /// Returns true at the first scanned MAC string missing from the cache's known set. For
        /// example, cache {A, B} and scan {A, C} gives true at C, while a null or empty scan gives
        /// false. Entries whose MAC string starts with the zero address are not counted as known.
        /// Errors yield false.
        /// </summary>
        public bool CheckForUnknownSpot(List<AccessPoint> apLst)
        {
            try
            {
                if (apLst == null || apLst.Count == 0)
                    return false;

                // Used as a set; the ContainsKey check keeps Add from throwing on repeated MAC
                // strings.
                Dictionary<string, bool> curr = new Dictionary<string, bool>();

                APInfo info;

                foreach (object temp in m_LocalCache)
                {
                    info = temp as APInfo;
                    info.ToLog(LogType.File, "Cache Known: ");
                    if (info != null && !curr.ContainsKey(info.MacAddrStr)
                        && !info.MacAddrStr.StartsWith("00-00-00-00-00-00"))
                        curr.Add(info.MacAddrStr, true);
                }

                // Now go over the scanned list and see if each spot can be found in the currList
                foreach (AccessPoint ap in apLst)
                {
                    if (!curr.ContainsKey(ap.MacAddrStr))
                    {
                        Log.EngineLog("Found unknown AP: {0},{1}", ap.Name, ap.MacAddrStr);
                        return true;
                    }
                }

                return false;
            }
            catch (Exception exc)
            {
                Globals.CrashReport(exc);
                return false;
            }
        }

        /// <summary>
        /// Returns the names of cached Preferred entries, which may repeat, or null on error.
        /// </summary>
        internal List<string> GetPreferredSpots()
        {
            try
            {
                List<string> preferredSpots = new List<string>();

                foreach (APInfo apInfo in m_LocalCache)
                {
                    if (apInfo.Preferred)
                        preferredSpots.Add(apInfo.Name);
                }

                return preferredSpots;
            }
            catch (Exception exc)
            {
                Globals.CrashReport(exc);
                return null;
            }
        }

        /// <summary>
        /// Maps each cached entry that has a password to that password, keyed by the entry object
        /// itself. The indexer assignment cannot throw on a repeated key the way Add would.
        /// </summary>
        internal Dictionary<AccessPoint, string> GetLockedHash()
        {
            try
            {
                Dictionary<AccessPoint, string> locked = new Dictionary<AccessPoint, string>();

                foreach (APInfo apInfo in m_LocalCache)
                {
                    if (apInfo.HasPassword)
                        locked[apInfo] = apInfo.Password;
                }

                return locked;
            }
            catch (Exception exc)
            {
                Globals.CrashReport(exc);
                return null;
            }
        }

        internal void SaveCaches()
        {
            try
            {
                m_LocalCache.Save();
            }
            catch (Exception exc)
            {
                Globals.CrashReport(exc);
            }
        }

        /// <summary>
        /// Answers from the local cache only; errors give false.
        /// </summary>
        internal bool IsKnownCP(byte[] _MacAddr)
        {
            try
            {
                return m_LocalCache.IsCaptivePortal(_MacAddr);
            }
            catch (Exception exc)
            {
                Globals.CrashReport(exc);
                return false;
            }
        }


        /// <summary>
        /// Persists the cache right away and pushes a GUI update, so clients see the captive-portal
        /// mark without waiting for the timer.
        /// </summary>
        internal void APisCP(APInfo apToMakeCP)
        {
            try
            {
                apToMakeCP.IsCP = true;
                apToMakeCP.IsLastCPChanged = true;
                SaveCaches();
                NotifyGUIScanUpdate();
            }
            catch (Exception exc)
            {
                Globals.CrashReport(exc);
            }
        }

        internal void APVerified(APInfo _apToMakeVerified, bool _Verified)
        {
            try
            {
                _apToMakeVerified.Verified = _Verified;
                SaveCaches();
                NotifyGUIScanUpdate();
            }
            catch (Exception exc)
            {
                Globals.CrashReport(exc);
            }
        }

        /// <summary>
        /// Looks in the live lists first, then the cache, so a spot out of range can still be
        /// unmarked. This method has no catch, so exceptions reach the caller.
        /// </summary>
        public void RemoveFromPreferred(byte[] _macAddr)
        {
            APInfo aPInfo = Engine.APListMan.FindAPInList(_macAddr);
            // An AP out of sight now is still preferred in the cache.
            if (aPInfo == null)
                aPInfo = SearchApInAllCaches(_macAddr);
            if (aPInfo != null)
            {
                Log.EngineLog("Removing {0} from preferred", aPInfo.Name);
                aPInfo.Preferred = false;

                // For example, an entry kept only for Preferred fails ShoulbBeInLocalCache once
                // the flag is cleared, so it is removed from the cache.
                if (!ShoulbBeInLocalCache(aPInfo))
                    m_LocalCache.Remove(_macAddr);

                SaveCaches();
                NotifyGUIScanUpdate();
            }
            else
                Log.EngineLog("Could not find MAC to remove from preferred");
        }

        /// <summary>
        /// An entry is worth remembering when any of these five flags is set; null gives false.
        /// </summary>
        private bool ShoulbBeInLocalCache(APInfo _Ap)
        {
            if (_Ap == null)
                return false;

            return (_Ap.Verified || _Ap.IsCP || _Ap.HasPassword || _Ap.Preferred || _Ap.WISPr);
        }

        /// <summary>
        /// Searches the connect list first, then the locked list; null if in neither list or on
        /// error.
        /// </summary>
        public APInfo FindAPInList(byte[] _MacAddr)
        {
            try
            {
                APInfo aPInfo = m_ConnectList.Find(_MacAddr);

                if (aPInfo == null)
                    aPInfo = m_LockedList.Find(_MacAddr);

                return aPInfo;
            }
            catch (Exception exc)
            {
                Globals.CrashReport(exc);
                return null;
            }
        }

        /// <summary>
        /// Both lists are sorted even when updates are held or no GUI is attached, so readers of
        /// ConnectList always see sorted order. The scan number goes up only when clients are
        /// actually notified, and each snapshot file name carries that number. Callers on other
        /// threads (a client joining, a scan) take turns, so no number is sent twice.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void NotifyGUIScanUpdate()
        {
            try
            {
                Log.EngineLog("NotifyGUIScanUpdate: HasClients={0}, HoldScans={1}", Engine.ClientNotifier.HasGUIClients, HoldGuiScanUpdates);

                Sort();

                if (Engine.ClientNotifier.HasGUIClients && !HoldGuiScanUpdates)
                {
                    // For example, with m_ScanNum at 0 this writes ConList0 and LockedList0, tells
                    // clients 0, and leaves the counter at 1.
                    m_ConnectList.SaveList("ConList" + m_ScanNum);
                    m_LockedList.SaveList("LockedList" + m_ScanNum);
                    OnSaveFinished(m_ScanNum);
                    m_ScanNum++;
                }
            }
            catch (Exception exc)
            {
                Globals.CrashReport(exc);
            }
        }

        /// <summary>
        /// Clearing the flag after telling clients stops the timer and OnValueChanged from
        /// resending the same state.
        /// </summary>
        public void OnSaveFinished(int scanNum)
        {
            Engine.ClientNotifier.ScanUpdated(scanNum);
            m_ScanUpdateNeeded = false;
        }

        private void Sort()
        {
            m_ConnectList.Sort();
            m_LockedList.Sort();
        }

        /// <summary>
        /// Order matters: UpdateByScannedAP sets Age to 0 for spots in this scan, so it runs
        /// between AgeAPs and RemoveAgedAPs, and removal then acts on ages left on spots the scan
        /// did not report.
        /// </summary>
        internal void Build()
        {
            try
            {
                // Same monitor as NotifyGUIScanUpdate; the nested call at the end re-enters it on
                // this thread without blocking.
                lock (this)
                {
                    Log.EngineLog("Build started");
                    m_ConnectList.AgeAPs();
                    m_LockedList.AgeAPs();
                    UpdateAPLists();
                    m_ConnectList.RemoveAgedAPs();
                    m_LockedList.RemoveAgedAPs();

                    if (BaseParams.DoCnctLstLog)
                        LogConnectListOrder();

                    NotifyGUIScanUpdate();
                }
            }
            catch (Exception exc)
            {
                Globals.CrashReport(exc);
            }
        }

        /// <summary>
        /// Clears the CP toggle and the attempt marks on both lists, so the next search starts
        /// again from the connect list.
        /// </summary>
        internal void ResetConAttempts()
        {
            Log.EngineLog("APListMan:ResetConAttempts started");
            m_LastConAttemptWasCP = false;
            m_ConnectList.ResetConAttempt();
            m_LockedList.ResetConAttempt();
        }

        /// <summary>
        /// Called when the next possible ap to connect is needed. Scans first when asked to.
        /// </summary>
        ///<param name="doScan"> A bool that tells us whether to do scan or not</param>
        internal APInfo GetNextPossibleAP(bool doScan)
        {
            try
            {
                if (doScan)
                {
                    Engine.WiFiMan.ScanNow(false);
                }

                // Re-opened connect spots can be picked up here on the call after the locked list
                // was tried.
                APInfo apInfo = m_ConnectList.NextPossibleAP;

                if (apInfo == null)
                {
                    if (m_LastConAttemptWasCP)
                    {
                        m_LastConAttemptWasCP = false;
                        Log.EngineLog("APListMan:Last attempt was CP - Look for open spot");
                        apInfo = m_ConnectList.NextPossibleTriedAP;

                        if (apInfo == null)
                        {
                            Log.EngineLog("APListMan:Reseting 2nd ConAtmpt for connect list");
                            m_ConnectList.Reset2ndConAttempt();
                        }
                    }
                    else
                    {
                        m_LastConAttemptWasCP = true;
                        Log.EngineLog("APListMan:Reseting all VER & FAV");
                        m_ConnectList.ResetConAttemptForFavPrefVrfd();
                        Log.EngineLog("APListMan:Look for new CP to cnct 2");
                        apInfo = m_LockedList.NextPossibleAP;

                        if (apInfo == null)
                        {
                            Log.EngineLog("APListMan:Reseting ConAtmpt for locked list");
                            m_LockedList.ResetConAttempt();
                        }
                    }
                }

                return apInfo;
            }
            catch (Exception exc)
            {
                Globals.CrashReport(exc);
                return null;
            }
        }

        /// <summary>
        /// Empties the local cache only; the connect and locked lists keep their entries.
        /// </summary>
        internal void Clear()
        {
            try
            {
                m_LocalCache.Clear();
            }
            catch (Exception exc)
            {
                Globals.CrashReport(exc);
            }
        }

        #endregion

        #region Private Functions
        /// <summary>
        /// Searches the local cache only.
        /// </summary>
        private APInfo SearchApInAllCaches(byte[] _MacAddress)
        {
            return m_LocalCache.Find(_MacAddress);
        }

        /// <summary>
        /// Takes the entry out of whichever list holds it, connect list first, so the caller can
        /// add it back into the list that now fits.
        /// </summary>
        private APInfo SearchAndRemoveApInAllLists(byte[] _MacAddress)
        {
            try
            {
                APInfo apInfo = m_ConnectList.Find(_MacAddress);

                if (apInfo == null)
                {
                    apInfo = m_LockedList.Find(_MacAddress);

                    if (apInfo != null)
                        m_LockedList.Remove(apInfo);
                }
                else
                    m_ConnectList.Remove(apInfo);

                return apInfo;
            }
            catch (Exception exc)
            {
                Globals.CrashReport(exc);
                return null;
            }
        }

        /// <summary>
        /// Connect wins if any one of these holds: a password is known, the spot is preferred, it
        /// is public and not paid, or it is neither locked nor CP. For example, an unlocked CP spot
        /// that is not public gives Locked, and a locked spot with a password gives Connect.
        /// </summary>
        private EConnListTypes GetListForAP(APInfo _ScannedAp)
        {
            if (_ScannedAp.HasPassword || _ScannedAp.Preferred || (_ScannedAp.Public && !_ScannedAp.Paid) ||
                (!_ScannedAp.Locked && !_ScannedAp.IsCP))
                return EConnListTypes.Connect;

            return EConnListTypes.Locked;
        }


        /// <summary>
        /// Writes each connect-list entry to the file log, prefixed by its position, as in "0&gt;
        /// ".
        /// </summary>
        private void LogConnectListOrder()
        {
            try
            {
                APInfo ap;
                for (int i = 0; i < m_ConnLists[(int)EConnListTypes.Connect].Count; i++)
                {
                    ap = m_ConnLists[(int)EConnListTypes.Connect][i] as APInfo;
                    ap.ToLog(LogType.File, string.Format("{0}> ", i));
                }
            }
            catch (Exception exc)
            {
                Globals.CrashReport(exc);
            }
        }

        /// <summary>
        /// Creates an entry for a MAC seen for the first time and fills category, paid, login type
        /// and CP from the server place data, looked up by the MAC converted with
        /// AccessPoint.CompleteTo8Bytes and the name. On error the entry may be partly built or
        /// null.
        /// </summary>
        private APInfo AddUnknownAP(AccessPoint _UnknownAP)
        {
            APInfo _ap = null;

            try
            {
                Log.EngineLog("{0}, {1} first time found in scan", _UnknownAP.Name,
                    _UnknownAP.MacAddrStr);

                _ap = new APInfo();
                _ap.Update(_UnknownAP);
                _ap.Age = 0;

                long ApMac = AccessPoint.CompleteTo8Bytes(_ap.MacAddr);
                PlaceData placeData = Engine.ServerRes.CommCacheMngr.GetPlaceDataForMac(ApMac, _ap.Name);

                if (placeData != null)
                {
                    _ap.ToLog(LogType.File, "Before CC - ");
                    // These fields are set before the handlers are attached at the end, so they
                    // raise no OnValueChanged, and GetListForAP then sees the server values.
                    _ap.Category = placeData.Category;
                    _ap.Paid = placeData.Paid;
                    _ap.LoginType = placeData.LoginType;
                    _ap.IsCP = placeData.IsCp;
                    _ap.ToLog(LogType.File, "After CC - ");
                }
                else
                {
                    Log.EngineLog("NOT found in CC");
                }


                _ap.AccessPointValueChanged += m_OnValueChanged;
                _ap.APInfoValueChanged += m_OnValueChanged;

                EConnListTypes listToAdd = GetListForAP(_ap);
                m_ConnLists[(int)listToAdd].Add(_ap);
            }
            catch (Exception exc)
            {
                Globals.CrashReport(exc);
            }

            return _ap;
        }

        /// <summary>
        /// Runs on whichever thread raised the change. The event type and new value are not used;
        /// only the entry's current flags matter.
        /// </summary>
        private void OnValueChanged(AccessPoint _changedAp, EApChangedValueEvents _EventType, object _changedTo)
        {
            APInfo changedAP = _changedAp as APInfo;
            ValidateCorrectList(changedAP);

            // Sends the update for a move just made or one still pending; NotifyGUIScanUpdate
            // clears the flag only when it actually notifies.
            if (m_ScanUpdateNeeded)
                NotifyGUIScanUpdate();

            if (ShoulbBeInLocalCache(changedAP))
            {
                // Always adds, never removes, and saves immediately instead of waiting for the
                // timer.
                CacheToValidate(m_LocalCache, changedAP, true);
                m_LocalCache.SetSaveNeeded();
                SaveCaches();
            }
        }

        /// <summary>
        /// This puts the AP into the list GetListForAP picks: it is removed from the other list
        /// and added to the right one if absent. Each move sets m_ScanUpdateNeeded.
        /// </summary>
        private void ValidateCorrectList(APInfo _changedAp)
        {
            EConnListTypes correctList = GetListForAP(_changedAp);
            BaseAPList wrongList;
            BaseAPList rightList;

            if (correctList == EConnListTypes.Locked)
            {
                wrongList = m_ConnectList;
                rightList = m_LockedList;
            }
            else
            {
                wrongList = m_LockedList;
                rightList = m_ConnectList;
            }

            // Presence is tested by MAC, while removal passes the changed object.
            APInfo inList = wrongList.Find(_changedAp.MacAddr);

            if (inList != null)
            {
                wrongList.Remove(_changedAp);
                m_ScanUpdateNeeded = true;
            }

            inList = rightList.Find(_changedAp.MacAddr);

            if (inList == null)
            {
                rightList.Add(_changedAp);
                m_ScanUpdateNeeded = true;
            }
        }

        /// <summary>
        /// Adds or removes per the flag; the only caller here passes true.
        /// </summary>
        private void CacheToValidate(APCache _cache, APInfo _changedAp, bool _shouldAddIfNotExist)
        {
            if (_shouldAddIfNotExist)
                _cache.Add(_changedAp);
            else
                _cache.Remove(_changedAp);
        }

        /// <summary>
        /// The first matching branch wins, and spots not Seen are counted nowhere. For example, a
        /// seen verified CP spot counts as CP, and a seen locked spot with a password that is not
        /// verified counts as Regular.
        /// </summary>
        private void IncreaseCommonCategoryCounter(APInfo ap)
        {
            if (ap.Verified && ap.Seen && !ap.IsCP &&  (!ap.Locked || ap.HasPassword))
                m_CommonCategoriesCounters[ECommonCategories.Verified]++;
            else if (ap.Seen && ap.IsCP)
                m_CommonCategoriesCounters[ECommonCategories.CP]++;
            else if (ap.Seen && ap.Locked && !ap.HasPassword)
                m_CommonCategoriesCounters[ECommonCategories.Locked]++;

            else if (ap.Seen)
                m_CommonCategoriesCounters[ECommonCategories.Regular]++;
        }

        /// <summary>
        /// Brings one scanned spot into the lists, reusing a listed or cached entry when the MAC is
        /// known and creating one otherwise, and then counts it.
        /// </summary>
        private void UpdateByScannedAP(AccessPoint _AP)
        {
            try
            {
                // For example, two spots named "Cafe" in one scan leave the first visible and mark
                // the second Hidden.
                if (m_NamesHash.ContainsKey(_AP.Name))
                    _AP.Hidden = true;
                else
                {
                    _AP.Hidden = false;
                    m_NamesHash.Add(_AP.Name, null);
                }

                // Taking the entry out first lets it be re-added below into the list that fits its
                // refreshed flags.
                APInfo apInfo = SearchAndRemoveApInAllLists(_AP.MacAddr);

                if (apInfo == null)
                    apInfo = SearchApInAllCaches(_AP.MacAddr);

                if (apInfo == null)
                    apInfo = AddUnknownAP(_AP);
                else
                {
                    // Age back to 0 keeps RemoveAgedAPs in Build from dropping a spot seen in this
                    // scan.
                    apInfo.Age = 0;
                    apInfo.Update(_AP);

                    // Handlers are attached only when missing, so the handler does not run twice
                    // per change; entries taken from the cache may have none yet.
                    if (!apInfo.IsAccessPointValueChangedEventSet())
                        apInfo.AccessPointValueChanged += m_OnValueChanged;

                    if (!apInfo.IsAPInfoValueChangedEventSet())
                        apInfo.APInfoValueChanged += m_OnValueChanged;

                    // A change handled meanwhile (OnValueChanged) may already have put it there.
                    EConnListTypes listToAdd = GetListForAP(apInfo);
                    if (m_ConnLists[(int)listToAdd].Find(apInfo.MacAddr) == null)
                        m_ConnLists[(int)listToAdd].Add(apInfo);
                }

                IncreaseCommonCategoryCounter(apInfo);
            }
            catch (Exception exc)
            {
                Globals.CrashReport(exc);
            }
        }

        /// <summary>
        /// Names and counters are reset first, so both describe only the scan about to be walked.
        /// </summary>
        private void UpdateAPLists()
        {
            try
            {
                m_NamesHash.Clear();
                ResetCommonCategoriesCounters();

                foreach (AccessPoint ap in WiFiImpl.APEnumerator)
                    UpdateByScannedAP(ap);
            }
            catch (Exception exc)
            {
                Globals.CrashReport(exc);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. The cache is saved only when marked dirty, and a pending
        /// update is sent only when GUI clients exist; NotifyGUIScanUpdate still honours
        /// HoldGuiScanUpdates.
        /// </summary>
        private void OnScanNotifyAndCacheSaveTimer(object state)
        {
            if (m_LocalCache.NeedSave)
            {
                Log.EngineLog("Timer activating cache save");
                SaveCaches();
            }

            if (m_ScanUpdateNeeded)
            {
                if (Engine.ClientNotifier.HasGUIClients)
                {
                    Log.EngineLog("Timer activating GUI notification");
                    NotifyGUIScanUpdate();
                }
            }
        }
        /// <summary>
        /// Every ECommonCategories value gets a counter; OTHER is read by WiFiOnLogic and never
        /// counted above.
        /// </summary>
        private void ResetCommonCategoriesCounters()
        {
            m_CommonCategoriesCounters.Clear();

            // Fills keys 0 through OTHER; for example, if OTHER is 4 there are five counters, all
            // at zero.
            for (int i = 0; i <= (int)ECommonCategories.OTHER; i++)
                m_CommonCategoriesCounters.Add((ECommonCategories)i, 0);
        }
        #endregion

        #region Properties
        internal IEnumerable ConnectList { get { return m_ConnectList; } }
        /// <summary>
        /// Callers can lock on this SyncRoot while enumerating ConnectList.
        /// </summary>
        internal object ConnectListLockObj { get { return m_ConnectList.SyncRoot; } }
        internal IEnumerable LockedList { get { return m_LockedList; } }
        internal object LockedListLockObj { get { return m_LockedList.SyncRoot; } }
        /// <summary>
        /// The dictionary itself is returned, not a copy, so the next scan's reset and counts show
        /// through it.
        /// </summary>
        internal Dictionary<ECommonCategories, int> CommonCategoriesCounters { get { return m_CommonCategoriesCounters; } }

        /// <summary>
        /// When true, no GUI updates will be sent
        /// </summary>
        public bool HoldGuiScanUpdates
        {
            set
            {
                m_HoldGuiScanUpdates = value;

                // Releasing the hold sends the current state at once; setting it to true sends
                // nothing.
                if (!m_HoldGuiScanUpdates)
                    NotifyGUIScanUpdate();
            }

            get
            {
                return m_HoldGuiScanUpdates;
            }
        }

        internal int TotalAPNum
        {
            get
            {
                // Adds the SeenAPs counts of both lists.
                return m_ConnectList.SeenAPs + m_LockedList.SeenAPs;
            }
        }
        #endregion

    }
}

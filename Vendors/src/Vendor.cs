/*
 * Static holder for the active vendor and the user's general options. The first read of Current
 * creates the vendor, NonPublicNotVendor here, and caches its option defaults. LoadVendorParams
 * then reads seven options from the registry, falling back to those defaults, and stores them
 * through properties that log each change. BaseVendor's rules read these flags; ForceInternetCheck
 * is set by SetForceInternetCheck and cleared by SkipInternetCheck.
 */
using System;

using Util;

namespace Vendors
{
    public class Vendor
    {
        #region Private members

        //NOTE: set a new CP vendor here:
        private static IVendor GetCurrentVendor()
        {
            // Each call builds a new instance; Current calls it only while m_Current is null.
            return new NonPublicNotVendor();
        }

        static IVendor m_Current;
        /// <summary>
        /// Filled only by the Current getter; LoadVendorParams indexes it, so Current must be read
        /// first.
        /// </summary>
        static bool[] m_GeneralOptionDefVals;

        //GENERAL_OPTIONS
        static bool m_PlaySounds;
        static bool m_AutoDetectCpAcceptTerms;
        static bool m_AutoDetectCpCredentials;
        static bool m_StayConnectCpAcceptTerms;
        static bool m_StayConnectCpCredentials;
        static bool m_ConnectToNonPublicSpots;
        static bool m_AlwaysVerifyInternet;
        /// <summary>
        /// Not loaded from the registry and not logged when set; it lives only in memory until
        /// SkipInternetCheck clears it.
        /// </summary>
        static bool m_ForceInternetCheck;
        #endregion

        #region Public

        public static IVendor Current
        {
            get
            {
                if (m_Current == null)
                {
                    m_Current = GetCurrentVendor();
                    m_GeneralOptionDefVals = m_Current.GeneralOptionDefVals;
                    Log.GUILog("Vendor is {0}", m_Current.GetType().ToString());
                    Log.EngineLog("Vendor is {0}", m_Current.GetType().ToString());
                }
                return m_Current;
            }
        }

        ///Load general options and connected status data from Registry
        public static void LoadVendorParams()
        {
            Log.EngineLog("LoadVendorParams started");
            // Declared outside the try so that it can be closed after a failed read.
            RegKey regkey = null;
            try
            {
                regkey = new RegKey();
                // Each option uses the same index into the registry name table and into the
                // default array. If Current has not been read, m_GeneralOptionDefVals is null,
                // this first line throws, and no option is changed.
                PlaySounds = regkey.GetBool(Consts.Reg.GeneralOptions[(int)Thesis.GENERAL_OPTIONS.PLAY_SOUNDS], m_GeneralOptionDefVals[(int)Thesis.GENERAL_OPTIONS.PLAY_SOUNDS]);
                AutoDetectCpAcceptTerms = regkey.GetBool(Consts.Reg.GeneralOptions[(int)Thesis.GENERAL_OPTIONS.B_CPACCEPT_TERMS_CONNECT], m_GeneralOptionDefVals[(int)Thesis.GENERAL_OPTIONS.B_CPACCEPT_TERMS_CONNECT]);
                StayConnectCpAcceptTerms = regkey.GetBool(Consts.Reg.GeneralOptions[(int)Thesis.GENERAL_OPTIONS.B_CPACCEPT_TERMS_STAY_CONNECTED], m_GeneralOptionDefVals[(int)Thesis.GENERAL_OPTIONS.B_CPACCEPT_TERMS_STAY_CONNECTED]);
                AutoDetectCpCredentials = regkey.GetBool(Consts.Reg.GeneralOptions[(int)Thesis.GENERAL_OPTIONS.B_CPCREDENTIALS_CONNECT], m_GeneralOptionDefVals[(int)Thesis.GENERAL_OPTIONS.B_CPCREDENTIALS_CONNECT]);
                StayConnectCpCredentials = regkey.GetBool(Consts.Reg.GeneralOptions[(int)Thesis.GENERAL_OPTIONS.B_CPCREDENTIALS_STAY_CONNECTED], m_GeneralOptionDefVals[(int)Thesis.GENERAL_OPTIONS.B_CPCREDENTIALS_STAY_CONNECTED]);
                ConnectToNonPublicSpots = regkey.GetBool(Consts.Reg.GeneralOptions[(int)Thesis.GENERAL_OPTIONS.NONPUBLIC_BSSID_CONNECT], m_GeneralOptionDefVals[(int)Thesis.GENERAL_OPTIONS.NONPUBLIC_BSSID_CONNECT]);
                AlwaysVerifyInternet = regkey.GetBool(Consts.Reg.GeneralOptions[(int)Thesis.GENERAL_OPTIONS.ALWAYS_VERIFY_INTERNET], m_GeneralOptionDefVals[(int)Thesis.GENERAL_OPTIONS.ALWAYS_VERIFY_INTERNET]);
            }
            catch (Exception ex)
            {
                // Failures are reported, not rethrown; options set before the failing read keep
                // their new values, and the rest keep their previous ones.
                Globals.CrashReport(ex);
            }
            // Runs whether or not the reads succeeded, since the catch swallows every exception;
            // it is skipped only if constructing RegKey failed.
            if (regkey != null)
            {
                regkey.Close();
            }
        }

        #endregion // Public

        #region General options

        #region General options properties

        /// <summary>
        /// Each option setter stores the value and logs it, so registry loads and later changes
        /// both appear in the engine log.
        /// </summary>
        internal static bool PlaySounds
        {
            get { return m_PlaySounds; }
            set
            {
                m_PlaySounds = value;
                Log.EngineLog("Set m_PlaySounds={0}", value);
            }
        }

        internal static bool ConnectToNonPublicSpots
        {
            get { return m_ConnectToNonPublicSpots; }
            set
            {
                m_ConnectToNonPublicSpots = value;
                Log.EngineLog("Set m_ConnectToNonPublicSpots={0}", value);
            }
        }

        internal static bool StayConnectCpCredentials
        {
            get { return m_StayConnectCpCredentials; }
            set
            {
                m_StayConnectCpCredentials = value;
                Log.EngineLog("Set m_StayConnectCpCredentials={0}", value);
            }
        }

        internal static bool AutoDetectCpAcceptTerms
        {
            get { return m_AutoDetectCpAcceptTerms; }
            set
            {
                m_AutoDetectCpAcceptTerms = value;
                Log.EngineLog("Set m_AutoDetectCpAcceptTerms={0}", value);
            }
        }

        internal static bool StayConnectCpAcceptTerms
        {
            get { return m_StayConnectCpAcceptTerms; }
            set
            {
                m_StayConnectCpAcceptTerms = value;
                Log.EngineLog("Set m_StayConnectCpAcceptTerms={0}", value);
            }
        }

        internal static bool AutoDetectCpCredentials
        {
            get { return m_AutoDetectCpCredentials; }
            set
            {
                m_AutoDetectCpCredentials = value;
                Log.EngineLog("Set m_AutoDetectCpCredentials={0}", value);
            }
        }

        internal static bool AlwaysVerifyInternet
        {
            get { return m_AlwaysVerifyInternet; }
            set
            {
                m_AlwaysVerifyInternet = value;
                Log.EngineLog("Set m_AlwaysVerifyInternet={0}", value);
            }
        }

        internal static bool ForceInternetCheck
        {
            get { return m_ForceInternetCheck; }
            set
            {
                m_ForceInternetCheck = value;
            }
        }
        #endregion // General options properties

        public static void SetForceInternetCheck()
        {
            // Makes the next SkipInternetCheck call run the check even for a verified spot; that
            // call then clears the flag.
            ForceInternetCheck = true;
        }
        #endregion // General options
    }
}

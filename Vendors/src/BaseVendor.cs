/*
 * Shared base for vendor rule sets: subclasses supply names, option defaults, priorities and
 * category logic, and this class adds connection rules that they all inherit. The rules combine
 * facts about an access point from IAPInfo with static option flags in Vendor, which
 * Vendor.LoadVendorParams reads from the registry. Summary counters are created lazily and sized
 * from the subclass's summary category names. The user-agent string is built once and cached.
 */
using System;

using Util;

namespace Vendors
{
    public abstract class BaseVendor : IVendor
    {
        protected string m_UserAgentString;
        /// <summary>
        /// Counts per summary category, index-aligned with SpotsSummaryCategoriesNames; null until
        /// first read or reset.
        /// </summary>
        protected int[] m_SpotsSummaryCategoriesCounter;

        #region Public static

        public abstract string Name { get; }
        public abstract string WindowsCaption { get; }
        public abstract bool[] GeneralOptionDefVals { get; }
        public abstract bool[] GeneralOptionVisibility { get; }
        public abstract string LogoImageName { get; }

        /// <summary>
        /// Spots list GUI categories
        /// NOTE:ADD: Maintain consistency with shneR_SummaryCategoriesName and eGUICategories
        /// </summary>
        public abstract string[] SpotsListCategoriesNames { get; }
        /// <summary>
        /// Spots Summary GUI Categories
        /// NOTE:ADD: Maintain consistency with shneR_SummaryCategoriesName and eGUICategories
        /// </summary>
        public abstract string[] SpotsSummaryCategoriesNames { get; }
        /// <summary>
        /// Spots Summary GUI Categories
        /// NOTE:ADD: Maintain consistency with SummaryCategoriesName
        /// </summary>
        public abstract string[] SpotsSummaryCategoriesImageNames { get; }

        public abstract bool RemoveContextMenuVisible { get; }

        #endregion

        #region Public rules

        public abstract uint CalcPriority(IAPInfo apToCalc);
        public abstract bool IsInRepeatCycle(IAPInfo ap);
        public abstract int CalcGuiCategory(IAPInfo ap);

        /// <summary>
        /// Created on first read so that its length matches the subclass's summary names; category
        /// calculation increments its slots in place.
        /// </summary>
        public virtual int[] SpotsSummaryCategoriesCounter
        {
            get
            {
                if (m_SpotsSummaryCategoriesCounter == null)
                {
                    ResetSummaryCategories();
                }
                return m_SpotsSummaryCategoriesCounter;
            }
        }

        public virtual void ResetSummaryCategories()
        {
            // Replaces the array instead of clearing it, so counts restart at zero while a caller
            // still holding the old array keeps the old counts.
            m_SpotsSummaryCategoriesCounter = new int[SpotsSummaryCategoriesNames.Length];
        }

        /// <summary>
        /// Returns true when the options forbid connecting. A captive portal with ACCEPT_TERMS
        /// needs AutoDetectCpAcceptTerms, and any other login type, UNKNOWN included, needs
        /// AutoDetectCpCredentials. A non-portal is denied only when it is neither public nor
        /// preferred and ConnectToNonPublicSpots is off.
        /// </summary>
        public virtual bool IsUserFlagDenied(IAPInfo ap)
        {
            try
            {
                //if CP
                if (ap.IsCP)
                {
                    //if(EAccptSignin==ACCEPT AND !bAccptTerms) OR (EAccptSignin==SIGNIN AND !bSignIn)
                    if ((ap.LoginType == ELoginType.ACCEPT_TERMS && !Vendor.AutoDetectCpAcceptTerms) ||
                        (ap.LoginType != ELoginType.ACCEPT_TERMS && !Vendor.AutoDetectCpCredentials))
                    {
                        Log.EngineLog("Flags deny connecting to {0}: CP={1}, LgnTyp={2}, AccptFlg={3}, CrdsFlg={4}",
                            ap.Name, ap.IsCP, ap.LoginType, Vendor.AutoDetectCpAcceptTerms, Vendor.AutoDetectCpCredentials);
                        return true;
                    }
                }
                else
                    //else
                    //if(!Preferred AND !Public AND!CP)AND !bConnectToNonPublic)
                    if (!ap.Public && !ap.Preferred && !ap.IsCP && !Vendor.ConnectToNonPublicSpots)
                    {
                        Log.EngineLog("Flags deny connecting to {0}: Pub={1}, Prf={2}, CP={3}, CnnctToNonPub={4}",
                            ap.Name, ap.Public, ap.Preferred, ap.IsCP, Vendor.ConnectToNonPublicSpots);
                        return true;
                    }
            }
            catch (Exception ex)
            {
                // Any exception, a null ap included, is reported, and the result falls through to
                // false, meaning not denied.
                Globals.CrashReport(ex);
            }
            return false;
        }
        #endregion //Public rules

        /// <summary>
        /// ForceInternetCheck is a one-shot override. For example, after SetForceInternetCheck a
        /// verified non-portal spot returns false and the flag is cleared; the next call, with
        /// AlwaysVerifyInternet off, returns true. A null ap returns false.
        /// </summary>
        public virtual bool SkipInternetCheck(IAPInfo ap)
        {
            bool skipTest = false;
            if (ap == null)
            {
                Log.EngineLog("SkipInternetCheck - apInfo is null - returning false.");
            }
            else
            {
                Log.EngineLog("SkipInternetCheck: AP verified={0}, AlwaysVerifyInternet={1}", ap.Verified, Vendor.AlwaysVerifyInternet);

                if (!Vendor.AlwaysVerifyInternet && ap.Verified && !ap.IsCP && !Vendor.ForceInternetCheck)
                {
                    skipTest = true;
                }
                else
                {
                    // Cleared on every call that does not skip, whatever the reason, so a pending
                    // forced check is used up once.
                    Vendor.ForceInternetCheck = false;
                }
                Log.EngineLog("SkipInternetCheck returning {0}: AlwaysVerifyInternet={1}, Verified={2}, CP={3}, ForceInternetCheck={4}",
                    skipTest, Vendor.AlwaysVerifyInternet, ap.Verified, ap.IsCP, Vendor.ForceInternetCheck);
            }
            return skipTest;
        }

        /// <summary>
        /// Picks the option by login type in the same way as IsUserFlagDenied; it does not test
        /// IsCP itself and has no exception handling.
        /// </summary>
        public virtual bool StayConnectedToThisCP(IAPInfo ap)
        {
            if ((ap.LoginType == ELoginType.ACCEPT_TERMS && Vendor.StayConnectCpAcceptTerms) ||
                (ap.LoginType != ELoginType.ACCEPT_TERMS && Vendor.StayConnectCpCredentials)
                )
            {
                Log.EngineLog("User flags allows staying connected to:{0}, LgnTyp={1}, StayAccpt={2}, StayCrds={3}",
                    ap.Name, ap.LoginType, Vendor.StayConnectCpAcceptTerms, Vendor.StayConnectCpCredentials);
                return true;
            }
            return false;
        }

        public virtual bool PlaySounds()
        {
            return Vendor.PlaySounds;
        }

        /// <summary>
        /// Built on first read from the software version, form factor, OS version and platform,
        /// manufacturer, model and vendor name, then reused.
        /// </summary>
        public virtual string UserAgentStringNoCnc
        {
            get
            {
                try
                {
                    if (m_UserAgentString == null)
                    {
                        m_UserAgentString = "TelteRex Windows Mobile ";
                        m_UserAgentString += BaseParams.SWVersion.ToString();
                        if (PlatformDetector.IsPocketPC())
                        {
                            m_UserAgentString += ", PocketPC";
                        }
                        else
                        {
                            m_UserAgentString += ", SmartPhone";
                        }
                        // Reads Vendor.Current rather than this instance; an empty name, as both
                        // non-vendor classes return, becomes None.
                        string vendorName = Vendor.Current.Name;
                        if (String.IsNullOrEmpty(vendorName))
                        {
                            vendorName = "None";
                        }
                        m_UserAgentString += ", OS: " + Environment.OSVersion.Version.ToString() +
                            ", Platform: " + Environment.OSVersion.Platform.ToString() +
                            ", Manufacturer: " + PlatformDetector.GetManufacturer() +
                            ", Model: " + PlatformDetector.GetDeviceModel() +
                            ", Vendor: " + vendorName;
                        Log.EngineLog("UserAgent={0}", m_UserAgentString);
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and the partly built string is returned; since the field
                    // is now non-null, later reads return that string without rebuilding it.
                    Log.EngineLog(true, "!*Err getting UserAgent:{0}", ex.ToString());
                }
                return m_UserAgentString;
            }
        }
    }
}

using System;

namespace Vendors
{
    /// <summary>
    /// Categories driven by spot state (verified, open, portal, locked) rather than by public
    /// status.
    /// </summary>
    public abstract class NonPublicCategories : BaseVendor
    {
        #region Structure

        //List
        private enum EGuiListCategories
        {
            Verified, Open, CP, Locked, Last
        }

        //Each list item must have the info of its category, to make things easier.
        //For presentation only. Copied from List. Order must match..
        private static readonly string[] m_ListCats = new string[]
        {
            "Internet verified",
            "Internet not verified yet",
            "Requires web sign-in",
            "Locked"
        };

        //Summary
        private enum EGuiSummaryCategories
        {
            Verified, Open, CP, Locked, Last
        }

        private static readonly string[] m_SummaryCats = new string[]
        {
            "Verified",
            "Open",
            "Sign-in",
            "Locked"
        };

        /// <summary>
        /// Holds one more entry than there are categories; the index comes from the enum, so the
        /// last entry is not picked by CalcGuiCategory.
        /// </summary>
        private static readonly string[] m_SummaryCatsImages = new string[]
        {
            "Ver32.png",
            "Open32.png",
            "Captive32.png",
            "Locked32.png",
            "public32.png"
        };
        #endregion //Structure

        #region Public

        //Order of priorities. Calc with order. The least in the leftmost
        // side will contribute the least weight
        public override UInt32 CalcPriority(IAPInfo apToCalc)
        {
            UInt32 priority = 0;

            bool freeCP = !apToCalc.Preferred && !apToCalc.Paid && !apToCalc.Public && apToCalc.IsCP;
            bool wisprKnown = apToCalc.WISPr && apToCalc.WISPrCredsKnown;
            bool notVer = !apToCalc.Verified && !apToCalc.IsCP;

            // A locked spot with a known key ranks highest, then verified. Example: locked with
            // key and verified gives 512+256 = 768.
            priority += Convert.ToUInt32((apToCalc.Locked && apToCalc.HasPassword)) << 9;
            priority += Convert.ToUInt32(apToCalc.Verified) << 8;
            priority += Convert.ToUInt32(wisprKnown) << 7;
            priority += Convert.ToUInt32(notVer) << 6;
            priority += Convert.ToUInt32((apToCalc.Public && !apToCalc.Paid)) << 5;
            priority += Convert.ToUInt32(freeCP) << 4;
            priority += Convert.ToUInt32((apToCalc.Public && apToCalc.Paid)) << 3;
            priority += Convert.ToUInt32((apToCalc.IsCP && apToCalc.LoginType == ELoginType.ACCEPT_TERMS)) << 2;
            priority += Convert.ToUInt32((apToCalc.IsCP && apToCalc.LoginType != ELoginType.ACCEPT_TERMS)) << 1;

            return priority;
        }

        //spots in repeat include verified or with password
        public override bool IsInRepeatCycle(IAPInfo ap)
        {
            // Unlike the public layout, preferred spots alone are not in the repeat cycle.
            if (ap.Verified || ap.HasPassword)
            {
                return true;
            }
            return false;
        }

        /// Some GUI logic. Non generic..
        public override int CalcGuiCategory(IAPInfo ap)
        {
            // Open is the fallback. A locked spot without a key shows as Locked even if verified
            // or a portal.
            EGuiSummaryCategories value = EGuiSummaryCategories.Open;
            //if AP is locked and no key - show 'locked' category.
            if (ap.Locked && !ap.HasPassword)
            {
                value = EGuiSummaryCategories.Locked;
            }
            //else if AP is a verified spot - verified catgory.
            else if (ap.Verified)
            {
                value = EGuiSummaryCategories.Verified;
            }
            //else if AP is a CP
            else if (ap.IsCP)
            {
                value = EGuiSummaryCategories.CP;
            }
            int rc = (int)value;

            // Counted on every call, like the public layout.
            SpotsSummaryCategoriesCounter[rc]++;
            return rc;
        }

        #endregion // Public

        #region Public static

        public override string[] SpotsListCategoriesNames
        {
            get
            {
                return m_ListCats;
            }
        }

        public override string[] SpotsSummaryCategoriesNames
        {
            get
            {
                return m_SummaryCats;
            }
        }

        public override string[] SpotsSummaryCategoriesImageNames
        {
            get
            {
                return m_SummaryCatsImages;
            }
        }

        /// <summary>
        /// Hides the non-public option, since this layout does not group by public status.
        /// </summary>
        public override bool[] GeneralOptionVisibility
        {
            get
            {
                return new bool[] {
                true,   //PlaySounds
				true,   //AutoDetect CP Accept Terms
				true,   //Stay Connected CP Accept Terms
				true,   //AutoDetect CP Credentials
				true,   //Stay Connected CP Credentials
				false,  //Connected Non-Public
				true    //Always Verify Internet
			};
            }
        }

        /// <summary>
        /// Hides the remove context menu item for this layout.
        /// </summary>
        public override bool RemoveContextMenuVisible
        {
            get
            {
                return false;
            }
        }
        #endregion // Public static
    }
}

/*
 * Rule set for vendors that group spots as preferred, public or other. Priority is a bit-packed
 * score with preference in the top bit. The repeat cycle takes verified, password-protected or
 * preferred spots. Category calculation both classifies a spot and increments its slot in the
 * inherited summary counter. One three-name array serves as both list and summary names, so that
 * counter has three slots.
 */
using System;

namespace Vendors
{
    public abstract class PublicCategories : BaseVendor
    {
        private enum EGuiListCategories
        {
            Preferred, Public, Other, Last
        }

        /// <summary>
        /// Returned for both list and summary names; index order must match EGuiSummaryCategories,
        /// whose Last value, 3, equals this array's length.
        /// </summary>
        private static readonly string[] m_Cats = new string[]
        {
            "My Approved",
            "Public",
            "Other Networks"
        };

        private enum EGuiSummaryCategories
        {
            Preferred, Public, Other, Last
        }

        /// <summary>
        /// Image per summary index, aligned with m_Cats.
        /// </summary>
        private static readonly string[] m_SummaryCatsImages = new string[]
        {
            "Ver32.png",
            "public32.png",
            "Open32.png"
        };

        #region Public

        /// <summary>
        /// Each condition sets its own bit, so a set bit outweighs all lower bits together: bits 1
        /// to 9 sum to at most 1022, below Preferred's 1024. For example, a preferred verified spot
        /// scores 1024 + 16 = 1040, and a public unpaid accept-terms portal scores 512 + 4 = 516.
        /// Bit 0 is never set.
        /// </summary>
        public override uint CalcPriority(IAPInfo apToCalc)
        {
            uint priority = 0;
            // True for an unpaid, non-public, non-preferred portal.
            bool freeCP = !apToCalc.Preferred && !apToCalc.Paid && !apToCalc.Public && apToCalc.IsCP;
            bool wisprKnown = apToCalc.WISPr && apToCalc.WISPrCredsKnown;
            // Portals are excluded here, so notVer and the two login-type bits never combine.
            bool notVer = !apToCalc.Verified && !apToCalc.IsCP;

            priority = Convert.ToUInt32(apToCalc.Preferred) << 10;
            priority += Convert.ToUInt32(apToCalc.Public && !apToCalc.Paid) << 9;
            priority += Convert.ToUInt32(freeCP) << 8;
            priority += Convert.ToUInt32(apToCalc.Public && apToCalc.Paid) << 7;
            priority += Convert.ToUInt32(apToCalc.Locked && apToCalc.HasPassword) << 6;
            priority += Convert.ToUInt32(wisprKnown) << 5;
            priority += Convert.ToUInt32(apToCalc.Verified) << 4;
            priority += Convert.ToUInt32(notVer) << 3;
            priority += Convert.ToUInt32(apToCalc.IsCP && apToCalc.LoginType == ELoginType.ACCEPT_TERMS) << 2;
            priority += Convert.ToUInt32(apToCalc.IsCP && apToCalc.LoginType != ELoginType.ACCEPT_TERMS) << 1;

            return priority;
        }

        public override bool IsInRepeatCycle(IAPInfo ap)
        {
            if (ap.Verified || ap.HasPassword || ap.Preferred)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Public and portal spots are tested before Preferred, so a preferred public spot counts
        /// as Public; only non-public, non-portal preferred spots reach Preferred. Each call
        /// increments the slot it returns.
        /// </summary>
        public override int CalcGuiCategory(IAPInfo ap)
        {
            EGuiSummaryCategories value = EGuiSummaryCategories.Other;
            if (ap.Public || ap.IsCP)
            {
                value = EGuiSummaryCategories.Public;
            }
            else if (ap.Preferred)
            {
                value = EGuiSummaryCategories.Preferred;
            }
            int rc = (int)value;

            SpotsSummaryCategoriesCounter[rc]++;
            return rc;
        }

        #endregion // Public

        #region Public static

        public override string[] SpotsListCategoriesNames
        {
            get
            {
                return m_Cats;
            }
        }

        public override string[] SpotsSummaryCategoriesNames
        {
            get
            {
                return m_Cats;
            }
        }

        public override string[] SpotsSummaryCategoriesImageNames
        {
            get
            {
                return m_SummaryCatsImages;
            }
        }

        public override bool RemoveContextMenuVisible
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Read by position as registry defaults in Vendor.LoadVendorParams, so the seven entries
        /// must stay in this order.
        /// </summary>
        public override bool[] GeneralOptionDefVals
        {
            get
            {
                //Connected Flags: AutoDetectCpFlags, StayConnectFlags
                return new bool[] {
                false,  //PlaySounds
				true,   //AutoDetect CP Accept Terms
				true,   //Stay Connected CP Accept Terms
				true,   //AutoDetect CP Credentials
				false,  //Stay Connected CP Credentials
				true,   //Connected Non-Public
				false   //Always Verify Internet
			};
            }
        }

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
				true,   //Connected Non-Public
				true    //Always Verify Internet
			};
            }
        }

        #endregion // Public static
    }
}

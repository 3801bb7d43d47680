using System;

namespace Vendors
{
  
    /// <summary>
    /// Per-vendor policy: ranking, categories, option defaults and connection rules.
    /// </summary>
    public interface IVendor
    {
        //Identification
        String Name { get; }
        string WindowsCaption { get; }

        /// <summary>
        /// Both arrays are indexed by GENERAL_OPTIONS and must match it in length and order.
        /// </summary>
        bool[] GeneralOptionDefVals { get; }
        bool[] GeneralOptionVisibility { get; }

        //the string may be different at every vendor. i.e: IE, Nokia, ...
        String UserAgentStringNoCnc { get; }

        string LogoImageName { get; }

        //Spot Categories GUI logic
        //****************************

        /// <summary>
        /// Spots list GUI categories names
        /// NOTE:ADD: Maintain consistency with shneR_SummaryCategoriesName and eGUICategories
        /// </summary>
        string[] SpotsListCategoriesNames { get; }
         
        /// <summary>
        /// Spots Summary GUI Categories
        /// NOTE:ADD: Maintain consistency with shneR_SummaryCategoriesName and eGUICategories
        /// </summary>
        string[] SpotsSummaryCategoriesNames { get; }

        /// <summary>
        /// Spots Summary GUI Categories
        /// NOTE:ADD: Maintain consistency with SummaryCategoriesName
        /// </summary>
        string[] SpotsSummaryCategoriesImageNames { get; }
        //*****************************

        ///<summary>
        ///To be used by the GUI. Will contain the counters of each category.
        ///</summary>
        int[] SpotsSummaryCategoriesCounter { get; }

        bool RemoveContextMenuVisible { get; }

        void ResetSummaryCategories();

        ///Priority calculation
        UInt32 CalcPriority(IAPInfo apToCalc);

        //Repeat Cycle
        bool IsInRepeatCycle(IAPInfo ap);

        /// <summary>
        /// True means the user's options forbid connecting to this spot.
        /// </summary>
        bool IsUserFlagDenied(IAPInfo _APInfo);

        bool SkipInternetCheck(IAPInfo apInfo);

        bool StayConnectedToThisCP(IAPInfo ap);

        bool PlaySounds();

        /// <summary>
        /// Returns an index into the summary names and increments that counter, so it is not a pure
        /// query.
        /// </summary>
        int CalcGuiCategory(IAPInfo ap);
    }
}

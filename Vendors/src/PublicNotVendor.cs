using System;

namespace Vendors
{
    /// <summary>
    /// Public layout with no named vendor.
    /// </summary>
    public class PublicNotVendor : PublicCategories
    {

        #region Public static
        //Identification
        public override string Name { get { return string.Empty; } }

        public override string WindowsCaption { get { return "TelteRex"; } }

        /// <summary>
        /// Same defaults and order as the non-public vendor. Order must follow GENERAL_OPTIONS.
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

        //Logo
        public override string LogoImageName { get { return "WeFilogo.png"; } }

        #endregion // Public static
    }
}

namespace Vendors
{
    //implementation of "IVendor"
    public class NonPublicNotVendor : NonPublicCategories
    {
        #region Public static

        //Identification
        public override string Name
        {
            // there is no specific vendor - so the name is empty.
            // no usage for this string in non-specific vendor.
            get { return string.Empty; }
        }
        public override string WindowsCaption { get { return "TelteRex"; } }
        /// <summary>
        /// Order must follow GENERAL_OPTIONS. A new array is made on each read.
        /// </summary>
        public override bool[] GeneralOptionDefVals
        {
            get
            {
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

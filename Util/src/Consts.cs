namespace Util
{
	/// <summary>
	/// Holds all constants and informations related to the communication 
	/// and handling of the TelteRex SRV
	/// </summary>
	public class Consts
	{
		#region Misc
		public Consts(){}
		#endregion
		/// <summary>
		/// Names of registry keys and values. The strings themselves are what gets read and
		/// written, so editing one stops lookups of data stored under the old name.
		/// </summary>
		public class Reg
		{
			public const string SSID = "SSID";
			public const string UpdatePath = "UpdatePath";
            public const string WiFiState = "WiFiState";
            /// <summary>
            /// The stored name is "LatestMsg", not the constant's name.
            /// </summary>
            public const string ServiceLatestMsg = "LatestMsg";
			/// <summary>
			/// readonly fixes only the array reference; its entries can still be reassigned.
			/// </summary>
			public static readonly string[] GeneralOptions = new string[]
				{
					"DisableSounds",
					"AutoDetectCpAccept",
					"StayCnctAcceptCP",
					"AutoDetectCpCreds",
					"StayCnctCredsCP",
					"CnctNonePublic",
					"AlwaysVerifyInternet"
				}; 
			// Registry key paths / names
			public const string GloabalServiceKey = @"Software\TelteRexSrv";

			// Registry sub categories added at each complete cycle of cat info
			public const string CommonCategoryPrefix = "CommonCat";
			
			public const string MacAddrToCon = "MacAddr";
			public const string RemoveApproveMacAddr = "RemoveMacAddrFromApproved";
			
			public const string PasswordToCon = "Password";
			public const string UserNameToCon = "UserName";
            public const string UserPasswordToCon = "UserPassword";

            public const string AutuMode = "AutuMode";

            public const string WiFiStartOpt = "WiFiStartOpt";
		}
        /// <summary>
        /// Similar names for lists between offline and online models
        /// </summary>
        public class Comon
        {
            public const string ConListName = "ConList";
            public const string LockedListName = "LockedList";
        }


	};
}

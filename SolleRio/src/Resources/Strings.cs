namespace SolleRio.Resources
{
    /// <summary>
    /// The GUI's English texts.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// These are public constants, so their values are copied into the assemblies that use
        /// them, and those assemblies must be rebuilt after a change.
        /// </summary>
        public const string Actions = "Actions";
        /// <summary>
        /// The leading space lets it follow a column title directly, so Name plus Asc gives "Name
        /// (Asc)".
        /// </summary>
        public const string Asc = " (Asc)";
        public const string Associated = "Associated";
        /// <summary>
        /// AutoManualA's text switches to auto mode and AutoManualM's to manual mode.
        /// </summary>
        public const string AutoManualA = "Set Auto Mode";
        public const string AutoManualM = "Set Manual Mode";
        public const string AutoMode = "Auto mode";
        public const string Connect = "Connect";
        public const string Connecting = "Connecting";
        public const string Connectivity = "Connectivity";
        public const string Desc = " (Desc)";
        public const string Disconnected = "Disconnected";
        public const string EmptyPassword = "The key is empty.";
        public const string Home = "Home";
        public const string HotSpotAP = "Hotspot";
        public const string LoadingData = "Loading data...";
        public const string LockedAP = "Locked";
        public const string ManualMode = "Manual mode";
        public const string Name = "Name";
        public const string NoSpots = "No spots";
        public const string OpenAP = "Open";
        public const string Options = "Options";
        public const string Quality = "Quality";
        public const string RefreshList = "Refresh list";
        public const string RemovePref = "Remove from My Approved";
        public const string Settings = "Settings";
        /// <summary>
        /// Same text as Associated, but a separate constant, so changing one leaves the other as it
        /// is.
        /// </summary>
        public const string SpotAssociated = "Associated";
        public const string Spots = "Spots";
        public const string Status = "Status";
        public const string TelteRexSrvNotFound = "The TelteRex service was not found.";
        public const string TryingToConnect = "Trying to connect";
        public const string TurnOffWifi = "Turn Wi-Fi off";
        public const string TurnOnWifi = "Turn Wi-Fi on";
        /// <summary>
        /// Unlike TurnOnWifi, this is a question put to the user rather than an action label.
        /// </summary>
        public const string TurnWiFiOn = "Wi-Fi is off. Turn Wi-Fi on?";
        public const string TurningWiFiOn = "Turning Wi-Fi on...";
        public const string UnlockedAP = "Unlocked";
        public const string VerifiedAP = "Verified";
        public const string Verifying = "Verifying";
        public const string WiFiIsOff = "Wi-Fi is off";
    }
}

namespace Comm
{
    /// <summary>
    /// The adapter's state as the rest of the client reads it.
    /// </summary>
    public class WiFiListner
    {
        public static bool WiFiOn
        {
            get { return WiFiImpl.Power; }
        }

        /// <summary>
        /// Associated to an access point.
        /// </summary>
        public static bool Connected
        {
            get { return WiFiImpl.GetAssociatedMacAddr() != null; }
        }
    }
}

using Prot;

namespace FenneTia
{
    /// <summary>
    /// Server session states, roughly in the order a client advances through them.
    /// </summary>
    public enum ESrvrStatus : byte 
    {
        /// <summary>
        /// Need for profiles from server
        /// </summary>
        LOAD_PROFILES, 
        /// <summary>
        /// wifiuser_id is zero or was marked as INVALID
        /// </summary>
        CLIENT_REG, 
        /// <summary>
        /// wifiuser_id is not zero, but not yet confirmed by connect
        /// </summary>
        LOGIN_REQ, 
        /// <summary>
        /// server returned WifiUser_Id. tested internet.
        /// </summary>
        CONNECT_REQ, 
        /// <summary>
        /// Session stablished by periodic Updates
        /// </summary>
        CONNECTED, 
        /// <summary>
        /// Verifying update message
        /// </summary>
        CONNECT_UPDATE
    }
}

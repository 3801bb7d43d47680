/*
 * Integer message codes in two ranges, one starting at 10001 and one at 10200.
 */
namespace FenneTia
{
    public enum EServiceMessages : int 
    {
        TELTEREX_SERVICE_UP_MSG = 10001,

        /// <summary>
        /// Members with no value count up from the one before, so HWND_MSG is 10002 and
        /// SCAN_UPDATED_MSG is 10010.
        /// </summary>
        TELTEREX_SERVICE_HWND_MSG,
        TELTEREX_SERVICE_TERMINATED_MSG,
        TELTEREX_SERVICE_SEEK_DONE_MSG,
        TELTEREX_SERVICE_CACHE_UPDATE_MSG,
        TELTEREX_SERVICE_WIFI_OFF_MSG,
        TELTEREX_SERVICE_WIFI_ON_MSG,
        TELTEREX_SERVICE_WIFI_DISCONNECT_MSG,
        TELTEREX_SERVICE_WIFI_CONNECT_MSG,
        TELTEREX_SERVICE_SCAN_UPDATED_MSG,

        /// <summary>
        /// The explicit values leave gaps: VERIFYING_AP_MSG is 10018, DEBUG_LOG_MSG 10021 and
        /// VERSION_UPDATE 10022.
        /// </summary>
        TELTEREX_SERVICE_AUTO_CONNECT_FAILED_MSG = 10013,
        TELTEREX_SERVICE_TRYING_TO_CONNECT_MSG = 10015,
        TELTEREX_SERVICE_WIFI_ASSOCIATE_MSG = 10017,
        TELTEREX_SERVICE_VERIFYING_AP_MSG,
        TELTEREX_SERVICE_MAN_CONNECT_FAILED_MSG = 10020,
        TELTEREX_SERVICE_DEBUG_LOG_MSG,
        TELTEREX_SERVICE_VERSION_UPDATE,

        TELTEREX_SERVICE_CLIENT_REG_RES_MSG = 10200,
        TELTEREX_SERVICE_LOGIN_RES_MSG,
        TELTEREX_SERVICE_TOPLOGY_RES_MSG
    }
}

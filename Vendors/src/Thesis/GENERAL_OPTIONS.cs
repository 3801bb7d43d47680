namespace Thesis
{
    /// <summary>
    /// The user's general options, in the order of Consts.Reg.GeneralOptions and of each vendor's
    /// GeneralOptionDefVals and GeneralOptionVisibility.
    /// </summary>
    public enum GENERAL_OPTIONS
    {
        PLAY_SOUNDS = 0,
        B_CPACCEPT_TERMS_CONNECT,
        B_CPACCEPT_TERMS_STAY_CONNECTED,
        B_CPCREDENTIALS_CONNECT,
        B_CPCREDENTIALS_STAY_CONNECTED,
        NONPUBLIC_BSSID_CONNECT,
        ALWAYS_VERIFY_INTERNET
    }
}

namespace SolleRio
{
    /// <summary>
    /// Handlers that TelteRexFormLogic runs on the form's thread.
    /// </summary>
    public delegate void NullParameterInvoker();
    public delegate void StringParameterInvoker(string _Str);
}

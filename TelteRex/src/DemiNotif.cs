namespace TelteRex
{
    using Util;

    /// <summary>
    /// The GUI's log events: the GUI has no clients to tell of a new debug line.
    /// </summary>
    internal class DemiNotif : ILogEvents
    {
        public void DebugLogAdded(LogType _LogType)
        {
        }
    }
}

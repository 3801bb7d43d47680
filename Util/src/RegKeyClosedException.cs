using System;

namespace Util
{
    /// <summary>
    /// This class is to be used only by code handlilng the registry(ies) accessing interface.
    /// Handles to registry hives must be closed 
    /// </summary>
    public class RegKeyClosedException : Exception
    {
        /// <summary>
        /// No message or inner exception; the type alone identifies the failure.
        /// </summary>
        public RegKeyClosedException()
        {
        }
    }
}

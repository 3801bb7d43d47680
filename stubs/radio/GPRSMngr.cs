// Stands in for the phone's cellular data connection manager (Comm.GPRSMngr), compiled into
// telterexlib.dll. The stand-in phone has no cellular data connection, so there is none to close.
using Util;

namespace Comm
{
	public class GPRSMngr
	{
		public static void DisconnectGPRS()
		{
			Log.EngineLog("GPRS: no cellular data connection to close");
		}
	}
}

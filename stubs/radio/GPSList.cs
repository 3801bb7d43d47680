// Stands in for the phone's GPS receiver (Comm.GPSList), compiled into telterexlib.dll. The stand-in
// phone has no receiver: StartGPS says so, and GetGPSData (stubs/win) never has a fix.
namespace Comm
{
	public class GPSList
	{
		public static bool StartGPS()
		{
			return false;
		}

		public static void StopGPS()
		{
		}
	}
}

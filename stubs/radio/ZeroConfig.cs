// Stands in for Windows Mobile's Wireless Zero Config (Comm.ZeroConfig), compiled into
// telterexlib.dll: clearing the preferred list of the radio stand-in (WiFiImpl.cs).
namespace Comm
{
	public class ZeroConfig
	{
		public static void ClearPrefList(string _AdapterName)
		{
			WiFiImpl.ClearPreferred();
		}
	}
}

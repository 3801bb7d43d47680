using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Util
{
	/// <summary>
	/// Device identity, asked of the system.
	/// </summary>
	public class PlatformDetector
	{
		private const uint SPI_GETPLATFORMTYPE = 257;
		private const uint SPI_GETOEMINFO = 258;
		private const uint SPI_GETPLATFORMMANUFACTURER = 262;

		[DllImport("coredll.dll", CharSet = CharSet.Unicode)]
		private static extern bool SystemParametersInfo(uint uiAction, uint uiParam, StringBuilder pvParam, uint fWinIni);

		private static string GetSystemString(uint _Action)
		{
			StringBuilder sb = new StringBuilder(128);
			// uiParam is the buffer size in bytes: 128 Unicode characters take 2 bytes each, 256
			// in all. On failure the empty string makes IsPocketPC and IsSmartphone false.
			if (!SystemParametersInfo(_Action, (uint)sb.Capacity * 2, sb, 0))
				return string.Empty;
			return sb.ToString();
		}

		public static string GetPlatformType()
		{
			return GetSystemString(SPI_GETPLATFORMTYPE);
		}

		public static string GetOEMInfo()
		{
			return GetSystemString(SPI_GETOEMINFO);
		}

		public static string GetManufacturer()
		{
			return GetSystemString(SPI_GETPLATFORMMANUFACTURER);
		}

		/// <summary>
		/// The model is the OEM information string.
		/// </summary>
		public static string GetDeviceModel()
		{
			return GetOEMInfo();
		}

		public static bool IsPocketPC()
		{
			// An exact, case-sensitive match of the reported type.
			return GetPlatformType() == "PocketPC";
		}

		public static bool IsSmartphone()
		{
			return GetPlatformType() == "SmartPhone";
		}
	}
}

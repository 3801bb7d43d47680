// Stands in for Microsoft.WindowsMobile.Status.SystemState of Windows Mobile (the phone's state),
// with the one member the code reads: PhoneOperatorName, answered from the environment variable
// DEVICE_OPERATOR (default "TestNet"; set it empty for a phone with no operator).
using System;

namespace Microsoft.WindowsMobile.Status
{
	public class SystemState
	{
		public static string PhoneOperatorName
		{
			get { return Environment.GetEnvironmentVariable("DEVICE_OPERATOR") ?? "TestNet"; }
		}
	}
}

namespace SolveTo
{
	/// <summary>
	/// The network type of an AP.
	/// </summary>
	public class CT_NetworkType
	{
		/// <summary>
		/// Values used for the network type byte.
		/// </summary>
		public static readonly byte INFRASTRUCTURE = 0;
		public static readonly byte ADHOC = 1;
		/// <summary>
		/// Wire size in bytes.
		/// </summary>
		public static readonly int SIZE = 1;

		private byte value;

		public CT_NetworkType()
		{
		}

		public CT_NetworkType(byte val)
		{
			value = val;
		}
	}
}

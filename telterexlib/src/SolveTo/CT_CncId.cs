namespace SolveTo
{
	/// <summary> Connection id
	/// </summary>
	public class CT_CncId
	{
		/// <summary>
		/// Blank ids hold 0.
		/// </summary>
		private int value;

		public int Value
		{
			get
			{
				return value;
			}

			set
			{
				this.value = value;
			}
		}

		/// <summary>
		/// Byte size when encoded, matching one 32-bit int.
		/// </summary>
		public static readonly int SIZE = 4;

		/// <summary> Default constructor creates blank Connection id
		/// </summary>
		public CT_CncId()
		{
		}

		/// <summary> Construct with existing value
		/// </summary>
		public CT_CncId(int cncId)
		{
			value = cncId;
		}
	}
}

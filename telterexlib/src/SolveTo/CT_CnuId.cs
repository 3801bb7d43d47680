namespace SolveTo
{
	public class CT_CnuId
	{
		public static readonly int SIZE = 4;
		
		private int value;

		/// <summary>
		/// Accepts any int unchecked, negatives included.
		/// </summary>
		public int Value { get { return value; } set { this.value = value; } }

		/// <summary>
		/// Leaves the wrapped integer at zero, its default.
		/// </summary>
		public CT_CnuId()
		{
		}

		public CT_CnuId( int value )
		{
			this.value = value;
		}
	}
}

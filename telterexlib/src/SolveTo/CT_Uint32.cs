/*
 * Holds one signed int, read and written through Value; defaults to zero.
 */
namespace SolveTo
{
	public class CT_Uint32
	{
		private int value;
		public int Value
		{
			get { return value; }
			set { this.value = value; }
		}

		public CT_Uint32 ()
		{
		}

		public CT_Uint32 (int val)
		{
			value = val;
		}
	}
}

namespace SolveTo
{
	/// <summary>
	/// A double value.
	/// </summary>
	public class CT_Double
	{
		/// <summary>
		/// The value stays private with no getter; it is 0 after the default constructor.
		/// </summary>
		private double value;

		public CT_Double()
		{
		}

		public CT_Double(double val)
		{
			this.value = val;
		}
	}
}

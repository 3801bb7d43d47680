using Prot.Enums;

namespace CommEngine
{
	/// <summary>
	/// Base class to all requests headers.
	/// </summary>
	public abstract class CCMP_IE_Req
	{

		/// <summary>
		/// prepare the ie request.
		/// </summary>
		public abstract void PrepareIE();
	}
}

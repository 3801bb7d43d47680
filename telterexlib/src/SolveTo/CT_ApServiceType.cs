/*
 * Wraps one byte of AP service type and reads it back as EServiceType.
 */
using Prot.Enums;

namespace SolveTo
{
	/// <summary>
	/// The service type of an AP.
	/// </summary>
    public class CT_ApServiceType
    {
	    public static readonly int SIZE = 1;

	    private byte value;

		public byte Value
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
		/// Read-only view; the enum can be changed only through Value.
		/// </summary>
		public EServiceType ServiceType
		{
			get
			{
				return (EServiceType)value;
			}
		}
    }
}

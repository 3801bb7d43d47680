namespace telterex.cl
{
using SolveTo;

	/// <summary>
	/// Shares its name with services.Service, but carries Header instead of ServiceHeader.
	/// </summary>
	public interface Service
	{
		Header Header { get; set; }
	}
}

/*
 * Byte-sized activity modes; NEVER_ACTIVATED is zero, the default value.
 */
namespace FenneTia
{
	public enum EActiveMode : byte
	{
		NEVER_ACTIVATED,
		NON_ACTIVE,
		SUSPEND,
		REGULAR,
	}
}

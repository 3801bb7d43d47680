/*
 * Connection list kinds; Last follows Connect and Locked with value 2.
 */
namespace FenneTia
{
	public enum EConnListTypes
	{
		Connect,
		Locked,
		Last
	}}

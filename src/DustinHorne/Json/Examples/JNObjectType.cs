/*
 * Tags an example object as the base class (0) or the subclass (1).
 */
namespace DustinHorne.Json.Examples
{
	public enum JNObjectType
	{
		BaseClass = 0,
		SubClass = 1,
	}
}

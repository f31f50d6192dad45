/*
 * Sets what serialization does on a self-referencing loop: raise an error, skip it or serialize
 * it.
 */
namespace Newtonsoft.Json
{
	public enum ReferenceLoopHandling
	{
		Error = 0,
		Ignore = 1,
		Serialize = 2,
	}
}

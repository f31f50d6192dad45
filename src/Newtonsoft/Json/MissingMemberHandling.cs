/*
 * Sets whether unknown JSON members are skipped or raise an error during deserialization.
 */
namespace Newtonsoft.Json
{
	public enum MissingMemberHandling
	{
		Ignore = 0,
		Error = 1,
	}
}

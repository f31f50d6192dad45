/*
 * Sets whether null values are included or ignored during serialization and deserialization.
 */
namespace Newtonsoft.Json
{
	public enum NullValueHandling
	{
		Include = 0,
		Ignore = 1,
	}
}

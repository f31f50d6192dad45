/*
 * Chooses whether Json.NET may call a non-public default constructor.
 */
namespace Newtonsoft.Json
{
	public enum ConstructorHandling
	{
		Default = 0,
		AllowNonPublicDefaultConstructor = 1,
	}
}

/*
 * Property presence rules: Default is optional, AllowNull must be present but may be null, and
 * Always must be present and not null.
 */
namespace Newtonsoft.Json
{
	public enum Required
	{
		Default = 0,
		AllowNull = 1,
		Always = 2,
	}
}

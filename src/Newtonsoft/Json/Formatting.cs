/*
 * Json.NET output layout, either compact (None) or Indented.
 */
namespace Newtonsoft.Json
{
	public enum Formatting
	{
		None = 0,
		Indented = 1,
	}
}

/*
 * States a Json.NET writer reports, from Start and Property through to Closed or Error.
 */
namespace Newtonsoft.Json
{
	public enum WriteState
	{
		Error = 0,
		Closed = 1,
		Object = 2,
		Array = 3,
		Constructor = 4,
		Property = 5,
		Start = 6,
	}
}

/*
 * Token kinds a Json.NET reader reports, from None through start and end markers to values,
 * comments, dates and raw bytes.
 */
namespace Newtonsoft.Json
{
	public enum JsonToken
	{
		None = 0,
		StartObject = 1,
		StartArray = 2,
		StartConstructor = 3,
		PropertyName = 4,
		Comment = 5,
		Raw = 6,
		Integer = 7,
		Float = 8,
		String = 9,
		Boolean = 10,
		Null = 11,
		Undefined = 12,
		EndObject = 13,
		EndArray = 14,
		EndConstructor = 15,
		Date = 16,
		Bytes = 17,
	}
}

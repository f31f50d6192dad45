/*
 * Reports the line and position in the JSON text when HasLineInfo returns true.
 */
namespace Newtonsoft.Json
{
	public interface IJsonLineInfo
	{
		bool HasLineInfo();
		int LineNumber { get; }
		int LinePosition { get; }
	}
}

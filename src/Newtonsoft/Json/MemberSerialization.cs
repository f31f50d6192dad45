/*
 * OptOut serializes members unless they are excluded; OptIn serializes only members marked for it.
 */
namespace Newtonsoft.Json
{
	public enum MemberSerialization
	{
		OptOut = 0,
		OptIn = 1,
	}
}

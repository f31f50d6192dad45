/*
 * Flags where All, 3, is Objects plus Arrays, while Auto, 4, is a separate bit outside All.
 */
using System;

namespace Newtonsoft.Json
{
	[Flags]
	public enum TypeNameHandling
	{
		None = 0,
		Objects = 1,
		Arrays = 2,
		Auto = 4,
		All = 3,
	}
}

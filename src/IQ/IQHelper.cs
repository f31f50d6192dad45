/*
 * Yields a string in consecutive pieces of length characters, the last possibly shorter; "abcde"
 * by 2 gives "ab", "cd", "e".
 */
using System.Collections.Generic;

namespace IQ {
	public static class IQHelper {
		public static IEnumerable<string> SplitByLength(this string s, int length) {
			for (var i = 0; i < s.Length; i += length) {
				if (i + length <= s.Length) {
					yield return s.Substring(i, length);
				} else {
					yield return s.Substring(i);
				}
			}
		}
	} 
}

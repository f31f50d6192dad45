/*
 * A reversible per-character shift cipher. encrypt numbers each message from a running counter and
 * writes that id as "id," before the text, and decrypt reads the id back. The shift for each
 * character therefore depends only on the static key, the message id and the character's position.
 * Characters below 32 pass through unchanged, printable ASCII wraps within 32..126, and the rest
 * wraps within 127..65535.
 */
using System;

namespace IQ {
	public class Crypt
	{
		int statickey;
		int nextsendid;
		
		public Crypt(int statickey) {
			this.statickey = statickey;
			nextsendid = 1;
		}

		public string encrypt(string strtosend) {

			int messageid = nextsendid++;
			System.Text.StringBuilder result = new System.Text.StringBuilder();
			int len = strtosend.Length;
			for (int i = 0; i < len; i++) {
				result.Append(cryptSingleChar(strtosend.ToCharArray()[i], messageid, i, 1));
			}
			string stringtosend = messageid.ToString();
			stringtosend += ',';
			stringtosend += result.ToString();
			return stringtosend.ToString();
		}

		public string decrypt(string strreceived) {
			
			int commaindex = strreceived.IndexOf(',');
			// Text without a comma makes Substring throw here.
			int messageid = System.Convert.ToInt32(strreceived.Substring(0, commaindex));
			System.Text.StringBuilder result = new System.Text.StringBuilder();           
			string toRead = strreceived.Substring(commaindex + 1);
			char[] readchars = toRead.ToCharArray();
			int numchars = toRead.Length;
			for (int pos = 0; pos < numchars; pos++) {
				result.Append(cryptSingleChar(readchars[pos], messageid, pos, -1));
			}
			return result.ToString();
		}

		private string cryptSingleChar(int oldchar, int messageid, int charindex, int dir) {
			int positiveshift = getPositiveShift(messageid, charindex);
			int newchar;
			if (oldchar < 32) {
				newchar = oldchar;
			} else {
				if (oldchar < 127) {
					// The shift is reduced modulo 252 and offset by 125. A dir of -1 applies the
					// opposite shift when decrypting.
					positiveshift = ((positiveshift % 252) - 125) * dir;
					newchar = shiftChar(oldchar, positiveshift, 32, 127);
				} else {
					positiveshift = ((positiveshift % 1124) - 500) * dir;
					newchar = shiftChar(oldchar, positiveshift, 127, 65536);
				}
			}
			return System.Convert.ToString(System.Convert.ToChar(newchar));
		}

		/// <summary>
		/// Example with key 1234, message 1 and index 0: the key terms give 314+1+702-28 = 989, the
		/// message terms raise it to 1260, and the index terms to 1277. For a printable character
		/// the shift is 1277%252-125 = -108.
		/// </summary>
		public int getPositiveShift(int messageid, int charindex) {
			int positiveshift = 314;
			positiveshift += statickey / 1000;
			positiveshift += (statickey % 1000) * 3;
			positiveshift -= (statickey % 10) * 7;
			messageid %= 1000000;
			positiveshift += messageid / 100;
			positiveshift -= (messageid % 100) * 5;
			positiveshift += (messageid % 10) * 11;
			positiveshift += (messageid % 5 == 0) ? -159 : 265;
			charindex %= 1000;
			positiveshift += (charindex / 10) * 13;
			positiveshift -= (charindex % 10);
			positiveshift += ((charindex % 3 == 0) ? 17 : ((charindex % 2 == 0) ? -19 : 23));
			return positiveshift;
		}

		/// <summary>
		/// Wraps within [start, end). For example, 'A' (65) shifted by -108 in 32..127 gives 33-108
		/// = -75, which folds to 95-75 = 20, so the result is 52 ('4'). Shifting 52 by +108 gives
		/// 128%95 = 33, back to 65.
		/// </summary>
		private static int shiftChar(int oldchar, int shift, int start, int end) {
			int newchar = oldchar - start;
			end -= start;
			newchar += shift;
			if (newchar < 0) {
				newchar = -newchar;
				newchar %= end;
				newchar = end - newchar;
			}
			newchar %= end;
			return start + newchar;
		}
	}
}

/*
 * Filters log messages by an on/off switch, a verbosity level and a per-category bit mask, then
 * formats each one with an optional timestamp, a padded category tag and a color picked by
 * category. On WebGL the line goes to the browser console through Application.ExternalEval as a
 * console.log, warn or error call styled with %c. On other platforms it goes to
 * UnityEngine.Debug.Log, LogWarning or LogError, with rich-text color tags. Every overload ends in
 * the five-argument log taking a LogLevel, and all settings are public static fields shared by
 * every caller.
 */
using UnityEngine;
using System;
using System.Text;
using SELRANEX;

namespace QUAVIRA
{
 	public static class debug
	{
		public static bool debuggerActive = true;
		public static bool enableTimestamps = true;

		/// <summary>
		/// Messages whose lvl is above this are dropped, so 9 lets levels 0 to 9 through and 0
		/// would pass only level 0.
		/// </summary>
		public static int debugLevel = 9;
		/// <summary>
		/// A context whose own name or root object name equals this is drawn in colors[0] instead
		/// of its category color.
		/// </summary>
		public static string importantGO = "";
		/// <summary>
		/// Bit n enables category n; int.MaxValue sets bits 0 to 30, so every category passes.
		/// </summary>
		public static int debugFlags = int.MaxValue;

		public enum LogLevel {
			Info,
			Warning,
			Error
		};

		// enums below of the same value as defined in debug.cs
		public enum cat {
			LOG			= 0,
			GUI			= 1,	// The UI should take 1 so that UI errors never deactivate normal unity errors
			SAVEDATA	= 4,	// PS4 likes it when 4 is used as bit for debug[error, warning, message]
			NETWORK		= 5,
			ANALYTICS	= 6,
			GAME		= 7,
			EDITOR		= 9,
			STATE		= 10,
		}

		/// <summary>
		/// Indexed directly by the category number, so type must stay between 0 and 13.
		/// </summary>
		public static string[] colors = new string[]
		{
			"FF0000",
			"FF9933",
			"669999",
			"52CC29",
			"99CCFF",
			"FFFF00",
			"CC6699",
			"D96EBF",
			"66FFCC",
			"FFFFFF",
			"666699",
			"AC5930",
			"BAC74A",
			"E38B81"
		};

		/// <summary>
		/// Overloads without a level pass 0, which passes any debugLevel of 0 or more.
		/// </summary>
		public static void log(object str)															{ log(0, str, 0, null); }
		public static void log(object str, GameObject context)										{ log(0, str, 0, context); }
		public static void log(int type, object str)												{ log(type, str, 0, null); }
		public static void log(int type, object str, int lvl)										{ log(type, str, lvl, null); }
		public static void logInfo(int type, object str, int lvl, GameObject context)				{ log(LogLevel.Info, type, str, lvl, context); }
		public static void logWarning(int type, object str, int lvl, GameObject context)			{ log(LogLevel.Warning, type, str, lvl, context); }
		public static void logError(int type, object str, int lvl, GameObject context)				{ log(LogLevel.Error, type, str, lvl, context); }
		public static void log(int type, object str, int lvl, GameObject context)					{ log(LogLevel.Info, type, str, lvl, context); }

		static void LogJS(string message) { Application.ExternalEval(message); }
		static string EncodeJsString(string s)
		{
			var sb = new StringBuilder();

			sb.Append("\"");
			foreach(char c in s) {
				switch(c) {
				case '\"':
					sb.Append("\\\"");
					break;
				case '\\':
					sb.Append("\\\\");
					break;
				case '\b':
					sb.Append("\\b");
					break;
				case '\f':
					sb.Append("\\f");
					break;
				case '\n':
					sb.Append("\\n");
					break;
				case '\r':
					sb.Append("\\r");
					break;
				case '\t':
					sb.Append("\\t");
					break;
				default:
					int i = (int)c;
					if (i < 32 || i > 127) {
						sb.AppendFormat("\\u{0:X04}", i);
					} else {
						sb.Append(c);
					}
					break;
				}
			}
			sb.Append("\"");

			return sb.ToString();
		}

		public static void log(LogLevel logLevel, int type, object str, int lvl, GameObject context)
		{
			if( !debuggerActive ) {
				return;
			}

			if( lvl > debugLevel ){
				return;
			}

			// For example, type 5 gives mask 32, so bit 5 of debugFlags must be set.
			int categoryMask = 1 << type;
			if((debugFlags & categoryMask) == 0){
				return;
			}

			// convert string to string just in case, wasteful? Alternatives?
			str = (str ?? "Null").ToString();

			string prefix = " ";
			if(context) {
				string rootName = context.transform.root.gameObject.name;
				prefix += rootName;
			}

			string col = colors[type];

			if(context != null) {
				if(context.name == importantGO || context.transform.root.gameObject.name == importantGO) {
					col = colors[0];
				}
			}

			string tab = "\t";

			// A type with no enum name prints as its number.
			debug.cat category = (debug.cat)type;
			string strCat = category.ToString();

			// Text before the first newline is split off into addCol and put back after the tag,
			// so the newline is dropped: "a\nb" gives addCol "a" and str "b". With no newline,
			// colPos is -1 and Substring(0) keeps the whole string.
			int colPos = str.ToString().IndexOf("\n");
			string addCol = "";
			if(colPos != -1) {
				addCol = str.ToString().Substring(0, colPos);		// address for the kongregate console
			}

			str = str.ToString().Substring(colPos+1);				// the actual debug string

			if(Application.platform == RuntimePlatform.WebGLPlayer)
			{
				// The two %c markers mark where the browser applies the two CSS arguments of the
				// console call; {0,9} right-aligns the category name in 9 characters.
				str = String.Format("{0}", enableTimestamps ? String.Format("{0:000.000} ",Time.realtimeSinceStartup) : "" ) + "%c[" + String.Format("{0,9}",strCat) + tab + "]%c " + addCol + str;

				switch (logLevel) {
				case LogLevel.Warning:
					LogJS(String.Format("console.warn({0}, 'background: #333; font-size: 8px; font-weight: bold; padding: 3px; margin: 0; color: #{1}', 'background - color: #fff;');", EncodeJsString(str.ToString()), col));
					break;
				case LogLevel.Error:
					LogJS(String.Format("console.error({0}, 'background: #333; font-size: 8px; font-weight: bold; padding: 3px; margin: 0; color: #{1}', 'background - color: #fff;');", EncodeJsString(str.ToString()), col));
					break;
				default:
					LogJS(String.Format("console.log({0}, 'background: #333; font-size: 8px; font-weight: bold; padding: 3px; margin: 0; color: #{1}', 'background - color: #fff;');", EncodeJsString(str.ToString()), col));
					break;
				}
			}
			else
			{
				// Only the bracketed tag is colored; context is passed on so Unity can link the
				// entry to that object.
				str = String.Format("{0}", enableTimestamps ? String.Format("{0:000.000} ",Time.realtimeSinceStartup) : "" ) + "<color=#" + col + ">[" + String.Format("{0,9}",strCat) + tab + "] </color>" + addCol + str + "\n";

				switch (logLevel) {
				case LogLevel.Warning:
					UnityEngine.Debug.LogWarning(str, context);
					break;
				case LogLevel.Error:
					UnityEngine.Debug.LogError(str, context);
					break;
				default:
					UnityEngine.Debug.Log(str, context);
					break;
				}
			}
		}
	}
}

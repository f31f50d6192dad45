using System;
using System.Diagnostics;
using System.Security.Permissions;
using UnityEngine;

namespace SELRANEX
{
	// Wrapper and compatibility class so that we can migrate to SELRANEX later without having to rewrite all the source
	public abstract class Debug
	{
		// enums below are the same as in debug.cs
		public enum cat {
			/// <summary>
			/// Values are cast to int and used both as a bit position in debugFlags and as an index
			/// into debug.colors, so they must stay below 14 and match QUAVIRA.debug.cat, whose
			/// names are printed as the tag.
			/// </summary>
			LOG			= 0,
			GUI			= 1,	// The UI should take 1 so that UI errors never deactivate normal unity errors
			SAVEDATA	= 4,	// PS4 likes it when 4 is used as bit for debug[error, warning, message]
			NETWORK		= 5,
			ANALYTICS	= 6,
			GAME		= 7,
			EDITOR		= 9,
			STATE		= 10,

			// Names the game files use, each an alias of the value nearest in meaning
			General = LOG, Default = LOG, Normal = LOG, Debug = LOG, Trace = LOG, None = LOG, system = LOG,
			UI = GUI, ui = GUI, uiParsing = GUI,
			Network = NETWORK, Server = NETWORK, websocket = NETWORK, IQ = NETWORK, API = NETWORK, Assets = NETWORK,
			Facebook = NETWORK, FB = NETWORK, Social = NETWORK,
			TRACKING = ANALYTICS,
			Game = GAME, Pokerlogic = GAME, Model = GAME, Lobby = GAME, Fortunes = GAME, POKERFORTUNES = GAME,
			Personal = GAME, reward = GAME, Quest = GAME, Daily = GAME,
			INIT = STATE, Boot = STATE, Launch = STATE, LOADING = STATE, GAMESTATES = STATE,
		}

		public static bool Active
		{
			// Both properties forward to shared static fields, so setting them here also changes
			// QUAVIRA.debug directly.
			get { return QUAVIRA.debug.debuggerActive; }
			set { QUAVIRA.debug.debuggerActive = value; }
		}
		public static bool EnableTimestamps
		{
			get { return QUAVIRA.debug.enableTimestamps; }
			set { QUAVIRA.debug.enableTimestamps = value; }
		}

		//---------------------------------------------//

		static public void Log(QUAVIRA.debug.cat type, object message, int lvl, GameObject context)
		{
			QUAVIRA.debug.log((int)type,message,lvl,context);
		}

		/// <summary>
		/// Plain Log is logged at Info level 5, not level 0 like the QUAVIRA.debug.log overloads
		/// without a level.
		/// </summary>
		static public void Log(object message, Debug.cat category = Debug.cat.LOG)  { LogInfo(message, category); }
		/// <summary>
		/// Levels: Fatal 0, Error 1, Warning 2, Info 5, Debug 8, Trace 9. A message is dropped when
		/// its level is above debugLevel, and the default of 9 lets all of them through.
		/// </summary>
		static public void LogFatal(object message, Debug.cat category = Debug.cat.LOG, GameObject context = null)		{ QUAVIRA.debug.logError((int)category, message, 0, context); }
		static public void LogError(object message, Debug.cat category = Debug.cat.LOG, GameObject context=null)		{ QUAVIRA.debug.logError((int)category, message, 1, context); }
		static public void LogWarning(object message, Debug.cat category = Debug.cat.LOG, GameObject context=null)		{ QUAVIRA.debug.logWarning((int)category, message, 2, context); }
		static public void LogInfo(object message, Debug.cat category = Debug.cat.LOG, GameObject context = null)		{ QUAVIRA.debug.log((int)category, message, 5, context); }
		static public void LogDebug(object message, Debug.cat category = Debug.cat.LOG, GameObject context=null)		{ QUAVIRA.debug.log((int)category, message, 8, context); }
		static public void LogTrace(object message, Debug.cat category = Debug.cat.LOG, GameObject context=null)		{ QUAVIRA.debug.log((int)category, message, 9, context); }
		/// <summary>
		/// message.ToString() is the format string, so a null message throws. The category must be
		/// given by position before the args. These variants pass no context.
		/// </summary>
		static public void LogFormat(object message, Debug.cat category = Debug.cat.LOG, params object[] args) { Log(String.Format(message.ToString(), args), category); }
		static public void LogFatalFormat(object message, Debug.cat category = Debug.cat.LOG, params object[] args) { LogFatal(String.Format(message.ToString(), args), category); }
		static public void LogErrorFormat(object message, Debug.cat category = Debug.cat.LOG, params object[] args) { LogError(String.Format(message.ToString(), args), category); }
		static public void LogWarningFormat(object message, Debug.cat category = Debug.cat.LOG, params object[] args) { LogWarning(String.Format(message.ToString(), args), category); }
		static public void LogInfoFormat(object message, Debug.cat category = Debug.cat.LOG, params object[] args) { LogInfo(String.Format(message.ToString(), args), category); }
		static public void LogDebugFormat(object message, Debug.cat category = Debug.cat.LOG, params object[] args) { LogDebug(String.Format(message.ToString(), args), category); }
		static public void LogTraceFormat(object message, Debug.cat category = Debug.cat.LOG, params object[] args) { LogTrace(String.Format(message.ToString(), args), category); }
		/// <summary>
		/// The forms without a category log under LOG; the category may also come first.
		/// </summary>
		static public void LogFormat(object message, params object[] args) { LogFormat(message, Debug.cat.LOG, args); }
		static public void LogFormat(Debug.cat category, object message, params object[] args) { LogFormat(message, category, args); }
		static public void LogErrorFormat(object message, params object[] args) { LogErrorFormat(message, Debug.cat.LOG, args); }
		static public void LogWarningFormat(object message, params object[] args) { LogWarningFormat(message, Debug.cat.LOG, args); }
		static public void LogDebugFormat(object message, params object[] args) { LogDebugFormat(message, Debug.cat.LOG, args); }
	}
}

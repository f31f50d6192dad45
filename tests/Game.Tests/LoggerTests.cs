/*
 * Each test swaps Console.Out for a StringWriter and sets the shared static logging settings to
 * full output (level 9, every flag) in the constructor, which xUnit runs once per test. Dispose
 * restores the console and those settings, so one test's filter does not leak into the next.
 */
using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
	// The logging library: level and category filtering, tags, aliases and the format forms.
	public class LoggerTests : IDisposable
	{
		readonly StringWriter _out = new StringWriter();
		readonly TextWriter _console = Console.Out;

		public LoggerTests()
		{
			Console.SetOut(_out);
			QUAVIRA.debug.debugLevel = 9;
			QUAVIRA.debug.debugFlags = int.MaxValue;
			QUAVIRA.debug.debuggerActive = true;
		}

		public void Dispose()
		{
			Console.SetOut(_console);
			QUAVIRA.debug.debugLevel = 9;
			QUAVIRA.debug.debugFlags = int.MaxValue;
		}

		[Fact]
		public void MessagePassesOrIsDroppedByLevel()
		{
			QUAVIRA.debug.debugLevel = 5;
			SELRANEX.Debug.LogInfo("info passes", SELRANEX.Debug.cat.GAME);
			SELRANEX.Debug.LogDebug("debug dropped", SELRANEX.Debug.cat.GAME);
			Assert.Contains("info passes", _out.ToString());
			Assert.DoesNotContain("debug dropped", _out.ToString());
		}

		[Fact]
		public void MessageIsDroppedWhenItsCategoryFlagIsCleared()
		{
			// Clears only the bit 1 << NETWORK's value and leaves every other category on.
			QUAVIRA.debug.debugFlags = int.MaxValue & ~(1 << (int)SELRANEX.Debug.cat.NETWORK);
			SELRANEX.Debug.Log("network muted", SELRANEX.Debug.cat.NETWORK);
			SELRANEX.Debug.Log("game heard", SELRANEX.Debug.cat.GAME);
			Assert.DoesNotContain("network muted", _out.ToString());
			// Tags are right-aligned to nine characters followed by a tab: GAME gets five leading
			// spaces.
			Assert.Contains("[     GAME\t] </color>game heard", _out.ToString());
		}

		[Fact]
		public void AliasedCategoryLogsUnderItsValuesFlagAndTag()
		{
			SELRANEX.Debug.LogWarning("socket closed", SELRANEX.Debug.cat.Network);
			// The Network alias prints NETWORK's tag; below, Facebook is muted by clearing
			// NETWORK's bit, so it shares that flag too.
			Assert.Contains("[  NETWORK\t] </color>socket closed", _out.ToString());

			QUAVIRA.debug.debugFlags = int.MaxValue & ~(1 << (int)SELRANEX.Debug.cat.NETWORK);
			SELRANEX.Debug.Log("facebook muted", SELRANEX.Debug.cat.Facebook);
			Assert.DoesNotContain("facebook muted", _out.ToString());
		}

		[Fact]
		public void FormatWithoutCategoryFormatsUnderLog()
		{
			SELRANEX.Debug.LogFormat("chips {0} of {1}", 5, "user");
			SELRANEX.Debug.LogFormat(SELRANEX.Debug.cat.GAME, "seat {0}", 3);
			// Without a category the LOG tag is used: three letters after six spaces.
			Assert.Contains("[      LOG\t] </color>chips 5 of user", _out.ToString());
			Assert.Contains("[     GAME\t] </color>seat 3", _out.ToString());
		}
	}
}

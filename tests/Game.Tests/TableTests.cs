using System;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	[Collection("Program")]
	public class TableTests
	{
		readonly ProgramFixture _program;
		readonly ITestOutputHelper _out;

		public TableTests(ProgramFixture aProgram, ITestOutputHelper aOut)
		{
			_program = aProgram;
			_out = aOut;
		}

		[Fact]
		public void Probe()
		{
			foreach (string name in new[] { "LobbyLocation", "GameUIController", "GameNavigationDrawer", "PokerDebugCommandsController", "OwnPlayerButtonsView", "ControlButtonsView", "LoadingUIController", "DialogUIControllerActual" })
			{
				Type type = typeof(PokerIQLogic).Assembly.GetType(name);
				_out.WriteLine(name + ": " + UnityEngine.Object.FindObjectsOfType(type).Length);
			}
			_out.WriteLine("dialog " + DialogManager.CurrentDialogType + " state " + StateEngine.CurrentState);
		}
	}
}

using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

// The engine stand-in and the game keep static state (PokerIQLogic.Instance): tests run one at a
// time, and the program's own start comes first, while that state is still as a fresh start has it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("Game.Tests.ProgramFirstOrderer", "Game.Tests")]

namespace Game.Tests
{
	public class ProgramFirstOrderer : ITestCollectionOrderer
	{
		public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> aCollections)
		{
			return aCollections.OrderBy(c => c.DisplayName == "Program" ? 0 : 1).ThenBy(c => c.DisplayName);
		}
	}
}

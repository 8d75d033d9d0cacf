/*
 * Unit-tests GameSettings high-score ranks and the ordinal and score-row formatting directly,
 * without launching the player.
 */
using System.Threading;
using Xunit;

public class RulesTests {
	[Fact]
	public void HighScoreRankKeepsTenAndOrdersEqualScoresByTime() {
		GameSettings settings = new GameSettings();
		// Ranks are zero-based: a score of 0 gets no rank, and 1 ranks first on an empty table.
		Assert.Null(settings.GetHighScoreRank(0));
		Assert.Equal(0, settings.GetHighScoreRank(1));
		HighScore first = settings.AddHighScore("AAA", 50);
		// The 2 ms pause gives the second entry a later time, so the equal 50s stay in the order
		// they were entered.
		Thread.Sleep(2);
		HighScore second = settings.AddHighScore("BBB", 50);
		Assert.Same(first, settings.HighScores[0]);
		Assert.Same(second, settings.HighScores[1]);
		// A new 50 would rank after both existing 50s, at index 2.
		Assert.Equal(2, settings.GetHighScoreRank(50));
		Assert.Equal(0, settings.GetHighScoreRank(60));
		for (int i = 1; i <= 10; i++) settings.AddHighScore("C" + i, i * 10);
		// The table keeps only the ten best entries: 100 down to 30.
		Assert.Equal(10, settings.HighScores.Count);
		Assert.Equal(100, settings.HighScores[0].Score);
		Assert.Equal(30, settings.HighScores[9].Score);
		// A 30 ties with the last entry and so gets no rank, and a 20 is not added, yet its name
		// is kept as LastNameEntry.
		Assert.Null(settings.GetHighScoreRank(30));
		Assert.Null(settings.AddHighScore("DDD", 20));
		Assert.Equal("DDD", settings.LastNameEntry);
		// 31 beats the lowest entry, so it would take index 9.
		Assert.Equal(9, settings.GetHighScoreRank(31));
	}

	[Fact]
	public void OrdinalsAndScoreRows() {
		Assert.Equal("1st", Utils.ConvertToOrdinal(1));
		Assert.Equal("2nd", Utils.ConvertToOrdinal(2));
		Assert.Equal("3rd", Utils.ConvertToOrdinal(3));
		Assert.Equal("11th", Utils.ConvertToOrdinal(11));
		Assert.Equal("22nd", Utils.ConvertToOrdinal(22));
		Assert.Equal("112th", Utils.ConvertToOrdinal(112));
		Assert.Equal("", Utils.ConvertToOrdinal(null));
		// Names are cut to three letters, and a highlighted row is wrapped in italics with an
		// arrow.
		Assert.Equal("   1.  ABC     120  \n", Utils.CreateScoreRow("1.", "ABCDEF", "120", false));
		Assert.Equal("<i> ->2.  JO       40  \n</i>", Utils.CreateScoreRow("2.", "JO", "40", true));
	}
}

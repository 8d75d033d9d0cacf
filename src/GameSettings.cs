/*
 * Keeps player settings, counters and a top-score table. AddHighScore asks GetHighScoreRank
 * whether the score qualifies, trims a full table, then appends the new score and re-sorts, so the
 * table stays in descending score order.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameSettings {
	public bool isMusicOn = true;
	public bool isSfxOn = true;
	public int bankTotal;
	public int playCount;
	public bool isDebugEndGameOn;
    public bool isAdFreeUpgrade;
    public bool isMasterModeOn;

	public GameSettings() {
		HighScores = new List<HighScore> ();
		LastNameEntry = null;
	}

	public List<HighScore> HighScores {
		get; set;
	}

	public string LastNameEntry {
		get; set;
	}

	public HighScore AddHighScore(string name, int score)
	{
		// Recorded even when the score is too low to be stored.
		LastNameEntry = name;
		if (!GetHighScoreRank(score).HasValue) return null;

		// for safety, no more than 10 high scores should ever exist > 10. Null ranks (i.e. low scores) will never be added to the list
		if (HighScores.Count >= GameConstants.NumberOfHighScoresToStore) {
			// With a full table of N entries, RemoveRange drops index N-1 onward, leaving N-1
			// entries so the new one brings the count back to N; the loop body runs once because
			// the shrunk count ends the loop.
			int highestIndexToKeep = GameConstants.NumberOfHighScoresToStore - 1;
			for( int i = highestIndexToKeep; i < HighScores.Count; i++ ) {
				HighScores.RemoveRange (highestIndexToKeep, HighScores.Count - GameConstants.NumberOfHighScoresToStore + 1);
			}
		}
		var newHighScore = new HighScore (name, score);
		HighScores.Add (newHighScore);
		SortByScoreDescending (HighScores);
		return newHighScore;
	}

	public int? GetHighScoreRank(int newScore)
	{
		if (newScore < 1) {
			return null;
		}
		var hasReachedMax = HighScores.Count >= GameConstants.NumberOfHighScoresToStore;
		// Once the table is full, a score must beat the last entry; a tie with it is refused.
		if (hasReachedMax && newScore <= HighScores [GameConstants.NumberOfHighScoresToStore - 1].Score) {
			return null;
		}
		var newHighScore = new HighScore ("temp", newScore);
		List<HighScore> newHighScores = new List<HighScore> (this.HighScores);
		newHighScores.Add (newHighScore);
		SortByScoreDescending (newHighScores);
		// The rank is zero-based and ties sort older first, so against stored scores 50 and 40 a
		// new 40 gets rank 2.
		return newHighScores.IndexOf (newHighScore);
	}

	private void SortByScoreDescending(List<HighScore> highScores)
	{
		highScores.Sort (new Comparison<HighScore> ((x, y) => {
			if (y.Score == x.Score) return x.Time.CompareTo (y.Time);
			return y.Score.CompareTo (x.Score);
		}));
	}
}


// THIS classes needs to be marked [Serializable] because it's nested within another class
[Serializable]
public class HighScore {
	public HighScore(string name, int score) {
		Name = name;
		Score = score;
		Time = DateTime.Now;
	}
	
	public string Name {
		get; set;
	}

	public int Score {
		get; set;
	}

	public DateTime Time {
		get; set;
	}
}

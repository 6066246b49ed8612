/*
 * Drives Game's static rules directly, without a scene, checking the numbers that a restart at
 * type 2 gives.
 */
using Xunit;

public class GameTests {
	[Fact]
	public void GameRules () {
		Game.NewGame ();
		Game.Type = 2;
		Game.RestartGame ();
		Assert.Equal ((2, 6, 30), (Game.Type, Game.Level, Game.EggsPerLevel));
		Assert.Equal (1.1f, Game.EggsInterval, 3);
		Game.Level = 9;
		Assert.Equal (0.6f, Game.EggsInterval, 3);
		Game.IncreaseLevel ();
		Game.IncreaseLevel ();
		// Two rises from level 9 stop at 10, and the interval keeps level 9's value.
		Assert.Equal ((10, 0.6f), (Game.Level, Game.EggsInterval));
		Game.CatchEggs (3);
		Assert.Equal (12, Game.Score);
		Game.RestartGame ();
		Assert.Equal ((2, 6, 0, 3), (Game.Type, Game.Level, Game.Score, Game.Lives));
	}
}

/*
 * Holds the current game's state in one lazily created instance and exposes it through static
 * properties, so every behaviour reads and writes the same lives, score, level and flags. NewGame
 * swaps in a fresh instance, while RestartGame resets score, lives and level on the existing one.
 * Eggs per level, egg interval and egg value are computed from Level and Type on each read.
 * Highscore and the tutorial flag live in PlayerPrefs and persist across runs.
 */
using UnityEngine;

public class Game {

		public const int NumberOfLives = 3;
		public const int MaxLevel = 10;

		private static Game currentGame;

		public int level;
    public int lives;
		public int score;
		public int type = 1;

		public bool paused;
		public bool started;
		public bool inGame;

		public bool shouldDisplayTutorial = true;

		public int tutorialStep;

		public bool easterTheme = true;

		public Game() {
				level = 0;
				lives = NumberOfLives;
				score = 0;
				started = false;
		}

    public static Game CurrentGame {
        get
        {
            if (currentGame == null)
            {
                currentGame = new Game();
            }
            return currentGame;
        }
    }

		public static void NewGame() {
				currentGame = new Game ();
		}

		public static int Level {
				get {
						return Game.CurrentGame.level;
				}
				set {
						Game.CurrentGame.level = value;
				}
		}

		public static int Lives {
				get {
						return Game.CurrentGame.lives;
				}
				set {
						Game.CurrentGame.lives = value;
				}
		}

		public static int Score {
				get {
						return Game.CurrentGame.score;
				}
				set {
						Game.CurrentGame.score = value;
				}
		}

		public static int Type {
				get {
						return Game.CurrentGame.type;
				}
				set {
						Game.CurrentGame.type = value;
				}
		}
	
		public static bool Paused {
				get {
						return Game.CurrentGame.paused;
				}
				set {
						Game.CurrentGame.paused = value;
				}
		}

		public static bool Started {
				get {
						return Game.CurrentGame.started;
				}
				set {
						Game.CurrentGame.started = value;
				}
		}

		public static bool InGame {
				get {
						return Game.CurrentGame.inGame;
				}
				set {
						Game.CurrentGame.inGame = value;
				}
		}
		
		/// <summary>
		/// The stored value is inverted: a missing key reads as 0, so the tutorial keeps showing
		/// until the setter writes 1.
		/// </summary>
		public static bool ShouldDisplayTutorial {
				get {
						return PlayerPrefs.GetInt ("ShouldDisplayTutorial") == 0;
				}
				set {
						PlayerPrefs.SetInt ("ShouldDisplayTutorial", (value ? 0 : 1));
				}
		}

		public static int TutorialStep {
				get {
						return Game.CurrentGame.tutorialStep;
				}
				set {
						Game.CurrentGame.tutorialStep = value;
				}
		}

		public static void RestartGame() {
				currentGame.score = 0;
				currentGame.lives = NumberOfLives;
				// Each type starts three levels higher, e.g. type 1 starts at level 3 and type 2
				// at level 6.
				currentGame.level = currentGame.type * 3;
		}

		public static int EggsPerLevel {
				get {
						// Level 0 gives 6 eggs and level 10 gives 46; GameBahaviour raises the
						// level once more than this many eggs have been laid.
						return 6 + Game.Level * 4;
				}
		}

		public static float EggsInterval {
				get {
						// The interval shrinks by 0.2 s per level down to a floor of 0.6 s: level
						// 0 gives 2.3 s, level 5 gives 1.3 s, level 8 gives 0.7 s, and level 9 and
						// above give 0.6 s.
						return Mathf.Max(2.3f - 0.2f*Game.Level,0.6f);
				}
		}

		public static void IncreaseLevel() {
				Game.Level = Mathf.Min(Game.Level+1, MaxLevel);
		}

		public static void CatchEggs(int eggs) {
				Game.Score += Game.EggValue * eggs;
		}

		public static int EggValue {
				get {
						// With the default type 1, each egg is worth 3 points.
						return 2 + Game.Type;
				}
		}

		public static bool EasterTheme {
			get { return CurrentGame.easterTheme; }
			set { CurrentGame.easterTheme = value; }
		}

		public static int Highscore {
				get {
						return PlayerPrefs.GetInt ("Highscore");
				}
				set {
						PlayerPrefs.SetInt ("Highscore", value);
				}
		}
}

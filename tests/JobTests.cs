/*
 * Plays the game end to end through EggsHost. The constructor clears saved prefs and the static
 * Game, loads the host, routes console output into log and sends a seed command, so each test
 * starts from the same state. Run feeds commands that must each return an empty reply, then hands
 * back the status line. Tests share static state and the console, which is why the assembly
 * attribute turns off parallel runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Facebook;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// One test a job, each through the host's scene and commands.
public class JobTests {
	readonly EggsHost host = new EggsHost ();
	/// <summary>
	/// Holds everything written to the console, where the game's "sound:" and "open URL:" lines are
	/// checked.
	/// </summary>
	readonly StringWriter log = new StringWriter ();

	public JobTests () {
		PlayerPrefs.DeleteAll ();
		Game.NewGame ();
		host.Load ();
		Console.SetOut (log);
		host.Run ("seed 7");
	}

	/// <summary>
	/// Any non-empty reply from the host fails the test at that command.
	/// </summary>
	string Run (params string[] lines) {
		foreach (string line in lines) {
			Assert.Equal ("", host.Run (line));
		}
		return host.Status ();
	}

	/// <summary>
	/// Even chutes tap x 100, odd ones x 900; chutes 0 and 1 tap y 600, 2 and 3 tap y 100. For
	/// example, chute 3 gives "tap 900 100".
	/// </summary>
	static string Tap (int chute) {
		return "tap " + (chute % 2 == 0 ? 100 : 900) + " " + (chute < 2 ? 600 : 100);
	}

	// Plays the given type, past the tutorial and the intro.
	void Play (int type) {
		Game.ShouldDisplayTutorial = false;
		Run ("click Menu SetSelectedLevel " + type, "click Menu PlayButtonPressed", "wait 2.6");
		Assert.True (Game.Started);
	}

	// Waits for the next egg and its roll of the dice, then makes it of the given type.
	GameObject NextEgg (string type = null) {
		GameObject egg;
		while ((egg = GameObject.FindGameObjectWithTag ("Egg")) == null) {
			Run ("wait 0.02");
		}
		Run ("wait 0.02");
		// The field is set by reflection because it is non-public; a null type keeps the rolled
		// one.
		if (type != null) {
			typeof(EggBehaviour).GetField ("eggType", BindingFlags.NonPublic | BindingFlags.Instance).SetValue (egg.GetComponent<EggBehaviour> (), type);
		}
		return egg;
	}

	// Turns to the egg's chute, or to the opposite one, and waits until the egg is gone or the
	// game is over.
	void Roll (GameObject egg, bool caught) {
		int chute = egg.GetComponent<EggBehaviour> ().direction;
		// 3 - chute picks the chute that differs in both x and y, e.g. chute 1 gives 2.
		Run (Tap (caught ? chute : 3 - chute));
		// A destroyed egg compares equal to null in Unity, which ends the wait.
		while (egg != null && GameObject.Find ("EndScreen") == null) {
			Run ("wait 0.02");
		}
	}

	void Catch (int eggs) {
		for (int i = 0; i < eggs; i++) {
			Roll (NextEgg ("normal"), true);
		}
	}

	void EndGame () {
		// Misses normal eggs until lives run out and the end screen appears.
		while (GameObject.Find ("EndScreen") == null) {
			Roll (NextEgg ("normal"), false);
		}
	}

	[Fact]
	public void LaunchShowsTheMenuWithTheDefaultLevel () {
		Assert.Contains ("Menu(level 1)]", host.Status ());
		Assert.DoesNotContain ("Game", host.Status ());
	}

	[Fact]
	public void ChoosingALevelStartsAGameAtThatLevel () {
		// Type 2 starts at level 6, as in GameTests, with eggs worth 4.
		Assert.StartsWith ("[Game Tutorial] score 0 lives 3 level 6", Run ("click Menu SetSelectedLevel 2", "click Menu PlayButtonPressed"));
		Assert.Equal (4, Game.EggValue);
	}

	[Fact]
	public void TheTutorialEndsAfterFourTapsAndOnlyTheFirstGameShowsIt () {
		// The first game shows the tutorial; three taps leave it running with no eggs, and the
		// fourth moves on to the intro.
		Assert.Contains ("eggs in chutes []", Run ("click Menu PlayButtonPressed", "wait 5", Tap (0), Tap (1), Tap (2), "wait 5"));
		Assert.StartsWith ("[Game Tutorial]", host.Status ());
		Assert.StartsWith ("[Game Intro]", Run (Tap (3), "wait 0.02"));
		Assert.False (Game.Started);
		Run ("wait 2.6");
		Assert.True (Game.Started);
		// After Escape the next game skips the tutorial and goes straight to the intro.
		Assert.StartsWith ("[Game Intro]", Run ("key Escape", "click Menu PlayButtonPressed"));
	}

	[Fact]
	public void ATapTurnsTheCatcherAndItsBasketShowsWhenTheTurnEnds () {
		Play (1);
		// The basket is hidden while the catcher turns. After two quick taps it appears only once
		// the last turn ends, 0.7 s later.
		Assert.Contains ("basket none", Run (Tap (2), "wait 0.2"));
		Assert.Contains ("basket Dwn_L_Basket", Run ("wait 0.2"));
		Assert.Contains ("basket none", Run (Tap (1), Tap (3), "wait 0.3"));
		Assert.Contains ("basket none", Run ("wait 0.2"));
		Assert.Contains ("basket Dwn_R_Basket", Run ("wait 0.2"));
	}

	[Fact]
	public void ChickensLayEggsAtTheLevelsIntervalAndTheLevelRises () {
		Play (0);
		GameObject first = NextEgg ("normal");
		// Frames are counted from the first egg until a second one exists, which should take the
		// level's interval plus at most one 0.05 s margin.
		Run (Tap (first.GetComponent<EggBehaviour> ().direction));
		int frames = 1;
		for (; GameObject.FindGameObjectsWithTag ("Egg").All (e => e == first); frames++) {
			Run ("wait 0.02");
		}
		Assert.InRange (frames * 0.02f, Game.EggsInterval, Game.EggsInterval + 0.05f);
		Catch (5);
		// The level stays 0 after these catches and reads 1 once the next egg is out.
		Assert.Equal (0, Game.Level);
		NextEgg ();
		Assert.Equal (1, Game.Level);
	}

	[Fact]
	public void CaughtEggsScoreAndMissedOnesHatchAChickAndCostALife () {
		Play (1);
		Catch (1);
		// At type 1 an egg is worth 3.
		Assert.Equal (3, Game.Score);
		Assert.Contains ("sound: egg caught", log.ToString ());
		Roll (NextEgg ("normal"), false);
		Assert.Equal (2, Game.Lives);
		Assert.Contains ("chicks 1", host.Status ());
		// Golden gives a life back below three, else three eggs' score; rotten costs a life.
		Roll (NextEgg ("golden"), true);
		Assert.Contains ("chicks 0", host.Status ());
		Roll (NextEgg ("golden"), true);
		// The first golden egg, at 2 lives, restores a life; the second, at 3 lives, adds 3 × 3,
		// so 3 + 9 = 12.
		Assert.Equal ((3, 12), (Game.Lives, Game.Score));
		Roll (NextEgg ("rotten"), true);
		Assert.Equal (2, Game.Lives);
		Assert.Contains ("sound: golden egg", log.ToString ());
		Assert.Contains ("sound: rotten egg", log.ToString ());
		// Golden and rotten eggs that are missed just break.
		Roll (NextEgg ("golden"), false);
		Roll (NextEgg ("rotten"), false);
		Assert.Equal ((2, 12), (Game.Lives, Game.Score));
		Assert.Contains ("chicks 0", host.Status ());
	}

	[Fact]
	public void TheScoreLabelSpellsTheScoreAndALostLifeShowsAChick () {
		Play (0);
		Catch (5);
		// At type 0 each egg is worth 2, so five catches give 10.
		Assert.Contains ("label 10", host.Status ());
		Roll (NextEgg ("normal"), false);
		Assert.Contains ("life icons 2", host.Status ());
		Assert.NotNull (GameObject.Find ("Lost Life 2"));
		Assert.Null (GameObject.Find ("Lost Life 1"));
	}

	[Fact]
	public void TheThirdLostLifeEndsTheGameAndSavesTheHighscore () {
		Play (1);
		Catch (1);
		EndGame ();
		Assert.Contains ("EndScreen(score 3, highscore 3)", host.Status ());
		Assert.Contains ("eggs in chutes [] | chicks 0 | highscore 3", Run ("wait 5"));
		// The highscore is written as the last line of the prefs file.
		Assert.Equal ("Highscore=3", File.ReadAllLines ("PlayerPrefs.txt").Last ());
	}

	[Fact]
	public void TheEndScreenSwitchesToCreditsRatesAndReturnsToTheMenu () {
		Play (2);
		EndGame ();
		Assert.Contains ("EndScreen(credits)", Run ("click EndScreen SwitchButtonPressed"));
		Assert.Contains ("EndScreen(score ", Run ("click EndScreen SwitchButtonPressed"));
		// Each rate click logs one URL chosen by platform: App Store for iPhone, market link for
		// Android, the studio page otherwise.
		Application.platform = RuntimePlatform.IPhonePlayer;
		Run ("click EndScreen RateButtonPressed");
		Application.platform = RuntimePlatform.Android;
		Run ("click EndScreen RateButtonPressed");
		Application.platform = RuntimePlatform.LinuxPlayer;
		Run ("click EndScreen RateButtonPressed");
		Assert.Matches ("open URL: https://itunes.apple.com/.*\nopen URL: market://details.*\nopen URL: http://studio.example/\n", log.ToString ());
		// The menu keeps the level chosen before the game.
		Assert.StartsWith ("[Menu(level 2)]", Run ("click EndScreen MenuButtonPressed"));
		Play (2);
		EndGame ();
		Assert.StartsWith ("[Menu(level 2)]", Run ("key Escape"));
	}

	[Fact]
	public void SharingPostsTheEggThenTheCatchStoryAndAFailedLoginEndsTheTry () {
		Play (1);
		Catch (2);
		EndGame ();
		// Starts logged out with a login error queued, so the first click only logs the error and
		// posts nothing.
		FB.posted.Clear ();
		FB.IsLoggedIn = false;
		FB.nextLoginError = "denied";
		Run ("click EndScreen FacebookButtonPressed");
		Assert.Contains ("Login Facebook Error", log.ToString ());
		Assert.Empty (FB.posted);
		Run ("click EndScreen FacebookButtonPressed");
		// Posts are keyed "1" then "2"; the second post's egg field holds the first key.
		Assert.Contains ("I just caught 2 eggs and scored 6 points", FB.posted ["1"] ["object"]);
		Assert.Equal ("1", FB.posted ["2"] ["egg"]);
	}

	[Fact]
	public void PauseFreezesTheGameUntilResumed () {
		// Pausing during the tutorial does nothing.
		Assert.DoesNotContain ("paused", Run ("click Menu PlayButtonPressed", "click Background PauseGame"));
		Run (Tap (0), Tap (1), Tap (2), Tap (3), "wait 2.6");
		GameObject egg = NextEgg ("normal");
		string status = Run ("click Background PauseGame", "wait 5");
		Assert.StartsWith ("[Game PauseScreen]", status);
		Assert.EndsWith ("| paused", status);
		// Nothing changes while paused: the status is the same after another 5 s.
		Assert.Equal (status, Run ("wait 5"));
		Assert.DoesNotContain ("paused", Run ("click PauseScreen ResumeGame", "wait 0.02"));
		Assert.Null (GameObject.Find ("PauseScreen"));
		// After resuming, the same egg still falls and costs a life when missed.
		Roll (egg, false);
		Assert.Equal (2, Game.Lives);
		// Going to the background pauses the game.
		Assert.EndsWith ("| paused", Run ("background", "foreground"));
	}

	[Fact]
	public void EscapeInAGameReturnsToTheMenu () {
		Play (3);
		Assert.Equal ("[Menu(level 3)] score 0 lives 3 level 9 | highscore 0", Run ("key Escape"));
		// Also from a paused game, and the next game runs.
		Play (3);
		Assert.StartsWith ("[Menu(level 3)]", Run ("click Background PauseGame", "key Escape"));
		Play (3);
	}

	[Fact]
	public void AFinishedTrackIsFollowedByAnotherButNotThreeTimesRunning () {
		Play (1);
		EndGame ();
		// The end screen is left for 200 s so that many music tracks finish.
		Run ("wait 200");
		string[] tracks = log.ToString ().Split ('\n').Where (l => l.StartsWith ("sound: music")).ToArray ();
		Assert.InRange (tracks.Length, 26, 36);
		// With Skip(2), t is tracks[i + 2], so each track is compared with the two before it.
		Assert.DoesNotContain (tracks.Skip (2).Select ((t, i) => t == tracks [i] && t == tracks [i + 1]), same => same);
		// Exactly two different tracks are played.
		Assert.Equal (2, tracks.Distinct ().Count ());
	}
}

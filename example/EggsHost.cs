// The host: it plays the engine's part for the game's scripts. It builds the scene in code with
// blank placeholder art, runs the player loop, plays the eggs' physics and takes typed commands.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EggsHost {
	const float FrameTime = 0.02f, RollTime = 1.5f;
	readonly Dictionary<GameObject, float> rolling = new Dictionary<GameObject, float> ();

	public void Load () {
		PlayerLoop.Reset ();
		rolling.Clear ();
		UnityEngine.Object.Instantiate (Scene ());
	}

	// Runs one command and returns what it has to say, if anything.
	public string Run (string line) {
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault ()) {
		case null:
			return "";
		case "tap" when words.Length == 3 && float.TryParse (words [1], out float x) && float.TryParse (words [2], out float y):
			Input.mousePosition = new Vector3 (x, y);
			Input.mouseDown = true;
			return Frame ();
		case "key" when words.Length == 2 && Enum.TryParse (words [1], out KeyCode key):
			Input.key = key;
			return Frame ();
		case "click" when words.Length == 3 || words.Length == 4 && int.TryParse (words [3], out _):
			return Click (words [1], words [2], words.Length == 4 ? int.Parse (words [3]) : null);
		case "wait" when words.Length == 2 && float.TryParse (words [1], out float seconds):
			for (; seconds > 0.001f; seconds -= FrameTime) {
				Frame ();
			}
			return "";
		case "background":
		case "foreground":
			foreach (GameObject gameObject in GameObject.Live ()) {
				gameObject.SendMessage ("OnApplicationPause", words [0] == "background");
			}
			return "";
		case "seed" when words.Length == 2 && int.TryParse (words [1], out int seed):
			UnityEngine.Random.InitState (seed);
			return "";
		}
		return "unknown command: " + line;
	}

	// A UI button: calls the method on the active object, as a button's onClick does.
	string Click (string name, string method, object value) {
		GameObject target = GameObject.Find (name);
		if (target == null) {
			return "no " + name + " is up";
		}
		if (!target.GetComponents<MonoBehaviour> ().Any (c => c.GetType ().GetMethod (method) != null)) {
			return name + " has no button " + method;
		}
		target.SendMessage (method, value);
		return Frame ();
	}

	// One frame, then the physics: an egg that has rolled RollTime reaches its chute's end and
	// touches the basket held out, if any, then the background.
	string Frame () {
		PlayerLoop.Step (FrameTime);
		foreach (GameObject egg in GameObject.FindGameObjectsWithTag ("Egg")) {
			rolling.TryGetValue (egg, out float time);
			if (time < RollTime && (rolling [egg] = time + Time.deltaTime) >= RollTime) {
				foreach (GameObject touched in GameObject.FindGameObjectsWithTag ("Basket").Append (GameObject.FindGameObjectWithTag ("Background"))) {
					egg.SendMessage ("OnCollisionEnter2D", new Collision2D { gameObject = touched });
				}
			}
		}
		foreach (GameObject egg in rolling.Keys.Where (e => e == null).ToList ()) {
			rolling.Remove (egg);
		}
		return "";
	}

	public string Status () {
		List<string> screens = new[] { "Game", "Tutorial", "EndScreen", "PauseScreen", "Menu" }.Where (n => GameObject.Find (n) != null).ToList ();
		string status = "";
		GameObject background = GameObject.FindGameObjectWithTag ("Background");
		if (background != null) {
			GameBahaviour game = background.GetComponent<GameBahaviour> ();
			string label = string.Concat (game.scoreLabel.transform.Cast<Transform> ().Select (d => d.GetComponent<SpriteRenderer> ().sprite.name));
			GameObject basket = GameObject.FindGameObjectWithTag ("Basket");
			string eggs = string.Join (",", GameObject.FindGameObjectsWithTag ("Egg").Select (e => e.GetComponent<EggBehaviour> ().direction));
			status = " | label " + label + " | life icons " + game.livesObjects.Count (l => l.activeInHierarchy) + " | basket " + (basket?.name ?? "none") + " | eggs in chutes [" + eggs + "] | chicks " + GameObject.FindGameObjectsWithTag ("Chick").Length;
			if (!Game.Started && !screens.Contains ("Tutorial")) {
				screens.Add ("Intro");
			}
		}
		GameObject endScreen = GameObject.Find ("EndScreen");
		if (endScreen != null) {
			EndScreenBehaviour end = endScreen.GetComponent<EndScreenBehaviour> ();
			screens [screens.IndexOf ("EndScreen")] += end.creditsFrame.activeInHierarchy ? "(credits)" : "(score " + end.scoreLabel.GetComponent<Text> ().text + ", highscore " + end.highscoreLabel.GetComponent<Text> ().text + ")";
		}
		GameObject menu = GameObject.Find ("Menu");
		if (menu != null) {
			screens [screens.IndexOf ("Menu")] += "(level " + Array.FindIndex (menu.GetComponent<MenuBehaviour> ().levelMarkers, m => m.activeInHierarchy) + ")";
		}
		return "[" + string.Join (" ", screens) + "] score " + Game.Score + " lives " + Game.Lives + " level " + Game.Level + status + " | highscore " + Game.Highscore + (Game.Paused ? " | paused" : "");
	}

	static GameObject Scene () {
		GameObject app = Make ("Application");
		ApplicationBehaviour application = app.AddComponent<ApplicationBehaviour> ();
		app.AddComponent<SoundManagerBehaviour> ();
		Sound (app, "egg caught", 0.5f);
		Sound (app, "golden egg", 0.5f);
		Sound (app, "rotten egg", 0.5f);
		app.AddComponent<Camera> ();
		application.menuTemplate = Make ("Menu");
		application.menuTemplate.AddComponent<MenuBehaviour> ().levelMarkers = Enumerable.Range (0, 4).Select (i => Make ("Level " + i, application.menuTemplate)).ToArray ();
		application.gameTemplate = application.easterGameTemplate = GameTemplate ();
		application.endScreenTemplate = EndScreenTemplate ();
		application.pauseScreenTemplate = Make ("PauseScreen");
		application.pauseScreenTemplate.AddComponent<ScreenBehaviour> ();
		return app;
	}

	static GameObject GameTemplate () {
		GameObject game = Make ("Game");
		GameObject background = Make ("Background", game, "Background");
		GameBahaviour behaviour = background.AddComponent<GameBahaviour> ();
		background.AddComponent<SpriteRenderer> ().sprite = Blank ("background", 16, 10);
		Sound (background, "music 1", 6);
		Sound (background, "music 2", 8);
		foreach (string wall in new[] { "Left Wall", "Right Wall" }) {
			Make (wall, game, wall).AddComponent<SpriteRenderer> ().sprite = Blank (wall, 0.5f, 10);
		}
		// Chutes 0 up-left, 1 up-right, 2 down-left, 3 down-right.
		for (int i = 0; i < 4; i++) {
			Make ("Chicken " + i, game, "Chicken", i % 2 == 0 ? -5 : 5, i < 2 ? 2 : -1).AddComponent<ChickenBehaviour> ().direction = i;
		}
		Make ("Chick", game, "Chick", 0, -3.8f);
		GameObject terry = Animated (Make ("Terry", game), 0.3f);
		terry.AddComponent<TerryBehaviour> ();
		foreach (string pose in new[] { "Up_L", "Up_R", "Dwn_L", "Dwn_R" }) {
			Make (pose + "_Basket", terry, "Basket").AddComponent<BasketBehaviour> ();
		}
		behaviour.scoreLabel = Make ("ScoreLabel", game);
		ScoreLabelBehaviour score = behaviour.scoreLabel.AddComponent<ScoreLabelBehaviour> ();
		score.digitsSprites = Enumerable.Range (0, 10).Select (i => Blank (i.ToString (), 0.4f, 0.6f)).ToArray ();
		score.firstDigit = Make ("Digit", behaviour.scoreLabel);
		score.newDigit = Make ("Digit");
		score.firstDigit.AddComponent<SpriteRenderer> ().sprite = score.newDigit.AddComponent<SpriteRenderer> ().sprite = score.digitsSprites [0];
		behaviour.livesObjects = Enumerable.Range (0, 3).Select (i => Make ("Life " + i, game)).ToArray ();
		behaviour.livesChicksObjects = Enumerable.Range (0, 3).Select (i => Make ("Lost Life " + i, game)).ToArray ();
		foreach (GameObject lostLife in behaviour.livesChicksObjects) {
			lostLife.SetActive (false);
		}
		behaviour.pauseButton = Make ("PauseButton", game);
		behaviour.introView = Make ("Intro", game);
		behaviour.introView.AddComponent<IntroBehaviour> ();
		Animator intro = behaviour.introView.AddComponent<Animator> ();
		intro.clipLength = 2;
		intro.clipEvent = "StartGame";
		behaviour.introView.AddComponent<SpriteRenderer> ().sortingLayerName = "Intro";
		Make ("Tutorial", game, "Tutorial");
		behaviour.newChick = Make ("Chick", null, "Chick");
		behaviour.newEgg = Animated (Make ("Egg", null, "Egg"), 1);
		EggBehaviour egg = behaviour.newEgg.AddComponent<EggBehaviour> ();
		egg.breakEgg = Animated (Make ("Broken Egg"), 1);
		egg.breakNormalEgg = Animated (Make ("Broken Normal Egg"), 1);
		return game;
	}

	static GameObject EndScreenTemplate () {
		GameObject endScreen = Make ("EndScreen");
		EndScreenBehaviour behaviour = endScreen.AddComponent<EndScreenBehaviour> ();
		Sound (endScreen, "game over", 2);
		behaviour.scoreFrame = Make ("ScoreFrame", endScreen);
		behaviour.creditsFrame = Make ("CreditsFrame", endScreen);
		behaviour.creditsFrame.SetActive (false);
		behaviour.scoreLabel = Make ("Score", behaviour.scoreFrame);
		behaviour.highscoreLabel = Make ("Highscore", behaviour.scoreFrame);
		behaviour.switchLabel = Make ("Switch", endScreen);
		foreach (GameObject label in new[] { behaviour.scoreLabel, behaviour.highscoreLabel, behaviour.switchLabel }) {
			label.AddComponent<Text> ();
		}
		return endScreen;
	}

	static GameObject Make (string name, GameObject parent = null, string tag = "Untagged", float x = 0, float y = 0) {
		GameObject gameObject = new GameObject (name, parent) { tag = tag };
		gameObject.transform.position = new Vector3 (x, y);
		return gameObject;
	}

	static GameObject Animated (GameObject gameObject, float duration) {
		gameObject.AddComponent<SkeletonAnimation> ().skeletonDataAsset = new SkeletonDataAsset { duration = duration };
		return gameObject;
	}

	static Sprite Blank (string name, float width, float height) {
		return new Sprite { name = name, bounds = new Bounds { size = new Vector3 (width, height) } };
	}

	static void Sound (GameObject gameObject, string clip, float length) {
		gameObject.AddComponent<AudioSource> ().clip = new AudioClip { name = clip, length = length };
	}
}

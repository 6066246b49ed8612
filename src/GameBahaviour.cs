/*
 * Runs one round of play: it sizes the playfield to the screen, spawns eggs from chickens on a
 * timer that shortens as the level rises, and mirrors Game's lives and score into the HUD. It also
 * walks chicks from broken eggs off screen, rotates the background music and ends the round when
 * lives reach zero. Update gates these steps in order: while the tutorial is active nothing else
 * runs, then the intro animation is triggered once, and nothing further runs until Game.Started is
 * set. The local lives and score fields hold the values last shown, so changes in Game are found
 * by comparing against them each frame.
 */
using UnityEngine;
using System.Collections;

public class GameBahaviour : ScreenBehaviour {

		public GameObject newEgg;
		GameObject[] chickens;
		float timeSinceLastEgg;
		int eggsSinceNewLevel;

		public GameObject newChick;
		float chickPositionY;

		float height, width;

		public GameObject[] livesObjects;	
		public GameObject[] livesChicksObjects;
		public int lives = 0;

		public GameObject scoreLabel;
		public int score = 0;

		AudioSource[] backgroundSounds;
		AudioSource currentBackgroundSound;
		int backgroundSoundLoopCount;

		bool didEndGame;

		public GameObject pauseButton;

		public GameObject introView;

		bool startedIntro;

		int lastChicken = -1;

		bool inTutorial = true;
		public bool easterTheme = true;

		/// <summary>
		/// Without the tutorial, play is marked in game at once; with it, the intro view stays
		/// hidden until Update sees that the tutorial has finished.
		/// </summary>
		void Awake() {
				if (!Game.ShouldDisplayTutorial) {
						Game.InGame = true;
						HideTutorial ();
						Game.TutorialStep = -1;
				} else {
						inTutorial = true;
						introView.SetActive (false);
						Game.TutorialStep = 0;
				}
				height = Camera.main.orthographicSize * 2.0f;
				// World width follows from the orthographic camera, e.g. size 5 on a 16:9 screen
				// gives height 10 and width about 17.8.
				width = height * Screen.width / Screen.height;

				GameObject leftWall = GameObject.FindGameObjectWithTag ("Left Wall");
				SpriteRenderer leftWallSpriteRenderer = leftWall.GetComponent<SpriteRenderer> ();
				// Each wall sits just inside its screen edge and overhangs it by 0.015 units,
				// whatever the aspect ratio.
				leftWall.transform.position = new Vector2 (-(width - leftWallSpriteRenderer.sprite.bounds.size.x + 0.03f) / 2, 0);

				GameObject rightWall = GameObject.FindGameObjectWithTag ("Right Wall");
				SpriteRenderer rightWallSpriteRenderer = rightWall.GetComponent<SpriteRenderer> ();
				rightWall.transform.position = new Vector2 ((width - rightWallSpriteRenderer.sprite.bounds.size.x + 0.03f) / 2, 0);

				chickens = GameObject.FindGameObjectsWithTag ("Chicken");

				// The scene's placeholder chick only supplies the height at which new chicks
				// appear, and is then removed.
				GameObject chickStub = GameObject.FindGameObjectWithTag ("Chick");
				chickPositionY = chickStub.transform.position.y;
				Destroy (chickStub);

				lives = Game.Lives;

				backgroundSounds = GetComponents<AudioSource> ();
				currentBackgroundSound = backgroundSounds [Random.Range (0, backgroundSounds.Length)];
				currentBackgroundSound.Play ();
				// The track that starts in Awake counts as its first play.
				backgroundSoundLoopCount = 1;
		}
	
		// Update is called once per frame
		void Update () {
				if (inTutorial) {
						if (!Game.ShouldDisplayTutorial) {
								inTutorial = false;
								Game.InGame = true;
								HideTutorial ();
								introView.SetActive (true);
						} else {
								return;
						}
				}
				if (!startedIntro) {
						introView.GetComponent<Animator> ().SetTrigger ("startAnimation");
						startedIntro = true;
				}
				if (!Game.Started) {
						return;
				}
				if (Input.GetKeyDown (KeyCode.Escape))
        {
            ReturnToMenu();
            return;
        }
				MoveChicks ();

				if (!currentBackgroundSound.isPlaying) {
						AudioSource newBackgroundSound = backgroundSounds [Random.Range (0, backgroundSounds.Length)];
						// When a track ends, the next one is picked at random, but once the same
						// track has played twice in a row, picks repeat until a different one
						// comes up. The count restarts at 1 whenever the track changes.
						while (newBackgroundSound == currentBackgroundSound && backgroundSoundLoopCount >= 2) {
								newBackgroundSound = backgroundSounds [Random.Range (0, backgroundSounds.Length)];
						}
						if (currentBackgroundSound != newBackgroundSound) {
								backgroundSoundLoopCount = 0;					
						}
						backgroundSoundLoopCount += 1;
						currentBackgroundSound = newBackgroundSound;
						currentBackgroundSound.Play();
				}

				// After the round ends, music and chicks still update, but no more eggs are
				// spawned and the HUD no longer changes.
				if (didEndGame) { return; }
				UpdateEggs ();
				UpdateLives ();
				UpdateScore ();
		}

		private void UpdateLives() {
				// A drop hides the icon whose index is the new count, e.g. going from 3 to 2 lives
				// hides icon 2 and shows its chick; reaching 0 ends the round.
				if (Game.Lives < lives) {
						lives = Game.Lives;
						if (lives >= 0) {
								LoseLife (lives);
						}
						if (lives == 0) {
								EndGame();
						}
				}
				// A gain reshows the icon whose index is the old count, e.g. going from 2 to 3
				// restores icon 2.
				if (Game.Lives > lives) {
						if (lives < livesObjects.Length) {
								GameObject lifeObject = livesObjects[lives];
								lifeObject.SetActive(true);
								GameObject lifeChickObject = livesChicksObjects[lives];
								lifeChickObject.SetActive(false);
						}
						lives = Game.Lives;
				}
		}

		private void UpdateScore() {
				if (Game.Score > score) {
						score = Game.Score;
						scoreLabel.GetComponent<ScoreLabelBehaviour> ().SetScore (score);
				}
		}

		private void UpdateEggs() {
				timeSinceLastEgg += Time.deltaTime;
				if (timeSinceLastEgg > Game.EggsInterval) {
						timeSinceLastEgg = 0;
						int i;
						do {
								// Flooring a float just below the count yields any index from 0 to
								// count minus 1; at the top level the same chicken is never picked
								// twice in a row.
								i = Mathf.FloorToInt(Random.Range(0,chickens.Length-0.0001f));
						} while (Game.Level == Game.MaxLevel && i == lastChicken);
						GameObject chicken = chickens[i];
						lastChicken = i;
						ChickenBehaviour behaviour = chicken.GetComponent<ChickenBehaviour>();
						GameObject egg = Instantiate(newEgg) as GameObject;
						behaviour.LayAnEgg(egg);
						eggsSinceNewLevel ++;
						// The level rises on the egg after EggsPerLevel is passed, e.g. on the
						// seventh egg at level 0.
						if (eggsSinceNewLevel > Game.EggsPerLevel) {
								Game.IncreaseLevel();
								eggsSinceNewLevel = 0;
						}
				}
		}

		public void AddChick(float x) {
				GameObject chick = Instantiate(newChick) as GameObject;
				chick.transform.parent = transform.parent;
				chick.transform.position = new Vector2 (x,chickPositionY);
				// The x scale is flipped by the sign of x, so chicks on the left and right halves
				// face opposite ways.
				chick.transform.localScale = new Vector2(- chick.transform.localScale.x * Mathf.Sign(x), chick.transform.localScale.y);
		}

		private void MoveChicks() {
				GameObject[] chicks = GameObject.FindGameObjectsWithTag ("Chick");
				foreach (GameObject chick in chicks) {
						// Each chick heads for one unit beyond the screen edge on its own side at
						// 3 units per second and is destroyed when it gets within 0.01 of that
						// point.
						float newX = (width/2 + 1) * Mathf.Sign(chick.transform.position.x);
						if (Mathf.Abs(chick.transform.position.x - newX) > 0.01f) {
								Vector3 newPosition = new Vector3(newX, chick.transform.position.y);
								chick.transform.position = Vector3.MoveTowards(chick.transform.position, newPosition, 3 * Time.deltaTime);
						} else {
								Destroy(chick);
						}
				}
		}

		private void EndGame() {
				didEndGame = true;

				// The remaining eggs are deactivated so that none can score or cost a life after
				// the round.
				GameObject[] eggs = GameObject.FindGameObjectsWithTag ("Egg");
				foreach (GameObject egg in eggs) {
						egg.SetActive (false);
				}

				if (Game.Highscore < Game.Score) {
						Game.Highscore = Game.Score;
				}
				ShowEndScreen ();
		}

		IEnumerator EndLoseLifeAnimation(int lifeIndex) {
				yield return new WaitForSeconds(0.8f);
				if(lifeIndex >= lives) {
						LoseLife(lifeIndex);
				}
		}
		private void LoseLife(int lifeIndex) {
				GameObject lifeObject = livesObjects[lifeIndex];
				lifeObject.SetActive(false);
				GameObject lifeChickObject = livesChicksObjects[lifeIndex];
				lifeChickObject.SetActive(true);
		}

		void HideTutorial() {
				GameObject[] tutorialElements = GameObject.FindGameObjectsWithTag ("Tutorial");
				foreach (GameObject tutorialElement in tutorialElements) {
						Destroy (tutorialElement);
				}
		}
}

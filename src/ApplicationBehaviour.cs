/*
 * Switches the app between its menu, game, end and pause screens by instantiating prefabs and
 * destroying or hiding them. Each switch also keeps the shared Game state, the time scale and the
 * audio pause in step. Awake creates the end screen and the menu, and StartGame builds a game from
 * one of two prefabs and hides the menu. ShowEndScreen, ReturnToMenu, PauseGame and ResumeGame
 * move between the other screens, and pause and resume check Game.Paused and Game.InGame so that
 * repeated calls do nothing.
 */
using UnityEngine;
using System.Collections;

public class ApplicationBehaviour : MonoBehaviour {

		public GameObject menuTemplate;
		public GameObject gameTemplate;
		public GameObject easterGameTemplate;
		public GameObject endScreenTemplate;
		public GameObject pauseScreenTemplate;
		GameObject menu;
		GameObject game;
		GameObject endScreen;
		GameObject pauseScreen;

		public bool easterTheme = true;

		// Use this for initialization
		void Awake () {
				int eterDayYear = 112;
		
				// The theme stays on only if the inspector flag is set and today passes both the
				// year check and the day-of-year limit; StartGame copies the result into
				// Game.EasterTheme.
				easterTheme = easterTheme && System.DateTime.Now.Year == 2015 && System.DateTime.Now.DayOfYear < eterDayYear;

				endScreen = Instantiate(endScreenTemplate) as GameObject;
				endScreen.transform.position = new Vector2(0,0);

				menu = Instantiate(menuTemplate) as GameObject;
				menu.transform.position = new Vector2(0,0);
		}
	
		// Update is called once per frame
		void Update () {
	
		}

		public void StartGame() {
				if (endScreen != null) {
						Destroy(endScreen);
				}
				if (game != null) {
						// The game must be destroyed immediately because the new game's Awake
						// finds walls, chickens and chicks by tag, and a deferred Destroy would
						// leave the old game's objects to be found as well.
						DestroyImmediate(game);
				}
				// This is set before the game is built so that its eggs, which read
				// Game.EasterTheme in Start, pick matching animations.
				Game.EasterTheme = easterTheme;
				if(easterTheme) {
						game = Instantiate(easterGameTemplate) as GameObject;	
				} else {
						game = Instantiate(gameTemplate) as GameObject;
				}

		    game.transform.position = new Vector2(0,0);
				menu.SetActive (false);
				AudioListener.pause = false;
		}

		public void ReturnToMenu() {
				Game.InGame = false;
				// Back from a paused game must not leave time frozen for the next one.
				Destroy (pauseScreen);
				Time.timeScale = 1;
				Destroy (game);
				Destroy (endScreen);
				menu.SetActive (true);
				menu.GetComponent<MenuBehaviour> ().SetSelectedLevel (Game.Type);
		}

		public void ShowEndScreen() {
				Game.InGame = false;
				// StartGame destroys the end screen, so it may have to be rebuilt here; otherwise
				// the kept instance is shown again.
				if (endScreen == null) {
						endScreen = Instantiate(endScreenTemplate) as GameObject;
						endScreen.transform.position = new Vector2(0,0);
				} else {
						endScreen.SetActive(true);
				}
				endScreen.GetComponent<EndScreenBehaviour> ().UpdateInfo ();
				endScreen.GetComponent<AudioSource> ().Play ();
		}

		public void PauseGame() {
				if (Game.Paused) {
						return;
				}
				if(!Game.InGame) {
						return;
				}
				Game.Paused = true;
				if (pauseScreen == null) {
						pauseScreen = Instantiate(pauseScreenTemplate) as GameObject;
						pauseScreen.transform.position = new Vector2 (0, 0);
				}
				// A time scale of zero stops physics and scaled-time waits, so falling eggs freeze
				// until ResumeGame sets it back to 1.
				Time.timeScale = 0;
				AudioListener.pause = true;
		}

		public void ResumeGame() {
				if (!Game.Paused) {
						return;
				}
				if(!Game.InGame) {
						return;
				}
				if (pauseScreen != null) {
						Destroy(pauseScreen);
				}
				Time.timeScale = 1;
				AudioListener.pause = false;
				// Paused is cleared only after a scaled-time wait, so it stays true past the frame
				// of the resume tap. TerryBehaviour skips input while Paused, so that tap is not
				// also read as a turn.
				StartCoroutine (EnableGame ());
		}

		IEnumerator EnableGame() {
				yield return new WaitForSeconds (0.001f);
				Game.Paused = false;
		}

		void OnApplicationPause(bool pauseStatus) {
				if (Game.InGame && pauseStatus) {
						PauseGame ();
				}
		}
}

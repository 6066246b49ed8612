using UnityEngine;

/// <summary>
/// Menu with a level choice and a play button.
/// </summary>
public class MenuBehaviour : ScreenBehaviour {

		// One marker per level; only the selected level's is active.
		public GameObject[] levelMarkers;
		int selectedLevel;

		void Awake () {
				SetSelectedLevel (Game.Type);
		}

		public void SetSelectedLevel(int level) {
				selectedLevel = level;
				for (int i = 0; i < levelMarkers.Length; i++) {
						levelMarkers[i].SetActive (i == level);
				}
		}

		public void PlayButtonPressed() {
				// A fresh run, so Started is false and the new game plays its intro.
				Game.NewGame ();
				Game.Type = selectedLevel;
				Game.RestartGame ();
				StartGame ();
		}
}

using UnityEngine;

/// <summary>
/// Base of the screens. A screen comes from a prefab, whose buttons can't point at the scene's
/// ApplicationBehaviour, so it finds that behaviour and forwards to it.
/// </summary>
public class ScreenBehaviour : MonoBehaviour {

		ApplicationBehaviour App () {
				return FindObjectOfType<ApplicationBehaviour> ();
		}

		public void StartGame() {
				App ().StartGame ();
		}

		public void ReturnToMenu() {
				App ().ReturnToMenu ();
		}

		public void ShowEndScreen() {
				App ().ShowEndScreen ();
		}

		public void PauseGame() {
				App ().PauseGame ();
		}

		public void ResumeGame() {
				App ().ResumeGame ();
		}
}

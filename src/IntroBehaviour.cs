using UnityEngine;
using System.Collections;

public class IntroBehaviour : MonoBehaviour {
		// Use this for initialization
		void Start () {
	
		}
	
		// Update is called once per frame
		void Update () {
	
		}

		/// <summary>
		/// The value argument is not read.
		/// </summary>
		public void StartGame(float value) {
				StartCoroutine (RealStartGame ());
				gameObject.GetComponent<SpriteRenderer> ().sortingLayerName = "Default";
		}

		/// <summary>
		/// Gameplay starts half a second after the intro is dismissed.
		/// </summary>
		IEnumerator RealStartGame() {
				yield return new WaitForSeconds (0.5f);
				Game.Started = true;
		}
}

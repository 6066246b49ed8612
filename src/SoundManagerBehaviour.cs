using UnityEngine;

public class SoundManagerBehaviour : MonoBehaviour {

		/// <summary>
		/// Plays a sound of the scene's sound manager: 0 caught, 1 golden, 2 rotten.
		/// </summary>
		public static void PlaySound(int sound) {
				FindObjectOfType<SoundManagerBehaviour> ().GetComponents<AudioSource> () [sound].Play ();
		}
}

/*
 * Controls one falling egg: on start it rolls a type, then on collision it either scores, when it
 * hits a basket whose direction matches its own, or breaks, when it hits the background. A golden
 * egg restores a life, or counts as three eggs at full lives, and a rotten egg costs a life when
 * caught. Normal and easter eggs score one egg when caught, and when broken they spawn a chick and
 * then cost a life. Breaking spawns a separate broken-egg animation and removes both objects a
 * second later.
 */
using UnityEngine;
using System.Collections;

public class EggBehaviour : MonoBehaviour {

		private SkeletonAnimation skeletonAnimation;

		private string eggType = "normal";

		public GameObject breakEgg;
		public GameObject breakNormalEgg;

		private GameObject brokenEgg;

		private bool didCatchEgg;

		public int direction;

		// Use this for initialization
		void Start () {
				// One roll picks the type: below 0.03 it is golden (3%), from 0.03 to 0.08 rotten
				// (5%), otherwise an easter variant 1 to 6 under the easter theme, or it stays
				// normal. The type prefixes every animation name used for this egg.
				float eggChance = Random.Range (0f, 1f);
				if (eggChance < 0.03f) {
						eggType = "golden";
				} else if (eggChance < 0.08f) {
						eggType = "rotten";
				} else if (Game.EasterTheme) {
						eggType = "easter" + Random.Range (1, 7);
				}
				skeletonAnimation = GetComponent<SkeletonAnimation> ();
				skeletonAnimation.state.SetAnimation (0, eggType + "_egg_idle", true);
		}
	
		void FixedUpdate () {
		}

		void OnCollisionEnter2D (Collision2D coll)
		{
				// Keeps a second collision from scoring the same egg before it is destroyed.
				if (didCatchEgg) {
						return;
				}
				if (coll.gameObject.tag == "Basket" && direction == coll.gameObject.GetComponent<BasketBehaviour> ().direction) {
						if (eggType == "golden") {
								if (Game.Lives < Game.NumberOfLives) {
										Game.Lives = Mathf.Min(Game.Lives+1,Game.NumberOfLives);
								} else {
										Game.CatchEggs(3);
								}
								SoundManagerBehaviour.PlaySound(1);
						} else if (eggType == "rotten") {
								Game.Lives--;
								SoundManagerBehaviour.PlaySound(2);
						} else {
								Game.CatchEggs(1);
								SoundManagerBehaviour.PlaySound(0);
						}
						didCatchEgg = true;
						gameObject.SetActive(false);
						Destroy (gameObject);
				}
				else if (coll.gameObject.tag == "Background") {
						BreakEgg ();
				}
		}

		void BreakEgg() {
				// Later background collisions return here, so only the first one spawns a broken
				// egg.
				if (brokenEgg != null) { return; }
				if (eggType == "normal") {
						brokenEgg = Instantiate (breakNormalEgg) as GameObject;
				} else {
						brokenEgg = Instantiate (breakEgg) as GameObject;
				}
				SkeletonAnimation skeletonAnimation = brokenEgg.GetComponent<SkeletonAnimation> ();
				skeletonAnimation.state.SetAnimation (0, eggType + "_egg_brake", false);
				skeletonAnimation.state.GetCurrent(0).timeScale = 1.5f;
				brokenEgg.transform.parent = transform.parent;
				brokenEgg.transform.position = new Vector2(transform.position.x, -7.2f);

				// The egg is shrunk instead of deactivated because deactivating it would stop the
				// coroutines started below.
				transform.localScale = new Vector2(0.00001f, 0.00001f);
				if (eggType != "golden" && eggType != "rotten") {
						StartCoroutine (AddChick ());
				}
				StartCoroutine (DestroyEgg ());
		}

		IEnumerator AddChick() {
				yield return new WaitForSeconds (0.3f);
				GameObject background = GameObject.FindGameObjectWithTag("Background");
				GameBahaviour game = background.GetComponent<GameBahaviour> ();
				game.AddChick (brokenEgg.transform.position.x);
				// This life loss comes 0.3 s after the break, together with the chick.
				Game.Lives--;
		}

		IEnumerator DestroyEgg() {
				yield return new WaitForSeconds (1);
				gameObject.SetActive (false);
				Destroy (gameObject);
				if (brokenEgg != null) {
						Destroy(brokenEgg);
				}
		}
}

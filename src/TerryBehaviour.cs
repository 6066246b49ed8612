/*
 * Turns the catcher toward one of four screen quarters on each tap, playing a Spine transition
 * animation and sliding sideways when the turn switches between left and right. A turn requested
 * during an animation is queued and applied after the animation's end event fires. The end
 * listener then shows the basket for the new direction and publishes it as a number in direction,
 * which is -1 while a transition plays.
 */
using UnityEngine;

public class TerryBehaviour : MonoBehaviour {

		private Vector2 currentDirection;
		private string currentAnimationName;

		private Vector2 nextDirection;
		private bool hasNextDirection;

		private bool inAnimation;
		public int direction = -1;

		private SkeletonAnimation skeletonAnimation;

		private float diff;

		private bool isMoving;
		private Vector2 endPosition;
		private float speed;

		// Use this for initialization
		void Start () {
				currentDirection = new Vector2 (0, 0);
				skeletonAnimation = GetComponent<SkeletonAnimation> ();
				skeletonAnimation.state.End += EndAnimationListener;

				GameObject background = GameObject.FindGameObjectWithTag ("Background");
				SpriteRenderer backgroundSpriteRenderer = background.GetComponent<SpriteRenderer> ();

				float backgroundAspectRatio = backgroundSpriteRenderer.sprite.bounds.size.x / backgroundSpriteRenderer.sprite.bounds.size.y;
				float screenAspectRatio = (float)Screen.width / (float)Screen.height;
				// This is the sideways slide per unit of horizontal direction: the background's
				// extra width beyond the screen, in world units.
				diff = Camera.main.orthographicSize * (backgroundAspectRatio - screenAspectRatio);
				HideBaskets();
		}

		// Update is called once per frame
		void Update () {
				if (Game.Lives <= 0) {
						return;
				}
				if (Game.Paused) {
						return;
				}
				// A tap turns toward that quarter of the screen; the tutorial's four taps, one
				// for each chute, end it.
				if (Input.GetMouseButtonDown (0)) {
						bool left = Input.mousePosition.x < Screen.width / 2;
						bool lower = Input.mousePosition.y < Screen.height / 2;
						ChangeDirectionTo (new Vector2 (left ? -1 : 1, lower ? -1 : 1));
						// The pre-increment counts this tap, so the fourth tap clears the stored
						// tutorial flag that GameBahaviour watches.
						if (Game.ShouldDisplayTutorial && ++Game.TutorialStep >= 4) {
								Game.ShouldDisplayTutorial = false;
						}
				}
				if (hasNextDirection && !inAnimation) {
						ChangeDirectionTo(nextDirection);
						hasNextDirection = false;
				}
		}

		void FixedUpdate() {
				if (isMoving) {
						transform.position = Vector3.MoveTowards(transform.position, endPosition, speed * Time.fixedDeltaTime);
						if (Mathf.Abs(transform.position.x - endPosition.x) < 0.001f) {
								transform.position = endPosition;
								isMoving = false;
						}
				}
		}

		private string StateNameForDirection(Vector2 direction) {
				if (direction.x * direction.y == 0) { return "Idle"; }
				// For example, (-1, 1) gives Up_L and (1, -1) gives Dwn_R, while the starting (0,
				// 0) gives Idle.
				return (direction.y > 0 ? "Up" : "Dwn") + "_" + (direction.x > 0 ? "R" : "L");
		}

		public void ChangeDirectionTo(Vector2 direction) {
				if (direction.x == currentDirection.x && direction.y == currentDirection.y) {
						return;
				}
				if (inAnimation) {
						// Only the latest request is kept; Update applies it once the current
						// animation ends.
						nextDirection = direction;
						hasNextDirection = true;
						return;
				}
				currentAnimationName = StateNameForDirection (currentDirection) + "_to_" + StateNameForDirection (direction);

				skeletonAnimation.state.SetAnimation (0, currentAnimationName, false);
				
				if (currentDirection.x != direction.x) {
						// The slide lasts a quarter of the transition animation. Going from x = -1
						// to 1 moves by -2 times diff, and the first turn from x = 0 moves by one
						// diff.
						float duration = skeletonAnimation.skeletonDataAsset.GetSkeletonData(true).FindAnimation (currentAnimationName).Duration/4;
						float distanceToMove = (currentDirection.x - direction.x) * diff;
						speed = Mathf.Abs(distanceToMove)/duration;
						
						endPosition = new Vector2(transform.position.x + distanceToMove,transform.position.y);
						isMoving = true;
				}
				currentDirection = direction;
				HideBaskets ();
				Debug.Log("Change direction " + currentAnimationName);
				inAnimation = true;
				// This stays -1 until the end listener sets the new direction number.
				this.direction = -1;
		}

		void HideBaskets() {
				foreach (Transform child in transform) {
						child.gameObject.SetActive(false);
				}
		}

		void ShowBasket() {
				HideBaskets ();
				if (currentDirection.x * currentDirection.y == 0) {
						return;
				}
				string basketName = StateNameForDirection (currentDirection) + "_Basket";
				Transform basket = transform.FindChild (basketName);
				if (basket != null) {
						basket.gameObject.SetActive(true);
				}
		}

		void EndAnimationListener (Spine.AnimationState state, int trackIndex)
		{
				if (state.GetCurrent (trackIndex).animation.name == currentAnimationName) {
						Debug.Log("end animation "+state.GetCurrent (trackIndex).animation.name);
						ShowBasket ();
						// Maps the quarter to 0 to 3: upper left gives 0, upper right 1, lower
						// left 2 and lower right 3.
						direction = (int)((currentDirection.x+1)/2 + (1-currentDirection.y));
				}
				// This is cleared on any animation end, not only the matching one, so a queued
				// turn can start.
				inAnimation = false;
		}


}

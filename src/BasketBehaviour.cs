using UnityEngine;

public class BasketBehaviour : MonoBehaviour {

		/// <summary>
		/// The basket is a child of the catcher, whose direction is the chute of its pose, or -1
		/// while it turns.
		/// </summary>
		public int direction {
				get {
						return transform.parent.GetComponent<TerryBehaviour> ().direction;
				}
		}
}

using UnityEngine;

public class ChickenBehaviour : MonoBehaviour {

		// The chute: 0 up-left, 1 up-right, 2 down-left, 3 down-right.
		public int direction;

		public void LayAnEgg(GameObject egg) {
				egg.transform.parent = transform.parent;
				egg.transform.position = transform.position;
				egg.GetComponent<EggBehaviour> ().direction = direction;
		}
}

/*
 * Shows a score as a row of digit sprites, adding a digit object to the right whenever the number
 * grows longer than the digits already placed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreLabelBehaviour : MonoBehaviour {

		public GameObject firstDigit;
		public GameObject newDigit;

		List<GameObject> digits;

		public Sprite[] digitsSprites;

		// Use this for initialization
		void Start () {
				digits = new List<GameObject> ();
				digits.Add (firstDigit);
		}
	
		// Update is called once per frame
		void Update () {
	
		}

		public void SetScore(int score) {
				string stringScore = string.Empty + score;
				while (stringScore.Length > digits.Count) {
						GameObject lastDigit = digits[digits.Count-1];
						GameObject digitObj = Instantiate(newDigit) as GameObject;
						digitObj.transform.parent = lastDigit.transform.parent;
						// Each new digit sits one sprite width to the right of the last one, at
						// the same height.
						float newX = lastDigit.transform.position.x+lastDigit.GetComponent<SpriteRenderer>().sprite.bounds.size.x;
						digitObj.transform.position = new Vector2(newX,lastDigit.transform.position.y);
						digits.Add(digitObj);
				}

				// Each character picks its sprite by value, so digitsSprites is indexed 0 to 9;
				// digit objects beyond the string's length keep their old sprites.
				for (int i = 0; i < stringScore.Length; i++) {
						GameObject digit = digits[i];
						char numChar = stringScore[i];
						int num = System.Convert.ToInt16(numChar.ToString());
						digit.GetComponent<SpriteRenderer>().sprite = digitsSprites[num];
				}
		}
}

/*
 * Hides or shows this sprite by setting only its alpha to 0 or 1. Because Color is a struct, it is
 * copied, edited and then assigned back.
 */
using UnityEngine;

public class EmptyField : MonoBehaviour {

	public void hide () {
		Color newColor = GetComponent<SpriteRenderer> ().color;
		newColor.a = 0;
		GetComponent<SpriteRenderer> ().color = newColor;

	}
	public void show () {
		Color newColor = GetComponent<SpriteRenderer> ().color;
		newColor.a = 1.0f;
		GetComponent<SpriteRenderer> ().color = newColor;

	}

}

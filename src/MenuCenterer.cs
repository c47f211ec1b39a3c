/*
 * Sets both RectTransform offsets to zero on Awake, so the rect fills its anchor area.
 */
using UnityEngine;

public class MenuCenterer : MonoBehaviour {

	void Awake () {
		RectTransform rect = GetComponent<RectTransform>();
		Vector2 offset = new Vector2(0,0);
		GetComponent<RectTransform>().offsetMin = offset;
		rect.offsetMax = offset;
	}
	
}

/*
 * Gives child n the full star sprite; an n at or above childCount is ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarManager : MonoBehaviour {
	
	
	public Sprite star_full;
	

	
	public void init_star(int n)
	{
		if (n < transform.childCount) {
			transform.GetChild(n).GetComponent<Image>().sprite = star_full;
		}
	}
	
}

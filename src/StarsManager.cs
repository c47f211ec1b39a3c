/*
 * Shows a 0 to 3 rating on three images, filling each star whose position is at most n; Awake
 * starts at two stars.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarsManager : MonoBehaviour {
	
	public Sprite empty_star;
	public Sprite full_star;
	
	public Image star1;
	public Image star2;
	public Image star3;
	
	void Awake()
	{
		set_stars(2);
	}
	
	public void set_stars(int n)
	{
		star1.sprite = (n >= 1) ? full_star : empty_star;
		star2.sprite = (n >= 2) ? full_star : empty_star;
		star3.sprite = (n >= 3) ? full_star : empty_star;
	}
	
}

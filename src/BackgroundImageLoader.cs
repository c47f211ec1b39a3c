/*
 * Points the canvas at the main camera and shows the sprite at the saved background_setting index,
 * or index 0 if none is saved. It then sets the animator's init parameter to 1, and
 * anim_background sets it to 2.
 */
using UnityEngine;
using UnityEngine.UI;


public class BackgroundImageLoader : MonoBehaviour {

	public Sprite[] backgrounds;
	public GameObject current_background;
	void Awake(){
		GetComponent<Canvas> ().worldCamera = Camera.main;
		refresh_background ();
	}
	public void refresh_background(){
		
		if (ES2.Exists("background_setting")) {
			int n = ES2.Load<int> ("background_setting");
			current_background.GetComponent<Image> ().sprite = backgrounds [n];
		} else {
			current_background.GetComponent<Image> ().sprite = backgrounds [0];
		}
		current_background.GetComponent<Animator>().SetInteger ("init", 1);
	}
	public void anim_background(){
		current_background.GetComponent<Animator>().SetInteger ("init", 2);
	}

}

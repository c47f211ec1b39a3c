/*
 * Saves the chosen background index and loads TutorialScene through the LoadingManager object.
 * When it starts, it clears the app_just_loaded flag.
 */
using UnityEngine;

public class ChooseMenuManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GlobalVariables.app_just_loaded = false;
	}

	public void setBackground(int n){
		ES2.Save<int>(n,"background_setting");
		GameObject.Find ("LoadingManager").GetComponent<SceneLoadingManager> ().LoadScene ("TutorialScene");
	}
}

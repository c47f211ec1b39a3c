/*
 * Sets up the start screen and its navigation: Start makes the shared sprite material fully
 * opaque, clears the just-loaded flag and starts the music. play_pressed opens the tutorial the
 * first time and level selection afterwards.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartSceneManager : MonoBehaviour {

	public Material sprite_Material;
	
	public SceneLoadingManager loadingM;
		
	void Start () {
		Color c = sprite_Material.color;
		c.a = 1f;
		sprite_Material.color = c;
		
		GlobalVariables.app_just_loaded = false;
		
		Music.Instance.play();
	}
	
	public void play_pressed()
	{
		if (ES2.Exists("tutorial_seen")) {
			loadingM.LoadScene("LevelSelectionScene");
		} else {
			ES2.Save(true, "tutorial_seen");
			loadingM.LoadScene("TutorialScene");
		}
	}
	
	public void more_options_pressed()
	{
		
	}
}

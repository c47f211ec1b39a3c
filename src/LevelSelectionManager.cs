/*
 * Starts the music, then changes scenes after a fade. Each change starts the fade, and the scene
 * loads 0.5 s later. The start scene uses Invoke for this, and levels use a coroutine that loads
 * the scene "Level" plus the number, so loadLevel(3) loads "Level3".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelectionManager : MonoBehaviour {

	private Fading fader;

	void Start(){
		fader = GameObject.Find("Fading").GetComponent<Fading>();

		Singleton<Music>.Instance.play();
	}

	public void load_main_sreen(){
		
		fader.BeginFade(1);
		
		Invoke("load_main_finally",0.5f);
	}

	void load_main_finally(){
		SceneManager.LoadScene("StartScene");
	}

	public void loadLevel(int level){

		fader.BeginFade(1);
		
		StartCoroutine(load_finally(level));
	}

	IEnumerator load_finally(int level){

		yield return new WaitForSeconds(0.5f);

		SceneManager.LoadScene("Level" + level);
	}
}

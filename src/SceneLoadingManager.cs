/*
 * Loads scenes behind a fade: each load starts the Fading object's fade and switches scenes half a
 * second later. Level scenes are named by integers, and scene_order maps a level index to such a
 * name. Awake copies that list into a static field.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class SceneLoadingManager : MonoBehaviour {
	
	private Fading fader;
	
	public List<int> scene_order;
	public static List<int> scene_order_static;
	
	void Awake()
	{
		scene_order_static = scene_order;
	}
	
	void Start()
	{
		fader = GameObject.Find("Fading").GetComponent<Fading>();
	}
		
	public int index_for_current_scene()
	{
		return index_for_scenename(SceneManager.GetActiveScene().name);
	}
	
	private int index_for_scenename(string name)
	{
		// A non-numeric scene name makes int.Parse throw FormatException, and a number not found
		// in scene_order yields index 0.
		int scene = int.Parse(name);
		for (int i=0; i < scene_order.Count; i++) {
			if (scene_order[i] == scene) {
				return i;
			}
		}
		
		return 0;
	}
	
	public void ReloadScene()
	{
		LoadScene(SceneManager.GetActiveScene().name);
	}
		
	public void LoadNextLevel()
	{
		LoadSceneLevel(index_for_scenename(SceneManager.GetActiveScene().name)+1);
	}
	
	public void LoadScene(string name)
	{
		fader.BeginFade(1);
		StartCoroutine(load_finally(name, 0.5f));
	}	
	
	public void LoadSceneLevel(int level)
	{
		LoadScene(scene_order[level] + string.Empty);
	}
	
	IEnumerator load_finally(string name, float time)
	{
		yield return new WaitForSeconds(time);
		
		SceneManager.LoadScene(name);
	}
}

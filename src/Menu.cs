/*
 * Makes its rect match its anchors on Start, and turns open and close requests into the Animator
 * triggers "Open", "Close" and "CloseCompletely".
 */
using UnityEngine;

public class Menu : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<RectTransform>().offsetMax = new Vector2(0,0);
		GetComponent<RectTransform>().offsetMin = new Vector2(0,0);
	}

	public void open(){
		GetComponent<Animator>().SetTrigger("Open");
	}

	public void close(){
		GetComponent<Animator>().SetTrigger("Close");
	}

	public void close_completely(){
		GetComponent<Animator>().SetTrigger("CloseCompletely");
	}
}

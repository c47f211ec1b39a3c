/*
 * On start, fires the animator's Highlighted trigger, then fires the Normal trigger one second
 * later.
 */
using UnityEngine;

public class ButTriggerDelayer : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<Animator> ().SetTrigger ("Highlighted");
		Invoke ("reenable", 1f);
	}
	void reenable(){
		GetComponent<Animator> ().SetTrigger ("Normal");
	}

}

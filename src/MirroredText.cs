/*
 * Fires the Animator's "start" trigger when the object wakes.
 */
using UnityEngine;

public class MirroredText : MonoBehaviour {

	void Awake () {
		if(GlobalVariables.app_just_loaded){
			start_anim();
		}else{
			start_anim();
		}
	}

	void start_anim(){
		//Animate logo having an animator
		GetComponent<Animator>().SetTrigger("start");
	}
}

/*
 * Points this Canvas at the main camera as soon as the object wakes.
 */
using UnityEngine;

public class CavasCameraSetter : MonoBehaviour {

	void Awake(){
		GetComponent<Canvas> ().worldCamera = Camera.main;
	}
}

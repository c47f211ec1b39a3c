/*
 * Deactivates its own GameObject on wake when the saved premium_version flag is true.
 */
using UnityEngine;

public class PremiumButton : MonoBehaviour {

	void Awake(){
		if (ES2.Exists ("premium_version") && ES2.Load<bool> ("premium_version")) {
			gameObject.SetActive (false);
		}
	}
}

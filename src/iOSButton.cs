/*
 * Sets its GameObject inactive as soon as it wakes.
 */
using UnityEngine;

public class iOSButton : MonoBehaviour {

    private void Awake() {
        this.gameObject.SetActive(false);
    }
}

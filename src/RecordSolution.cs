/*
 * Deactivates its own GameObject in Start, so it is hidden from the first frame.
 */
using UnityEngine;

public class RecordSolution : MonoBehaviour {
	void Start () {
		this.gameObject.SetActive(false);
	}
}

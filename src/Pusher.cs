/*
 * A component that only stores a direction, pushDirection, set in the inspector.
 */
using UnityEngine;

public class Pusher : MonoBehaviour {
	
	public MoveDirection pushDirection;
	
}

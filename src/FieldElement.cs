/*
 * Holds a grid position, which Block reads and writes as it moves.
 */
using UnityEngine;

public class FieldElement : MonoBehaviour {

	public Vector2i pos;
}

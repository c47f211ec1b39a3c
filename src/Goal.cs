/*
 * On Awake, a Reverse goal's sprite is scaled to 0.8 and turned -45 degrees. The number sprite is
 * picked by blocksNeeded counted from one, so a value of 1 shows numbers[0].
 */
using UnityEngine;

public class Goal : MonoBehaviour {

	public Sprite[] numbers;
	public int blocksNeeded = 1;
	public BlockState state;

	public Transform main_sprite_transform;
	public SpriteRenderer number_sprite;

	void Awake () {
		if(state == BlockState.Reverse){
			main_sprite_transform.localScale = new Vector3(0.8f,0.8f,1);
			main_sprite_transform.localRotation = Quaternion.Euler(new Vector3(0,0,-45));
		}
		number_sprite.sprite = numbers[blocksNeeded-1];
	}
}

/*
 * Drives one block on the field: sliding it to a target cell, flipping it between Normal and
 * Reverse, merging stack counts and playing its destroy animation. Each of these ends by calling
 * the FieldManager's notifyMoveDone, either when the slide arrives or after a fixed delay, so
 * set_field_manager must run first. The FieldElement on the same object holds the block's grid
 * position; a slide updates it when it ends, and reset_block_pos restores it.
 */
using UnityEngine;
using System.Collections;

public class Block : MonoBehaviour {

	public BlockState block_state;
	public Vector2i placeToGo;
	public Vector2i start_pos;
	public Vector2i prev_pos = null;
	private float moveSpeed = 20f;
	private bool move = false;
	private FieldManager fieldManager;
	private Animator _animator;
	public Sprite[] number_sprites;
	public int amount_blocks_stacked = 1;

	public ParticleSystem particle_system;
	public SpriteRenderer block_sprite;
	public SpriteRenderer number_sprite;

	void Awake(){
		_animator=GetComponent<Animator> ();
		StartCoroutine(PlayOneShotInt ("initBlock", (int)block_state+1));
		change_number_sprite ();
	}

	public void set_field_manager(FieldManager fm){
		fieldManager = fm;
	}

	public void set_sorting_layer(int n){
		block_sprite.sortingOrder = n;
		number_sprite.sortingOrder = n + 1;
	}
	public void executeMove(){
		
		// With a null target the block stays put, and no notifyMoveDone call follows.
		if (placeToGo != null) {
			prev_pos = GetComponent<FieldElement> ().pos;
			move = true;

		}

	}


	public void reset_block_pos(){
		prev_pos = null;
		placeToGo = null;
		GetComponent<FieldElement> ().pos = start_pos;
		transform.position = fieldManager.getVector3ForPos (start_pos);
	}

	void start_moving(){
		move = true;
	}

	void Update () {

		if (move) {
			gameObject.transform.position = Vector3.MoveTowards (transform.position, fieldManager.getVector3ForPos(placeToGo), Time.deltaTime * moveSpeed);
			// MoveTowards returns the target exactly once the block is within one step of it, so
			// this equality check is reached. At 20 units per second and 60 fps, one step is about
			// 0.33 units.
			if (gameObject.transform.position == fieldManager.getVector3ForPos (placeToGo)) {
				move = false;
				GetComponent<FieldElement> ().pos = placeToGo;
				fieldManager.notifyMoveDone ();
			}
		}


	}


	/// <summary>
	/// Sets the animator integer, then puts it back to 0 after 0.1 seconds, so it acts as a one-off
	/// signal.
	/// </summary>
	IEnumerator PlayOneShotInt (string paramName, int value)
	{
		_animator.SetInteger(paramName, value);
		yield return new WaitForSeconds(0.1f);
		_animator.SetInteger(paramName, 0);
	}

	public IEnumerator PlayOneShot (string paramName) {
		
		GetComponent<Animator>().SetBool (paramName,true);
		yield return null;
		GetComponent<Animator>().SetBool (paramName,false);
	}

	public void startRotation(){
		
		if (block_state == BlockState.Normal) {
			block_state = BlockState.Reverse;
		} else {
			block_state = BlockState.Normal;
		}
		int n;
		if (block_state == BlockState.Reverse) {
			n = 2;
		} else {
			n = 1;
		}
		StartCoroutine(PlayOneShotInt ("rotate_to_state", n));
		Invoke ("rotationDone", 0.25f);
	}
	void rotationDone(){
		fieldManager.notifyMoveDone ();
	}


	/// <summary>
	/// The other stack's count is added at once, but the number sprite only changes 0.3 seconds
	/// later in merging_done. A count of 3 shows number_sprites[2].
	/// </summary>
	public void mergeWithInt(int otheramount){
		int i;
		if (block_state == BlockState.Normal) {
			i = 1;
		} else {
			i = 2;
		}
		amount_blocks_stacked += otheramount;
		StartCoroutine(PlayOneShotInt ("merge_to_state", i));
		Invoke ("merging_done", 0.3f);	
	}

	public void play_particle_system(){
		particle_system.Stop ();
		particle_system.Play ();
	}

	void merging_done(){
		fieldManager.notifyMoveDone ();
		change_number_sprite ();
	}

	void change_number_sprite(){
		transform.Find ("BlockNumber").GetComponent<SpriteRenderer> ().sprite = number_sprites[amount_blocks_stacked-1];
	}


	public void destroy_block(){
		if (block_state == BlockState.Reverse) {
			_animator.SetTrigger ("destroy_reverse");
		} else {
			_animator.SetTrigger ("destroy_normal");
		}
		Invoke ("delayed_destroy", 0.4f);
	}
	void delayed_destroy(){
		fieldManager.notifyMoveDone ();
		Destroy (gameObject);
	}

	public void setColor(Color color){
		gameObject.GetComponent<SpriteRenderer> ().color = color;


	}

	public Color getColor(){
		return gameObject.GetComponent<SpriteRenderer> ().color;
	}


}

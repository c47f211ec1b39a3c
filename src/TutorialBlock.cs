/*
 * A tutorial block that moves, rotates and merges on the field and tells the TutorialFieldManager
 * found by the Field tag when each action ends. A move glides the block toward placeToGo and sets
 * its FieldElement position on arrival, while rotations and merges report after fixed delays.
 * Animator integers are pulsed for 0.1 seconds, and amount_blocks_stacked selects the number
 * sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;


public class TutorialBlock : MonoBehaviour {
	
	public BlockState block_state;

	private float moveSpeed = 20f;
	public Vector2i placeToGo;
	
	private bool move = false;
	
	private TutorialFieldManager fieldManager;
	
	private Animator _animator;
	
	public int amount_blocks_stacked = 1;
	
	public Sprite[] number_sprites;
	
	public ParticleSystem particle_system;

	void Awake()
	{
		_animator = GetComponent<Animator>();
		// Sends the state's integer value plus one; for example, a state valued 0 sends 1, which
		// stays distinct from the 0 the coroutine resets to.
		StartCoroutine(PlayOneShotInt("initBlock", ((int) block_state)+1));
		
		change_number_sprite();
	}
	
	// Use this for initialization
	void Start () {
		fieldManager = GameObject.FindGameObjectWithTag("Field").GetComponent<TutorialFieldManager>();
	}
	
	public void executeMove ()
	{
		if (placeToGo != null) {
			move = true;
		}
	}
	
	void start_moving()
	{
		move = true;
	}
		
	// Update is called once per frame
	void Update () {
		if (move) {
			gameObject.transform.position = Vector3.MoveTowards(transform.position, fieldManager.getVector3ForPos(placeToGo), Time.deltaTime * moveSpeed);
						
			// MoveTowards returns the target itself once the remaining distance fits within one
			// step, so this check is eventually met.
			if (gameObject.transform.position == fieldManager.getVector3ForPos(placeToGo)) {
				move = false;
				GetComponent<FieldElement>().pos = placeToGo;
				fieldManager.notifyMoveDone();
			}
		}	
	}
	
	IEnumerator PlayOneShotInt (string paramName, int value) 
	{
   		_animator.SetInteger(paramName, value);
   		yield return new WaitForSeconds (0.1f);
   		_animator.SetInteger(paramName, 0);
	}
	
	public IEnumerator PlayOneShot (string paramName) 
	{
   		GetComponent<Animator>().SetBool(paramName, true);
   		yield return null;
   		GetComponent<Animator>().SetBool(paramName, false);
	}
	
	public void startRotation()
	{
		if (block_state == BlockState.Normal) {
			block_state = BlockState.Reverse;
		} else {
			block_state = BlockState.Normal;
		}
		
		int param;
		
		// The rotation code is taken from the state just switched to: 2 for Reverse and 1 for
		// Normal.
		if (block_state == BlockState.Reverse) {
			param = 2;
		} else {
			param = 1;
		}
					
		StartCoroutine(PlayOneShotInt("rotate_to_state", param));
		Invoke("rotationDone", 0.25f);
	}
	
	void rotationDone()
	{
		fieldManager.notifyMoveDone();
	}
	
	public void mergeWithInt(int otheramount)
	{
		int param;
		
		if (block_state == BlockState.Normal) {
			param = 1;
		} else {
			param = 2;
		}

		// For example, a block of 2 merging with one of 3 becomes 5 and shows number_sprites[4]
		// once merging_done runs.
		amount_blocks_stacked += otheramount;
		StartCoroutine(PlayOneShotInt("merge_to_state", param));
		Invoke ("merging_done", 0.3f);
	}
	
	public void play_particle_system()
	{
		// Stopping first restarts the effect from its beginning even while it is playing.
		particle_system.Stop();
		particle_system.Play();	
	}	

	void merging_done()
	{
		fieldManager.notifyMoveDone();
		change_number_sprite();
	}
	
	private void change_number_sprite()
	{
		// The count is 1-based and the array is 0-based, so number_sprites needs at least
		// amount_blocks_stacked entries.
		transform.Find("BlockNumber").GetComponent<SpriteRenderer>().sprite = number_sprites[amount_blocks_stacked-1];
	}
	
	public void destroy_block()
	{
		fieldManager.unregisterBlock(this.gameObject);
		Destroy(gameObject);
	}

	public void setColor(Color color)
	{
		gameObject.GetComponent<SpriteRenderer>().color = color;
	}
	
	public Color getColor()
	{
		return gameObject.GetComponent<SpriteRenderer>().color;
	}
	
}

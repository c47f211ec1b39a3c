/*
 * Adds up seconds in fixed-timestep ticks while not paused. get_seconds drops the fraction, so
 * 2.98 s reads as 2.
 */
using UnityEngine;

public class GameTimer : MonoBehaviour {

	private float _seconds = 0f;
	bool pause = false;
	
	void FixedUpdate () {
		if(!pause){
			_seconds+=Time.fixedDeltaTime;	
		}
		
	}

	public void pause_timer(){
		pause = true;
	}

	public void resume_timer(){
		pause = false;
	}

	public void restart_timer(){
		_seconds = 0;
		pause = false;
	}

	public int get_seconds(){
		return (int)_seconds;
	}
}

/*
 * Reads swipes every frame and passes a direction to the field only if it matches the next
 * scripted move, so the tutorial can only be played along its fixed solution. After each move
 * resolves, show_current_solution_step takes the next move off the list and shows it through the
 * SolutionManager hint.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialInputManager : MonoBehaviour {
    private TutorialFieldManager fieldManager;
    public SolutionManager solution_manager;
    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private Vector2 currentSwipe;
    /// <summary>
    /// Remaining scripted moves, consumed from index 0.
    /// </summary>
    private List<MoveDirection> solution_moves = new List<MoveDirection>();

	// Use this for initialization
	void Start () {
        // hardcoded solution moves!!!
        solution_moves.Add(MoveDirection.Down);
        solution_moves.Add(MoveDirection.Down);
        solution_moves.Add(MoveDirection.Down);
        solution_moves.Add(MoveDirection.Down);


        fieldManager = GameObject.FindWithTag ("Field").GetComponent<TutorialFieldManager> ();
	}
	
	// Update is called once per frame
	void Update () {
		Swipe ();
	}

	void Press() {
		if (Input.GetKeyDown (KeyCode.UpArrow)) {
			moveField(MoveDirection.Up);
		} else if (Input.GetKeyDown (KeyCode.DownArrow)) {
			moveField(MoveDirection.Down);
		} else if (Input.GetKeyDown (KeyCode.LeftArrow)) {
			moveField(MoveDirection.Left);
		} else if (Input.GetKeyDown (KeyCode.RightArrow)) {
			moveField(MoveDirection.Right);
		}
	}

	/// <summary>
	/// Uses the first touch only. The swipe vector is normalized, and a direction counts when the
	/// off-axis component lies strictly between -0.5 and 0.5, which is within 30 degrees of an
	/// axis. A swipe of (30,100) becomes about (0.29,0.96) and counts as Up; an exact diagonal
	/// counts as nothing.
	/// </summary>
	public void Swipe() {
		if (Input.touches.Length > 0) {
			Touch t = Input.GetTouch(0);
			if(t.phase == TouchPhase.Began) {
				firstPressPos = new Vector2 (t.position.x, t.position.y);
			}
			if(t.phase == TouchPhase.Ended && t.phase != TouchPhase.Canceled) {
				secondPressPos = new Vector2 (t.position.x, t.position.y);
				currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y );
				currentSwipe.Normalize();
				//swipe upwards
				if(currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f) {
					moveField(MoveDirection.Up);
					Debug.Log("up swipe");
				}
				//swipe down
				if(currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f) {
					moveField(MoveDirection.Down);
					Debug.Log("down swipe");
				}
				//swipe left
				if(currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) {
					moveField(MoveDirection.Left);
					Debug.Log("left swipe");
				}
				//swipe right
				if(currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) {
					moveField(MoveDirection.Right);
					Debug.Log("right swipe");
				}
			}
		}
	}

    /// <summary>
    /// Shows the move at the head of the list and removes it. Once the list is empty, nothing is
    /// shown.
    /// </summary>
    public void show_current_solution_step() {
        // If current solution step is possible check always lowest index of the list

        if (solution_moves.Count > 0) {
            this.solution_manager.set_move_direction(solution_moves[0]);
            // Now remove the direction
            this.solution_moves.RemoveAt(0);
        }
    }

    /// <summary>
    /// Only a direction equal to the current head of the list is accepted. The hint is set to idle
    /// before the field moves.
    /// </summary>
    void moveField(MoveDirection dir) {
        if(solution_moves.Count > 0 && dir == solution_moves[0]) {
            this.solution_manager.set_idle();
            fieldManager.moveField(dir);
        }
	}

    public void hide_solution() {
        this.solution_manager.gameObject.SetActive(false);
    }

}

/*
 * Keeps the tutorial board as a grid built from this object's children (rows, then cells) and
 * resolves each move. moveField gives every block a target, finalizeMoves resets targets that
 * leave the grid or land on an invisible cell and then starts the block moves, and notifyMoveDone
 * counts the reports. When the count reaches the block total, one round of turner rotations runs,
 * then merges of blocks that share a cell, each waiting again for the blocks involved. After that
 * input comes back and the goals are checked. blockMovesDone and first_rotation_done carry this
 * state between the callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class TutorialFieldManager : MonoBehaviour {
    private TutorialInputManager inputManager;
	private List<GameObject> blocks;
	private List<GameObject> goals;
	/// <summary>
	/// Indexed [row, column]. A cell holds its tile object, or the turner or black hole placed on
	/// it.
	/// </summary>
	private GameObject[,] elements; 
	private List<GameObject> blackHoles;
	/// <summary>
	/// Reports received in the current phase. It is preset to blocks.Count minus the number still
	/// expected, so that only those reports complete the phase.
	/// </summary>
	private int blockMovesDone;
	private int totalMoves;
	private int boardLength;
    /// <summary>
    /// Limits rotations to one round per move, so a block that is still on a turner after rotating
    /// is not rotated again in the same move.
    /// </summary>
    private bool first_rotation_done;
    private TutorialManager tutorial_manager;

    public GameObject tutorialblock1;
    public GameObject tutorialblock2;
	public GameObject tutorialgoal1;
    public GameObject tutorialgoal2;

    void Start () {
        tutorial_manager = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
		inputManager = GameObject.Find ("InputManager").GetComponent<TutorialInputManager>();
	}

	/// <summary>
	/// Rebuilds every list and resets the counters. This also runs a second time from DelayAwake.
	/// The grid size comes from the first row's child count, so every row must have that many
	/// cells, and a board with no rows fails at GetChild(0).
	/// </summary>
	void Awake() {
		blockMovesDone = 0;
		totalMoves = 0;
        int childs_rows = transform.childCount;
        int childs_cols = transform.GetChild(0).childCount;
		blocks = new List<GameObject> ();
        blocks.Clear();
        goals = new List<GameObject> ();
        goals.Clear();
        blackHoles = new List<GameObject>();
        elements = new GameObject[childs_rows, childs_cols];
		int i = 0;
		int j = 0;

        // fill blocks, goals and turners
        foreach (Transform row_transform in transform) {
			foreach (Transform col_transform in row_transform) {

                // Each cell holds the tile object unless a turner or black hole sits on it, in
                // which case that element replaces it so isOnRotatingField and isBlackHole find it.
                elements[i, j] = col_transform.gameObject;

                // Only a cell's first child is inspected.
                if(col_transform.childCount > 0) {
                    Transform current_child = col_transform.GetChild(0);

                    if(current_child.gameObject.GetComponent<TutorialBlock>()) {
                        current_child.GetComponent<FieldElement>().pos = new Vector2i(i, j);
                        blocks.Add(current_child.gameObject);
                    }
                    else if (current_child.gameObject.GetComponent<Goal>()) {
                        current_child.GetComponent<FieldElement>().pos = new Vector2i(i, j);
                        goals.Add(current_child.gameObject);
                    }
                    else if (current_child.gameObject.GetComponent<BlockTurner>()) {
                        current_child.GetComponent<FieldElement>().pos = new Vector2i(i, j);
                        elements[i, j] = current_child.gameObject;
                    }
                    else if (current_child.gameObject.GetComponent<BlackHole>()) {
                        current_child.GetComponent<FieldElement>().pos = new Vector2i(i, j);
                        elements[i, j] = current_child.gameObject;
                        blackHoles.Add(current_child.gameObject);
                    }
                }

                j++;
            }
			j = 0;
			i++;
		}
	}

    /// <summary>
    /// Replaces the first block and goal with the second pair, then rescans the board one frame
    /// later.
    /// </summary>
    public void init_second_tutorial() {
        Destroy(this.tutorialblock1);
        Destroy(this.tutorialgoal1);
        tutorialblock2.SetActive(true);
        tutorialgoal2.SetActive(true);

        StartCoroutine(this.DelayAwake());
    }

    IEnumerator DelayAwake() {
        // we have to wait one frame because else the FieldElement script of the destroied block might be executed as well
        yield return new WaitForEndOfFrame();

        this.Awake();
    }

    /// <summary>
    /// Disables input until notifyMoveDone finishes the whole move. Reverse blocks move the
    /// opposite way, and blocks in any other state keep whatever target they already had.
    /// </summary>
    public void moveField(MoveDirection dir) {
        tutorial_manager.acted();
        totalMoves++;
		foreach (GameObject block in blocks) {
            BlockState state = block.GetComponent<TutorialBlock>().block_state;
            switch (state) {
                case BlockState.Normal:
                    moveBlock(block, dir);
                    break;
                case BlockState.Reverse:
                    moveBlock(block, MoveDirectionUtils.reverse(dir));
                    break;
            }
		}
        this.inputManager.gameObject.SetActive(false);
		finalizeMoves ();
	}

	public void unregisterBlock(GameObject block) {
		blocks.Remove (block);
	}

	public void registerBlock(GameObject block) {
		blocks.Add (block);
	}

	/// <summary>
	/// Puts the element's parent (the cell's tile) back into the grid before destroying the
	/// element, so later lookups still find an object.
	/// </summary>
	public void removeElementAtPos(Vector2i pos) {
		GameObject element = elements[pos.x, pos.y];
		elements[pos.x, pos.y] = element.transform.parent.gameObject;
		GameObject.Destroy (element);
	}

	public GameObject getObjectAtPos(Vector2i pos) {
		return elements [pos.x, pos.y].gameObject;
	}

	/// <summary>
	/// Example with 3 blocks, one of them on a turner: the third report sets the counter to 0, one
	/// rotation starts, and the counter becomes 2, so one more report (from the rotating block)
	/// reopens the check. This time rotations are skipped and merges are tried instead.
	/// </summary>
	public void notifyMoveDone() {
		blockMovesDone++;
		if (blockMovesDone >= blocks.Count) {

			blockMovesDone = 0;
            int rotation_count = 0;

            if (!this.first_rotation_done) {
                rotation_count = check_rotations ();
			}

            if (rotation_count > 0 && !this.first_rotation_done) {
                this.first_rotation_done = true;
                this.blockMovesDone = blocks.Count - rotation_count;
            } else {
                int merged_count = mergeSameBlocks();
                if (merged_count > 0) {
                    this.blockMovesDone = blocks.Count - merged_count;
                } else {
                    // Cleared once nothing is left to rotate or merge, so the next move can rotate
                    // again.
                    this.first_rotation_done = false;
                    this.inputManager.gameObject.SetActive(true);
                    this.inputManager.show_current_solution_step();
                    checkWin ();
                }
			}
		}
	}

    /// <summary>
    /// Starts the rotation of each block whose cell holds a BlockTurner and returns how many
    /// started.
    /// </summary>
    int check_rotations() {
        int rotation_count = 0;
        for (int i = 0; i < blocks.Count; i++) {
            if (isOnRotatingField(blocks[i])) {
                rotation_count++;
                blocks[i].GetComponent<TutorialBlock>().startRotation ();
            }
        }
        return rotation_count;
    }

    bool isOnRotatingField(GameObject block) {
		if (getObjectAtPos (block.GetComponent<FieldElement>().pos).GetComponent<BlockTurner>() != null) {
            return true;
        } 
		return false;
	}

	/// <summary>
	/// Merges each pair of blocks that have the same position and state. The earlier block takes
	/// the later one's stack count, and the later block is destroyed. Each matching pair adds one
	/// to the count.
	/// </summary>
	int mergeSameBlocks() {
		int merge_count = 0;
		for (int i = 0; i < blocks.Count; i++) {
			for (int j = i + 1; j < blocks.Count; j++) {
				if (blocks[i].GetComponent<FieldElement>().pos == blocks[j].GetComponent<FieldElement>().pos && blocks[i].GetComponent<TutorialBlock>().block_state == blocks[j].GetComponent<TutorialBlock>().block_state) {
                    merge_count++;
					blocks[i].GetComponent<TutorialBlock>().mergeWithInt(blocks[j].GetComponent<TutorialBlock>().amount_blocks_stacked);
					blocks[j].GetComponent<TutorialBlock>().destroy_block();
				}
			}
		}

        return merge_count;
	}

	/// <summary>
	/// Won only if every goal is satisfied. With an empty goals list the loop is skipped and won
	/// runs at once.
	/// </summary>
	void checkWin() {
		foreach (GameObject goal in goals) {
			if (!goalCorrect (goal)) {
				return;
			}
		}
		won ();
	}

	/// <summary>
	/// A goal is met by a block on its cell whose stack count equals blocksNeeded and whose state
	/// matches the goal's state.
	/// </summary>
	bool goalCorrect(GameObject goal) {
		Vector2i block_pos;
		Vector2i goal_pos = goal.GetComponent<FieldElement> ().pos;
		foreach (GameObject block in blocks) {
			block_pos = block.GetComponent<FieldElement> ().pos;
			if (goal_pos == block_pos && goal.GetComponent<Goal>().blocksNeeded == block.GetComponent<TutorialBlock>().amount_blocks_stacked && goal.GetComponent<Goal>().state == block.GetComponent<TutorialBlock>().block_state) {
				return true;
			}
		}		
		return false;
	}

    public void fade_blocks() {
    }

    /// <summary>
    /// Plays every block's particles, keeps input off and hands over to the tutorial manager.
    /// </summary>
    void won() {
		foreach (GameObject block in blocks) {
			block.GetComponent<TutorialBlock> ().play_particle_system ();
		}
        this.inputManager.gameObject.SetActive(false);

        this.tutorial_manager.completed();

    }

	public Vector3 getVector3ForPos(Vector2i gridPos) {
		return elements [gridPos.x, gridPos.y].transform.position;
	}

	/// <summary>
	/// The target is the position plus the direction vector. A pusher on the target adds its push
	/// vector once, without chaining: at (2,1) moving by (1,0) onto a pusher of (0,1), the target
	/// becomes (3,2). A black hole sends the block to another black hole's position. Targets
	/// outside the grid are kept here and rejected later in finalizeMoves.
	/// </summary>
	void moveBlock(GameObject obj, MoveDirection dir) {
		Vector2i dirVec = MoveDirectionUtils.toVector2i (dir);
		Vector2i toGo = new Vector2i(obj.GetComponent<FieldElement>().pos.x + dirVec.x, obj.GetComponent<FieldElement>().pos.y + dirVec.y);
		if (isInField (toGo)) {
			if (isPusher (toGo)) {
				toGo += MoveDirectionUtils.toVector2i(elements[toGo.x, toGo.y].GetComponent<Pusher>().pushDirection);
			} else if (isBlackHole (toGo)) {
				toGo = getOtherBlackHole(toGo);
			}
		}
		obj.GetComponent<TutorialBlock> ().placeToGo = toGo;
	}

	bool isPusher(Vector2i pos) {
		if (elements[pos.x, pos.y].GetComponent<Pusher>() != null) {
			return true;
		}
		return false;
	}

	bool isInField(Vector2i pos) {
		if (pos.x >= 0 && pos.x < elements.GetLength(0) && pos.y >= 0 && pos.y < elements.GetLength(1)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the first black hole at a different position, or null when there is no other one.
	/// </summary>
	Vector2i getOtherBlackHole(Vector2i pos) {
		foreach (GameObject blackHole in blackHoles) {
			if (blackHole.GetComponent<FieldElement>().pos != pos) {
				return blackHole.GetComponent<FieldElement>().pos;
			}
		}
		return null;
	}

	bool isBlackHole(Vector2i pos) {
		if (elements[pos.x, pos.y].GetComponent<BlackHole>() != null) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each invalid target is reset to the block's own cell, and the scan then restarts from the
	/// first block, so each recursion level fixes one block. Moves start only after all targets
	/// pass. Two blocks may share a target; mergeSameBlocks handles that case afterwards.
	/// </summary>
	void finalizeMoves() {
		for (int i = 0; i < blocks.Count; i++) {
			if (!canGoHere(blocks[i])) {
				blocks[i].GetComponent<TutorialBlock>().placeToGo = blocks[i].GetComponent<FieldElement>().pos;
				finalizeMoves ();
				return;
			}
		}

		foreach (GameObject block in blocks) {
			block.GetComponent<TutorialBlock>().executeMove();
		}
	}

	/// <summary>
	/// A target is valid when it is inside the grid and the cell's SpriteRenderer alpha is not
	/// zero. Fully transparent cells therefore block movement.
	/// </summary>
	bool canGoHere(GameObject obj) {
		TutorialBlock block = obj.GetComponent<TutorialBlock> ();
		if (block.placeToGo.x >= 0 && block.placeToGo.x < elements.GetLength (0) && block.placeToGo.y >= 0 && block.placeToGo.y < elements.GetLength (1)) {
			GameObject g = elements [block.placeToGo.x, block.placeToGo.y];

            if(g.GetComponent<SpriteRenderer>().color.a == 0) {
                return false;
            }

            return true;
		}
		return false;
	}
}

/*
 * Runs the board of a sliding-block puzzle. Awake reads the tile grid from the child hierarchy.
 * Each player move gives every block a target cell, checks that target against the grid, then
 * starts the block moves. Each finished block action is counted in notifyMoveDone, and once every
 * block has reported, the board applies destroyers, then pushers, then turners, then merges. Each
 * of those that acts waits for its own round of reports before the chain goes on. Only when a pass
 * changes nothing is input turned back on, the observers told and the win checked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FieldManager : MonoBehaviour
{
    private InputManager inputManager;
    private List<GameObject> blocks;
    private List<GameObject> goals;
    /// <summary>
    /// Grid indexed [column, row]. A cell holds its tile, or the special element on that tile when
    /// there is one, so the isOn... checks can ask the cell object directly for its component.
    /// </summary>
    private GameObject[,] elements;
    private List<GameObject> blackHoles;
    private List<MovesObserver> moves_observer;
    /// <summary>
    /// Block actions reported since the last settled step; notifyMoveDone compares it with
    /// blocks.Count.
    /// </summary>
    private int blockMovesDone;
    private int totalMoves;
    private int boardLength;
    /// <summary>
    /// These flags let destroyers and turners act at most once per player move; they are cleared
    /// when the turn settles.
    /// </summary>
    private bool first_rotation_done;
    private bool first_destroyer_done;

    /// <summary>
    /// Next sorting value for a new block; each block takes two, so blocks stack in order of
    /// creation.
    /// </summary>
    private int sorting_counter;

    private GameManager game_manager;
    private SoundManager sound_manager;

    private void Start()
    {
        game_manager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        inputManager = GameObject.Find("InputManager").GetComponent<InputManager>();
        sound_manager = game_manager.sound_manager;
    }

    private void Awake()
    {
        // Children of this object are columns and their children are tiles, so the column count is
        // the child count and the row count is the tile count of the first column; every column
        // needs that many tiles. Example: 5 column objects of 4 tiles each give a 5 by 4 grid.
        int columnCount = transform.childCount;
        int rowCount = transform.GetChild(0).childCount;

        blocks = new List<GameObject>();
        goals = new List<GameObject>();
        blackHoles = new List<GameObject>();
        elements = new GameObject[columnCount, rowCount];

        int column = 0;
        int row = 0;


        foreach (Transform c in transform)
        {
            foreach (Transform tile in c)
            {
                // The tile is stored first; a special element found below it may overwrite this
                // cell.
                elements[column, row] = tile.gameObject;

                foreach (Transform element in tile.transform)
                {
                    if (element.gameObject.GetComponent<Block>())
                    {
                        element.gameObject.GetComponent<Block>().set_field_manager(this);

                        // Blocks and goals stay out of the grid and are tracked in lists with
                        // their position, since they share a cell with a tile or element.
                        element.GetComponent<FieldElement>().pos = new Vector2i(column, row);
                        blocks.Add(element.gameObject);

                        // With sorting_counter starting at 0, the first block gets 0, the second
                        // 2, and so on; start_pos is what reset_blocks goes back to.
                        element.gameObject.GetComponent<Block>().set_sorting_layer(sorting_counter);
                        element.gameObject.GetComponent<Block>().start_pos = new Vector2i(column, row);
                        sorting_counter += 2;
                    }
                    else if (element.gameObject.GetComponent<Goal>())
                    {
                        element.GetComponent<FieldElement>().pos = new Vector2i(column, row);
                        goals.Add(element.gameObject);
                    }
                    else if (element.gameObject.GetComponent<BlockTurner>())
                    {
                        element.GetComponent<FieldElement>().pos = new Vector2i(column, row);
                        // The element replaces the tile in the grid; if a tile has several such
                        // children, the last one handled wins.
                        elements[column, row] = element.gameObject;
                    }
                    else if (element.gameObject.GetComponent<Pusher>())
                    {
                        element.GetComponent<FieldElement>().pos = new Vector2i(column, row);
                        elements[column, row] = element.gameObject;
                    }
                    else if (element.gameObject.GetComponent<Destroyer>())
                    {
                        element.GetComponent<FieldElement>().pos = new Vector2i(column, row);
                        elements[column, row] = element.gameObject;
                    }
                    else if (element.gameObject.GetComponent<Multiplier>())
                    {
                        element.GetComponent<FieldElement>().pos = new Vector2i(column, row);
                        elements[column, row] = element.gameObject;
                    }
                }

                // row counts tiles within the column and restarts at 0 for the next column.
                row++;
            }
            row = 0;
            column++;
        }
    }

    // OBSERVER STUFF:
    public void add_observer(MovesObserver ob)
    {
        if (this.moves_observer == null)
        {
            moves_observer = new List<MovesObserver>();
        }
        moves_observer.Add(ob);
    }

    private void notify_observers()
    {
        // Called only once a turn has fully settled.
        foreach (var obs in moves_observer)
        {
            obs.all_moves_done();
        }

    }

    /// <summary>
    /// A player move: counts it and shows the new total. Each block gets a target one cell along
    /// dir, or against it when the block is reversed; blocks in other states get no new target
    /// here. Input stays off until notifyMoveDone lets the turn settle.
    /// </summary>
    public void moveField(MoveDirection dir)
    {
        totalMoves++;
        GameObject.FindWithTag("InGameCanvas").GetComponent<InGameCanvas>().setMovesCount(totalMoves);

        foreach (var block in blocks)
        {
            BlockState state = block.GetComponent<Block>().block_state;

            switch (state)
            {
                case BlockState.Normal:
                    moveBlock(block, dir);
                    break;
                case BlockState.Reverse:
                    moveBlock(block, MoveDirectionUtils.reverse(dir));
                    break;
            }
        }
        inputManager.gameObject.SetActive(false);

        // Targets outside the board or on hidden cells are cancelled here, before any block
        // actually moves.
        finalizeMoves();
    }

    public void registerBlock(GameObject block)
    {
        blocks.Add(block);
    }

    public void removeElementAtPos(Vector2i pos)
    {
        // Precondition: the cell holds an element that is a child of a tile, so after removal the
        // cell falls back to that tile.
        GameObject toRemove = elements[pos.x, pos.y];
        elements[pos.x, pos.y] = toRemove.transform.parent.gameObject;
        Destroy(toRemove);
    }

    public GameObject getObjectAtPos(Vector2i pos)
    {
        return elements[pos.x, pos.y].gameObject;
    }


    public void reset_blocks()
    {
        foreach (var block in blocks)
        {
            block.GetComponent<Block>().reset_block_pos();
        }
    }

    public void notifyMoveDone()
    {
        // Each call stands for one finished block action.
        blockMovesDone++;

        // Once every block has moved
        if (blockMovesDone >= blocks.Count)
        {
            // Reset before the checks, so a check that acts starts a fresh round of reports.
            blockMovesDone = 0;

            int destroy_done = 0;
            // Destroyed blocks leave the list inside check_destroyers.
            if (!first_destroyer_done)
            {
                destroy_done = check_destroyers();
            }
            if (destroy_done > 0 && !first_destroyer_done)
            {
                first_destroyer_done = true;
                // Setting the counter to blocks.Count minus destroy_done waits for destroy_done
                // more calls. Example: 4 blocks with 1 destroyed leave 3 in the list and the
                // counter at 2, so one more call resumes the chain.
                blockMovesDone = blocks.Count - destroy_done;
                return;
            }

            int push_count = check_pushers();
            if (push_count > 0)
            {
                // A push repeats the whole move step. The counter is already 0, so every block
                // must report again before turners and merges are looked at.
                finalizeMoves();
                return;
            }

            int rotateCount = 0;
            if (!first_rotation_done)
            {
                rotateCount = check_rotations();
            }
            if (rotateCount > 0 && !first_rotation_done)
            {
                first_rotation_done = true;
                // Waits for rotateCount more calls, one per turning block.
                blockMovesDone = blocks.Count - rotateCount;
                return;
            }

            int mergeCount = mergeSameBlocks();
            if (mergeCount > 0)
            {
                // Merged blocks are already gone from the list, so this waits for mergeCount more
                // calls.
                blockMovesDone = blocks.Count - mergeCount;
                return;
            }
            // The pass changed nothing, so the turn is over: the once-per-move flags are cleared
            // and input returns.
            first_rotation_done = false;
            first_destroyer_done = false;
            inputManager.gameObject.SetActive(true);
            notify_observers();
            checkWin();
        }
    }

    /// <summary>
    /// Clones each block standing on a multiplier into the cell that block came from (prev_pos),
    /// gives the clone its own sorting value and returns the number of clones. The clones are
    /// registered only after the loop, so the loop never reaches them.
    /// </summary>
    private int check_multiplier()
    {
        List<GameObject> clones = new List<GameObject>();
        for (int i = 0; i < blocks.Count; i++)
        {
            if (isOnMultiplierField(blocks[i]))
            {
                GameObject original = blocks[i];
                Block original_block = blocks[i].GetComponent<Block>();
                Transform clone_parent = elements[original_block.prev_pos.x, original_block.prev_pos.y].transform;

                GameObject clone_go = (GameObject)Instantiate(original, Vector3.zero, Quaternion.identity);
                Block clone_block = clone_go.GetComponent<Block>();
                clone_block.placeToGo = clone_block.prev_pos;
                clone_go.GetComponent<FieldElement>().pos = clone_block.prev_pos;

                clone_go.transform.SetParent(clone_parent);
                clone_go.transform.localPosition = Vector3.zero;
                clone_block.set_sorting_layer(sorting_counter);
                sorting_counter += 2;

                clones.Add(clone_go);
            }
        }
        foreach (var clone in clones)
        {
            registerBlock(clone);
        }
        return (clones.Count);
    }

    /// <summary>
    /// Reads the grid object at the block's cell, which Awake set to the special element when there
    /// is one; the other isOn... checks work the same way.
    /// </summary>
    private bool isOnMultiplierField(GameObject block)
    {
        if (getObjectAtPos(block.GetComponent<FieldElement>().pos).GetComponent<Multiplier>() != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Walks the list backwards so RemoveAt does not skip the next block. The sound plays once per
    /// pass, however many blocks are destroyed.
    /// </summary>
    private int check_destroyers()
    {
        int count = 0;

        for (int i = blocks.Count - 1; i >= 0; i--)
        {
            if (isOnDestroyerField(blocks[i]))
            {
                var temp = blocks[i];
                blocks.RemoveAt(i);
                temp.GetComponent<Block>().destroy_block();
                if (count == 0)
                {
                    sound_manager.destroy.Play();
                }
                count++;
            }
        }
        return (count);
    }

    private bool isOnDestroyerField(GameObject block)
    {
        if (getObjectAtPos(block.GetComponent<FieldElement>().pos).GetComponent<Destroyer>() != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gives each block on a pusher a target one cell in the pusher's direction. Only blocks whose
    /// new target is on the board and on a visible cell are counted, so the result tells
    /// notifyMoveDone whether a new move is due.
    /// </summary>
    private int check_pushers()
    {
        int count = 0;
        for (int i = 0; i < blocks.Count; i++)
        {
            if (isOnPusherField(blocks[i]))
            {
                MoveDirection pushDir = getObjectAtPos(blocks[i].GetComponent<FieldElement>().pos).GetComponent<Pusher>().pushDirection;
                moveBlock(blocks[i], pushDir);

                if (canGoHere(blocks[i]))
                {
                    count++;
                }
            }
        }
        return count;
    }

    private bool isOnPusherField(GameObject block)
    {
        if (getObjectAtPos(block.GetComponent<FieldElement>().pos).GetComponent<Pusher>() != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Starts rotation for every block on a turner and returns how many there are; the sound plays
    /// once.
    /// </summary>
    private int check_rotations()
    {
        int count = 0;
        for (int i = 0; i < blocks.Count; i++)
        {
            if (isOnRotatingField(blocks[i]))
            {
                blocks[i].GetComponent<Block>().startRotation();
                if (count == 0)
                {
                    sound_manager.rotation.Play();
                }
                count++;
            }
        }

        return count;
    }

    private bool isOnRotatingField(GameObject block)
    {
        if (getObjectAtPos(block.GetComponent<FieldElement>().pos).GetComponent<BlockTurner>() != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Compares every pair of blocks. Two blocks in the same cell and state merge: the one earlier
    /// in the list is removed and its stack amount goes to the later one's mergeWithInt.
    /// </summary>
    private int mergeSameBlocks()
    {
        int count = 0;
        for (int i = blocks.Count - 1; i >= 0; i--)
        {
            for (int j = i - 1; j >= 0; j--)
            {
                if (blocks[i].GetComponent<FieldElement>().pos == blocks[j].GetComponent<FieldElement>().pos
                    && blocks[i].GetComponent<Block>().block_state == blocks[j].GetComponent<Block>().block_state)
                {

                    GameObject blockToDestroy = blocks[j];

                    blocks.RemoveAt(j);
                    // Since j < i, removing j shifts the block at i down one place, and --i keeps
                    // i on the same block. Example: for blocks A, B, C with A and C together, i=2
                    // and j=0 remove A, C moves to index 1, and i becomes 1.
                    --i;

                    blocks[i].GetComponent<Block>().mergeWithInt(blockToDestroy.GetComponent<Block>().amount_blocks_stacked);
                    Destroy(blockToDestroy);
                    if (count == 0)
                    {
                        sound_manager.merge.Play();
                    }

                    count++;
                }
            }
        }
        return (count);
    }

    /// <summary>
    /// A win needs exactly as many blocks as goals, and every goal needs a block on its cell with
    /// the needed stack size and the same state. Example: 2 goals and 3 blocks never win, wherever
    /// the blocks stand.
    /// </summary>
    private void checkWin()
    {
        if (blocks.Count != goals.Count)
        {
            return;
        }
        foreach (var goal in goals)
        {
            if (!goalCorrect(goal))
            {
                return;
            }
        }
        won();
    }

    private bool goalCorrect(GameObject goal)
    {
        Vector2i goalPos = goal.GetComponent<FieldElement>().pos;
        Vector2i blockPos;
        foreach (var block in blocks)
        {
            blockPos = block.GetComponent<FieldElement>().pos;
            if (goalPos == blockPos && goal.GetComponent<Goal>().blocksNeeded == block.GetComponent<Block>().amount_blocks_stacked
                && goal.GetComponent<Goal>().state == block.GetComponent<Block>().block_state)
            {

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Turns input off and reports totalMoves to the game manager.
    /// </summary>
    private void won()
    {
        foreach (var block in blocks)
        {
            block.GetComponent<Block>().play_particle_system();
        }
        inputManager.gameObject.SetActive(false);
        sound_manager.success.Play();
        game_manager.won(totalMoves);
    }

    public Vector3 getVector3ForPos(Vector2i gridPos)
    {
        return elements[gridPos.x, gridPos.y].transform.position;
    }

    /// <summary>
    /// Only sets the target; the block moves when finalizeMoves calls executeMove. Example: pos
    /// (2,3) with direction vector (1,0) gives target (3,3).
    /// </summary>
    private void moveBlock(GameObject obj, MoveDirection dir)
    {
        Vector2i moveDir = MoveDirectionUtils.toVector2i(dir);
        Vector2i newPos = new Vector2i(obj.GetComponent<FieldElement>().pos.x + moveDir.x, obj.GetComponent<FieldElement>().pos.y + moveDir.y);
        obj.GetComponent<Block>().placeToGo = newPos;
    }

    private bool isPusher(Vector2i pos)
    {
        if (elements[pos.x, pos.y].GetComponent<Pusher>() != null)
        {
            return true;
        }
        return false;
    }

    private bool isInField(Vector2i pos)
    {
        if (pos.x >= 0 && pos.x < elements.GetLength(0)
            && pos.y >= 0 && pos.y < elements.GetLength(1))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the first black hole whose position differs from pos, or null if there is none.
    /// </summary>
    private Vector2i getOtherBlackHole(Vector2i pos)
    {
        foreach (var blackHole in blackHoles)
        {
            if (blackHole.GetComponent<FieldElement>().pos != pos)
            {
                return blackHole.GetComponent<FieldElement>().pos;
            }
        }
        return null;
    }

    private bool isBlackHole(Vector2i pos)
    {
        if (elements[pos.x, pos.y].GetComponent<BlackHole>() != null)
        {
            return true;
        }
        return false;

    }

    /// <summary>
    /// If any target is invalid, that block is told to stay put and the scan starts over. Each
    /// restart fixes one block, so there are at most blocks.Count restarts.
    /// </summary>
    private void finalizeMoves()
    {
        for (int i = 0; i < blocks.Count; i++)
        {
            if (!canGoHere(blocks[i]))
            {
                blocks[i].GetComponent<Block>().placeToGo = blocks[i].GetComponent<FieldElement>().pos;
                finalizeMoves();
                return;
            }
        }
        // Every block then executes its move, and the movement sound plays once if at least one
        // block changes cell.
        bool play_movement_sound = false;

        foreach (var block in blocks)
        {
            if (!play_movement_sound && block.GetComponent<FieldElement>().pos != block.GetComponent<Block>().placeToGo)
            {
                play_movement_sound = true;
            }
            block.GetComponent<Block>().executeMove();
        }
        
        if (play_movement_sound)
        {
            sound_manager.movement.Play();
        }

    }

    /// <summary>
    /// A target is valid when it lies inside the grid and its cell is not an EmptyField with a
    /// fully transparent sprite. Example: target (-1,0), or a cell holding an invisible empty tile,
    /// returns false.
    /// </summary>
    private bool canGoHere(GameObject obj)
    {
        Block block = obj.GetComponent<Block>();
        if (block.placeToGo.x >= 0 && block.placeToGo.x < elements.GetLength(0)
            && block.placeToGo.y >= 0 && block.placeToGo.y < elements.GetLength(1))
        {

            GameObject go_can_maybe_go = elements[block.placeToGo.x, block.placeToGo.y];
            if (go_can_maybe_go.GetComponent<EmptyField>() != null)
            {
                if (go_can_maybe_go.GetComponent<SpriteRenderer>().color.a == 0)
                {
                    return false;
                }
            }

            return true;
        }

        return false;

    }

}

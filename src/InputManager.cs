/*
 * Turns touch swipes into moves, passing each move to FieldManager.moveField. It can record the
 * moves a player makes into a Resources file tagged with the scene name. In solution mode it loads
 * that list and only lets the next expected move through. The following hint appears when the
 * field reports through all_moves_done that its moves have finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputManager : MonoBehaviour, MovesObserver {
	
	private FieldManager fieldManager;

	List<int> recorded_moves;
	List<int> solution_moves;
	bool record = false;

	GameManager game_manager;

	bool show_solution = false;

	void Start(){
		fieldManager = GameObject.FindWithTag("Field").GetComponent<FieldManager>();
		// Registering here is what gets all_moves_done called.
		fieldManager.add_observer(this);
	}

	void Update () {

		Swipe();
	
	}

	void Press() {
		if(Input.GetKeyDown(KeyCode.UpArrow)){
				
			move(MoveDirection.Up);

		}else if(Input.GetKeyDown(KeyCode.DownArrow)){

			move(MoveDirection.Down);

		}else if(Input.GetKeyDown(KeyCode.LeftArrow)){

			move(MoveDirection.Left);

		}else if(Input.GetKeyDown(KeyCode.RightArrow)){

			move(MoveDirection.Right);
		}
	}

	private Vector2 firstPressPos;
	private Vector2 secondPressPos;
	private Vector2 currentSwipe;

	/// <summary>
	/// The touch start and end points give a normalized direction. A side component within ±0.5
	/// means within 30 degrees of an axis. A swipe of (10, 100) becomes about (0.10, 0.99), which
	/// is Up. A diagonal like (0.71, 0.71) matches no direction and is ignored.
	/// </summary>
	public void Swipe()
	{
		if(Input.touches.Length > 0)
		{
			Touch t = Input.GetTouch(0);
			if(t.phase == TouchPhase.Began)
			{
				firstPressPos = new Vector2(t.position.x, t.position.y);
			}
			if (t.phase == TouchPhase.Ended)
			{
				secondPressPos = new Vector2(t.position.x, t.position.y);
				currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

				currentSwipe.Normalize();

				//UP
				if(currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f){
					move(MoveDirection.Up);
				}
				//DOWN
				if(currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f){
					move(MoveDirection.Down);
				}
				//LEFT
				if(currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f){
					move(MoveDirection.Left);
				}
				//RIGHT
				if(currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f){
					move(MoveDirection.Right);
				}
			}
		}
	}

	/// <summary>
	/// An empty list ends the hints in the idle pose. Otherwise the next expected move is shown.
	/// </summary>
	public void all_moves_done(){
		if(show_solution){
			if(solution_moves.Count == 0){
				game_manager.show_solution_idle();
			}else if(solution_moves.Count > 0){
				show_next_step();
			}
		}
	}

	//triggered by the menu when watching the video is over
	public void run_solution(){
		game_manager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		string scene_name = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

		if(ES2.Exists("solutions.bytes?savelocation=resources&tag=" + scene_name)){
			solution_moves = ES2.LoadList<int>("solutions.bytes?savelocation=resources&tag=" + scene_name);
		}else{
			return;
		}

		show_solution = true;

		show_next_step();
	}

	void show_next_step(){
		game_manager.show_solution_step((MoveDirection)solution_moves[0]);
	}

	/// <summary>
	/// The move is recorded before the solution check. In solution mode, a move other than the head
	/// of the list is dropped and the field does not move. A matching move removes the head and
	/// shows the idle pose, and the field then moves.
	/// </summary>
	void move(MoveDirection dir){
		if(record){
			recorded_moves.Add((int)dir);
		}

		if(show_solution && solution_moves.Count > 0){
			if(solution_moves[0] != (int)dir){
				return;
			}
			solution_moves.RemoveAt(0);
			game_manager.show_solution_idle();
		}

		fieldManager.moveField(dir);

	}

	public void start_recording(){
		// Each call starts a new list, so an earlier recording is discarded.
		recorded_moves = new List<int>();
		recorded_moves.Clear();
		record = true;
	}

	/// <summary>
	/// Does nothing if recording was not started. It writes under Application.dataPath/Resources
	/// with the scene name as tag, which is the tag run_solution reads.
	/// </summary>
	public void stop_recording(){
		if(!record){
			return;
		}
		record = false;
		string scene_name = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		ES2.Save<int>(recorded_moves,Application.dataPath + "/Resources/solutions.bytes?tag=" + scene_name);
	}

	public void print_moves(){
		string scene_name = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		if(ES2.Exists(Application.dataPath + "/Resources/solutions.bytes?tag=" + scene_name) == true){
			List<int> moves = ES2.LoadList<int>("solutions.bytes?savelocation=resources&tag=" + scene_name);
			string txt = string.Empty;
			foreach(int i in moves){
				txt += MoveDirectionUtils.toString2((MoveDirection)i) + " , ";
			}
			Debug.Log(txt);
		}else{
			Debug.Log("No solution available");
		}
		
	}
}

/*
 * Connects the in-game UI to the GameManager and SceneLoadingManager found by tag. Button handlers
 * forward to those managers, and setters write the level, moves and time into Text fields. As a
 * sound observer, it switches every sound button's sprite when sound is toggled. start_solution
 * resets the field, locks the side buttons and hands playback to InputManager. The hints come back
 * through show_solution_step and show_solution_idle.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// start_solution reaches MenuManager through GetComponent on this object, and this attribute keeps
/// that component present.
/// </summary>
[RequireComponent(typeof(MenuManager))]
public class InGameCanvas : MonoBehaviour,SoundObserver {
	private GameManager gameManager;

	public Text movesText;
	public Text time_text;
	public Text best_moves_text;
	public Text level_text;
	public Text game_time;

	public Button hint_button;
	public Button settings_button;
	public Button replay_button;

	public GameObject need_help_button;

	SceneLoadingManager loading_manager;

	public SolutionManager solution_manager;

	public SpriteSwitchButton[] sound_buttons;

	void Start () {
		gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
		loading_manager = GameObject.FindWithTag("LoadingManager").GetComponent<SceneLoadingManager>();
		// After this registration, state_changed gets each sound on/off change.
		gameManager.sound_manager.add_observer(this);

		//hide new text for help button
		need_help_button.GetComponent<Animator>().SetTrigger("hide");

		// On the scene at index 1, the flag is written once, only if it is not stored yet.
		if(loading_manager.index_for_current_scene() == 1 && !ES2.Exists("need_help_tutorial")){
			ES2.Save<bool>(true , "need_help_tutorial");
		}

	}

	public void set_level_index(int n){
		level_text.text = "Level " + n;
	}
	
	public void setMovesCount(int moves){
		movesText.text = string.Empty + moves;
	}

	public void set_time(string txt){
		time_text.text = txt;
	}

	public void Replay(){
		gameManager.replay();
	}

	public void ToLevelSelectionScene(){
		loading_manager.LoadScene("LevelSelectionScene");
	}

	public void buy_premium(){
		gameManager.buy_premium();
	}

	public void continue_pressed(){
		gameManager.continue_game();
	}

	public void pause_pressed(){
		gameManager.pause_game();
	}

	public void next_level_pressed(){
		gameManager.load_next_level();
	}

	/// <summary>
	/// Resets the blocks first, so the solution is played from the start position.
	/// </summary>
	public void start_solution(){

		GameObject.FindGameObjectWithTag("Field").GetComponent<FieldManager>().reset_blocks();

		GetComponent<MenuManager>().show_ingame_menu();

				//clean up
		hint_button.interactable = false;
		// These buttons stay disabled while the solution plays.
		settings_button.interactable = false;
		replay_button.interactable = false;
		need_help_button.SetActive(false);
		

		GameObject.Find("InputManager").GetComponent<InputManager>().run_solution();
	}

	public void show_solution_step(MoveDirection dir){
		solution_manager.set_move_direction(dir);
	}

	public void state_changed(bool sound_enabled){
		update_sound_buttons(sound_enabled);
	}

	void update_sound_buttons(bool sound_enabled){
		foreach(SpriteSwitchButton button in sound_buttons){
			button.set_sprite(sound_enabled);
		}
	}

	public void watch_video(){
		gameManager.watch_solution_ad();
	}

	//button pressed
	public void mute_audio(){
		gameManager.sound_manager.switch_mixer_muted(gameManager.sound_manager.ingame_mixer);
	}

	public void show_solution_idle(){
		solution_manager.set_idle();
	}
	
}

using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using ChartboostSDK;
using UnityEngine.UI.Extensions;

/// <summary>
/// Drives the level page scroller: fills each page from the save data, animates stars and unlocks
/// pages by video or purchase.
/// </summary>
public class LevelsContent : MonoBehaviour, ChartBoostListener,PurchaserListener {
	
	GameSaver game_saver;
	HorizontalScrollSnap hor_scroll_snap;
	SceneLoadingManager loading_manager;
	AdManager _ad_manager;
	CompleteProject.Purchaser _purchaser;

	//member variables
	bool start_finished = false;

	//UI - elements
	public Text levels_text;
	public Text stars_text_page;
	public Text stars_text_total;

	public GameObject level_info_container;
	public GameObject levels_text_container;

	//the page background
	public Background bg_manager;

	private bool did_complete_reward_video = false;

	public AudioSource button_click;

	//needed for the unlock page after video ad is completed
	int saved_unlock_page = 0;

	void Awake(){
		_ad_manager = GetComponent<AdManager>();
		_purchaser = GetComponent<CompleteProject.Purchaser>();
		
		game_saver = GameSaver.instance;
	}

	void Start () {
		
		_purchaser.add_observer(this);

		_ad_manager.chache_rewardVideo();
		_ad_manager.add_Reward_observer(this);

		//load the first page of buttons.
		//It will invoke loading of all other pages
		transform.GetChild(0).GetChild(0).GetComponent<PageManager>().show_buttons();

		loading_manager = GameObject.Find("LoadingManager").GetComponent<SceneLoadingManager>();

		hor_scroll_snap = GetComponent<HorizontalScrollSnap>();

		// The total is recomputed only here, so unlocks made later do not update this text until
		// the scene reloads.
		stars_text_total.text = "Total " + game_saver.get_total_stars() + "/" + game_saver.available_stars();
	}

	void Update () {
		//this was done for bug which was not showing the rigth stars in the page
		//after Start, because the for loop for copying values was not executed
		//in Start (WHY?)
		if (!start_finished) {
			start_finished = true;
			AfterStart();
		}
	}

	void AfterStart () {
		// Show all pages (needed for the animation of where the player ends)
		load_all_pages();

		//directly load level with page when coming from level manager
		//GlobalVariables.LEVELMANAGER_load_level is used to transfer this value
		//we are coming from level complete menu
		if(GlobalVariables.LEVELMANAGER_load_level == -2){
			// The last screen is the end page, so the last real level page is one before it.
			int end = hor_scroll_snap._screens - 1;
			//open previous page if we are on the last page
			hor_scroll_snap.go_to_screen_immediate(end - 1);
			animate_stars_at_page(end-1);
			StartCoroutine(invoke_panel_switch(end));
			GlobalVariables.LEVELMANAGER_load_level = -1;

		}else if(GlobalVariables.LEVELMANAGER_load_level != -1){

			//we essentially restarted the game, so cache a video
			//as we dont know, when the level manager is loaded
			_ad_manager.chache_rewardVideo();

			//advance saved level to current level saved in level manager (used for replay)
			game_saver.set_level_unlockable(GlobalVariables.LEVELMANAGER_load_level);

			// Six levels per page, so level 13 lands on page 2.
			int page = GlobalVariables.LEVELMANAGER_load_level / 6;

			// Starts one page back so the coroutine below can animate the move onto the level's
			// page; for page 0 this passes -1.
			hor_scroll_snap.go_to_screen_immediate(page-1);
			animate_stars_at_page(page-1);

			// Only the first three pages are unlocked automatically here; later pages keep their
			// stored state.
			if(page < 3){
				unlock_page(page);
			}
			load_page(page);

			StartCoroutine(invoke_panel_switch(page));
			GlobalVariables.LEVELMANAGER_load_level = -1;
		}else{
			//normal launching of game without loading a new level
			//beforehand. (happens, when we launch game for
			//the first time)
			int last_level = game_saver.last_playable_level();
			
			// last_playable_level can be -1, which gives page 0 through integer division.
			hor_scroll_snap.go_to_screen_immediate(last_level / 6);
		}
	}

	public void purchase_completed(){
		Debug.Log("completed, reloading pages");
		load_all_pages();
	}

	public void purchase_failed(){

	}

	//watching video complete
	public void reward_video_finished (){
		did_complete_reward_video = true;
	}

	//video closed, triggered at the end anyway
	public void reward_video_closed (){
		// The close callback comes whether or not the video was watched to the end, so the page
		// unlocks only after the finished callback set the flag.
		if(!did_complete_reward_video){return;}
		Debug.Log("unlock");
		did_complete_reward_video = false;
		unlock_page(saved_unlock_page);
		load_page(saved_unlock_page);
		
		switched_to_page(saved_unlock_page);
	}

	void unlock_page(int page){
		//unlock 0 - 5
		game_saver.unlock_levels(page * 6 , page * 6 + 5);
		//set the first level of the page playable
		game_saver.make_level_playable(page * 6);
	}

	public void unlock_with_video_watch(){

		// Saved because the page to unlock is needed later in the close callback, after the player
		// may have scrolled.
		saved_unlock_page = hor_scroll_snap.CurrentScreen();
		bool result = _ad_manager.show_reward_video();

		//show a native alert when no internet connection is available
		if(!result){
			new MobileNativeMessage("No network", "No internet connection. Can not load video");
		}
		
	}

	public void unlock_buying_all(){
		_purchaser.BuyPremiumVersion();	
	}

	//used to switch page in a coroutine because immediate switch wont
	//work right in start method
	IEnumerator invoke_panel_switch(int page){
		yield return new WaitForSeconds(1);
		
		hor_scroll_snap.go_to_screen(page);
	}

	//called by UI when panel animation has finished
	public void switched_to_page(int page){
		
		//at the end of the pages no need to animate
		if(page >= hor_scroll_snap._screens - 1){
			set_ui_for_end_page();
			return;
		}

		//set the background before the animation hides the
		//buttons
		bg_manager.set_color(page);

		//get the last playable button and color it with an animation
		//if it is on this page
		int last_playable_level = game_saver.last_playable_level();

		animate_stars_at_page(page);

		if(last_playable_level >= page * 6 && last_playable_level <= page*6+5){
			animate_last_button_playable(last_playable_level);
		}

		set_ui_for_page(page);
	}

	void set_ui_for_end_page(){
		level_info_container.SetActive(false);
		levels_text_container.SetActive(false);
	}

	void set_ui_for_page(int page){
		int from_level = page * 6;
		int to_level = page * 6 + 5;

		//set different ui size if page is locked
		if(game_saver.state_at_level(from_level) == LevelState.UNLOCKABLE ||
		  game_saver.state_at_level(from_level) == LevelState.NOT_PLAYABLE){
			levels_text_container.SetActive(true);
			level_info_container.SetActive(false);
		}else{
			level_info_container.SetActive(true);
			levels_text_container.SetActive(true);
		}

		levels_text.text = "Levels " + (from_level+1) + "-" + (to_level+1);
		// A page has six levels with up to three stars each, hence 18.
		stars_text_page.text = string.Empty + game_saver.stars_for_range(from_level,to_level) + "/" + 18;
	}

	void animate_last_button_playable(int level){
		int panel = level / 6;
		level %= 6;
		// Assumes the hierarchy content, page, button grid, button, with six buttons per grid.
		Transform lvlBUT = transform.GetChild(0).GetChild(panel).GetChild(0).GetChild(level);
		lvlBUT.GetComponent<LevelButton>().animate_last_button();
	}

	void animate_stars_at_page(int page){
		//set last level beaten and load stars if unlocked
		Transform parent = transform.GetChild(0).GetChild(page).GetChild(0);
		int counter = page * 6;
		foreach(Transform but in parent){
			but.GetComponent<LevelButton>().load_stars(game_saver.stars_at_level(counter));
			counter++;
		}
	}

	void load_all_pages(){
		//only load the ones before the start screen
		for(int i = 0 ; i < hor_scroll_snap._screens - 1 ; i++){
			load_page(i);
		}
	}

	void load_page(int page_number){
		
		Transform panel = transform.GetChild(0).GetChild(page_number).GetChild(0);
		
		PageManager manager = panel.parent.GetComponent<PageManager>();
		
		LevelState state = game_saver.state_at_level(page_number * 6);

		if(state == LevelState.LOCKED){
			manager.show_locked();
			return;
		}else if(state == LevelState.UNLOCKABLE){
			manager.show_unlockable();
			return;
		}
		
		//we only get here is panel is already unlocked
		manager.show_locked();

		int level_count = page_number * 6;
		
		foreach(Transform but in panel){

			LevelButton lb = but.GetComponent<LevelButton>();
			lb.init_with_number(level_count + 1);
			if(game_saver.state_at_level(level_count) == LevelState.NOT_PLAYABLE){
				but.GetComponent<Button>().interactable = false;
			}else{
				but.GetComponent<Button>().interactable = true;
			}

			// Copied into a local so each lambda keeps its own level rather than the final value
			// of the counter.
			int local_counter = level_count;
			but.GetComponent<Button>().onClick.RemoveAllListeners();
			but.GetComponent<Button>().onClick.AddListener(() => {button_load_level(local_counter);});

			level_count++;
		}

		//enable the buttons when they are set up
		manager.show_buttons();
	}

	//called when any level button in the UI is pressed
	void button_load_level(int level){

		button_click.Play();

		//load the scene in the SceneLoadingManager		
		loading_manager.LoadSceneLevel(level);

	}
}

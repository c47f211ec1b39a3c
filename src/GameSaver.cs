/*
 * Keeps per-level progress (state and moves) and per-level star limits in two int tables, stored
 * with ES2. Progress is saved under the key "user_data". The star limits are saved in a Resources
 * file. Every level number passes through key(), which maps it to a table row using
 * SceneLoadingManager.scene_order_static. The single instance loads or creates both tables in
 * Awake, and it resizes stored tables to amount_levels rows. Each setter writes the whole progress
 * table back at once, and quitting writes it again.
 */
using UnityEngine;

public class GameSaver : MonoBehaviour{
	/// <summary>
	/// The one live copy. Awake sets it, or the instance getter finds or creates it.
	/// </summary>
	private static GameSaver _instance;

	//first row is all save game data, second row is resource data
	public int[, ] user_data;
	/// <summary>
	/// Uses the same row order as user_data. The dirs.MIN_MOVES_2 and dirs.MIN_MOVES_3 columns hold
	/// the move limits for two and three stars.
	/// </summary>
	public int[, ] resource_data;
	string resources_path;

	/// <summary>
	/// Both tables are built or resized to this many rows.
	/// </summary>
	int amount_levels = 42;

	/// <summary>
	/// Reports whether an instance exists, without creating one the way instance does.
	/// </summary>
	public static bool isActive{
		get{
			return _instance != null;
		}
	}
		
	/// <summary>
	/// Searches the scene first, then builds a persistent GameObject. AddComponent runs Awake at
	/// once, so both tables are loaded before the getter returns.
	/// </summary>
	public static GameSaver instance {
		get {
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(GameSaver)) as GameSaver;
				
				if (_instance == null) {
					GameObject go = new GameObject("GameSaver");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<GameSaver>();
				}
			}
			return _instance;
		}
	}

	void Awake(){
		// A scene loaded again brings its own copy; the live instance stays the only one.
		if(_instance != null && _instance != this){
			Destroy(this);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(this);

		// A first run gets default progress. Otherwise the stored table is read and resized if its
		// row count differs.
		if(ES2.Exists("user_data") == false){
			create_save_data();
		}else{
			load_game_data();
		}

		load_resource_data();

	}

	public int levels_count(){
		return amount_levels;
	}

	public void save_moves_at_level(int level,int moves){
		// The count is stored as given, with no comparison to the earlier one.
		user_data[key(level),(int)dirs.MOVES] = moves;
		save();
	}

	//used for replaying a level, where the scene has 
	//to be loaded any way
	public int last_playable_level(){
		int level = 0;
		for(int i = 0; i < user_data.GetLength(0) ; i++){
			if(state_at_level(i) != LevelState.PLAYABLE){
				return level - 1;
			}
			level++;
		}

		return amount_levels - 1;
	}

	public int available_stars(){
		// Three stars per row, so 42 rows give 126.
		return user_data.GetLength(0) * 3;
	}

	public void set_level_playable(int level){
		user_data[key(level),(int)dirs.STATE] = (int)LevelState.PLAYABLE;
		save();
	}

	public void set_level_unlockable(int level){
		user_data[key(level),(int)dirs.STATE] = (int)LevelState.UNLOCKABLE;
		save();
	}

	void create_resource_data(){
		// With both limits at 0, any non-zero move count earns one star in
		// stars_for_moves_at_level.
		resource_data = new int[amount_levels,2];
		for(int i = 0; i < resource_data.GetLength(0);i++){
			for(int j = 0; j < resource_data.GetLength(1) ; j++){
				resource_data[i,j] = 0;
			}
		}
		ES2.Save2DArray<int>(resource_data,Application.dataPath + "/Resources/resource_data.bytes");
	}

	void load_resource_data(){
		// Read from the Resources location, and written back under Application.dataPath/Resources.
		int[,] transfer = ES2.Load2DArray<int>("resource_data.bytes?savelocation=resources");

		//if we have as many entries as required, we do not need to overwrite
		//with 0
		if(transfer.GetLength(0) == amount_levels){
			resource_data = transfer;
		}else{

			create_resource_data();

			// Copies only the rows both tables share. A 36-row file keeps rows 0-35 and leaves
			// rows 36-41 at 0. A 50-row file is cut down to 42 rows.
			int iterator = transfer.GetLength(0) < resource_data.GetLength(0) ? transfer.GetLength(0) : resource_data.GetLength(0);

			for(int i = 0; i < iterator ; i++){
				for(int j = 0; j < transfer.GetLength(1) ; j++){
					resource_data[i,j] = transfer[i,j];
				}
			}
			ES2.Save2DArray<int>(resource_data,Application.dataPath + "/Resources/resource_data.bytes");
		}


	}

	void load_game_data(){
		//load data from stored file
		int[,] transfer = ES2.Load2DArray<int>("user_data");

		//if we have as many entries as required, we do not need to overwrite
		//then
		if(transfer.GetLength(0) == amount_levels){
			user_data = transfer;
		}else{

			create_save_data();

			// Works the same way for progress. With 36 stored rows, rows 0-35 keep their data,
			// rows 36-41 keep the defaults from create_save_data, and the merged table is saved.
			int iterator = transfer.GetLength(0) < user_data.GetLength(0) ? transfer.GetLength(0) : user_data.GetLength(0);

			for(int i = 0; i < iterator ; i++){
				for(int j = 0; j < transfer.GetLength(1) ; j++){
					user_data[i,j] = transfer[i,j];
				}
			}
			ES2.Save2DArray<int>(user_data,"user_data");
		}
	}


	/// <summary>
	/// Every row starts LOCKED with 0 moves. unlock_levels then makes levels 0-5 NOT_PLAYABLE and
	/// saves. Level 0 is made PLAYABLE before the final save.
	/// </summary>
	void create_save_data(){
		user_data = new int[amount_levels,2];
		for(int i = 0; i < user_data.GetLength(0);i++){
			user_data[i,(int)dirs.STATE] = (int)LevelState.LOCKED;
			user_data[i,(int)dirs.MOVES] = 0;
		}
		unlock_levels(0,5);
		user_data[key(0),(int)dirs.STATE] = (int)LevelState.PLAYABLE;
		ES2.Save2DArray<int>(user_data,"user_data");
	}

	public void unlock_all_leves(){
		unlock_levels(0,user_data.GetLength(0)-1);
		set_first_levels_playable_if_unlocked();
	}

	/// <summary>
	///  unlocks all levels at the given page. Does not set the first of each page to playable
	/// </summary>
	public void unlock_levels(int start_level,int end_level){
		// Both bounds are inclusive, so (0,5) covers six levels. A level that is PLAYABLE or
		// NOT_PLAYABLE is left alone, so an open level is never sent back. Every other state
		// becomes NOT_PLAYABLE.
		for(int i = start_level;i<=end_level;i++){
			LevelState state = (LevelState)user_data[key(i),(int)dirs.STATE];

			if(state == LevelState.PLAYABLE || state == LevelState.NOT_PLAYABLE){
				continue;
			}

			user_data[key(i),(int)dirs.STATE] = (int)LevelState.NOT_PLAYABLE;

		}
		save();
	}

	//this is the meath part which will determin the amount stars
	//a player gets per level.
	public int stars_for_moves_at_level(int level,int moves){

		int key = this.key(level);

		if(key == -1){return 0;}

		int min_moves_2 = resource_data[key,(int)dirs.MIN_MOVES_2];
		int min_moves_3 = resource_data[key,(int)dirs.MIN_MOVES_3];

		if(moves == 0) return 0;
		if(moves <= min_moves_3) return 3;
		if(moves <= min_moves_2) return 2;

		return 1;
	}
		
	
	public void make_level_playable(int level){
		user_data[key(level),(int)dirs.STATE] = (int)LevelState.PLAYABLE;
		save();
	}

	public int stars_at_level(int level){
		int moves = moves_at_level(level);
		return stars_for_moves_at_level(level,moves);
	}

	public int moves_at_level(int level){
		int key = this.key(level);

		if(key == -1){return 0;}

		return user_data[key,(int)dirs.MOVES];
	}


	public void print_star_info(int level){
		Debug.Log( resource_data[key(level),(int)dirs.MIN_MOVES_2] + "," + resource_data[key(level),(int)dirs.MIN_MOVES_3]);
	}

	public void print_level_states(){

		string state = string.Empty;

		for(int i = 0 ; i < user_data.GetLength(0) ; i++){
			state += user_data[key(i),(int)dirs.STATE] + " ";
		}

		Debug.Log(state);
	}

	int key(int level){
		// A level at or past the end of the scene order list falls back to row 0.
		if(SceneLoadingManager.scene_order_static.Count <= level){
			return 0;
		}
		return SceneLoadingManager.scene_order_static[level];
	}

	public void set_first_levels_playable_if_unlocked(){
		// Steps by 6, so only levels 0, 6, 12 and so on are checked, and only NOT_PLAYABLE ones
		// become PLAYABLE.
		for(int i = 0 ; i < user_data.GetLength(0) ; i += 6){
			if(state_at_level(i) == LevelState.NOT_PLAYABLE){
				user_data[key(i),(int)dirs.STATE] = (int)LevelState.PLAYABLE;
			}
		}
		save();
	}

	public LevelState state_at_level(int level){
		int key = this.key(level);

		if(key == -1){return LevelState.LOCKED;}

		return (LevelState)user_data[key,(int)dirs.STATE];
	}

	public void save_moves_needed(int level,int two_stars,int three_stars){

		// Written to the Resources file, so the thresholds hold at the next start.
		resource_data[key(level),(int)dirs.MIN_MOVES_2] = two_stars;
		resource_data[key(level),(int)dirs.MIN_MOVES_3] = three_stars;
		ES2.Save2DArray<int>(resource_data,Application.dataPath + "/Resources/resource_data.bytes");
	}

	/// <summary>
	/// Both bounds are inclusive, so (0,5) adds up six levels.
	/// </summary>
	public int stars_for_range(int start_level,int end_level){
		int stars = 0;

		for(int i = start_level; i <= end_level ; i++){
			stars += stars_at_level(i);
		}

		return stars;
	}

	public int get_total_stars(){
		int stars = 0;

		for(int i = 0; i < user_data.GetLength(0) ; i++){
			stars += stars_at_level(i);
		}

		return stars;
	}

	void save(){
		ES2.Save2DArray<int>(user_data,"user_data");
	}

	/// <summary>
	/// A last write of progress when the app quits.
	/// </summary>
	void OnApplicationQuit(){
		save();
	}

}

/*
 * Controls one level scene. On Start it stops menu music, starts the level timer, restores field
 * opacity, shows the level and best moves, counts the start for ads, and runs the clock and
 * help-button coroutines. The board reports a win here; the win saves the best move count, unlocks
 * the next level and opens the end screen after a short delay. This class also handles the
 * purchase and rewarded-video callbacks and the pause and solution menus. It fades the field
 * materials through one shared coroutine slot.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using CompleteProject;

public class GameManager : MonoBehaviour, ChartBoostListener, PurchaserListener
{

    public Material[] field_materials;
    private InGameCanvas inGame_canvas;
    private GameTimer timer;
    private GameSaver game_saver;
    private int level_index;
    /// <summary>
    /// Move thresholds for two and three stars, written to the save data by save_star_info.
    /// </summary>
    public int two_star;
    public int three_star;
    public SoundManager sound_manager;
    public AdManager ad_manager;
    public Purchaser purchaser;
    /// <summary>
    /// The running fade, kept so the next fade can stop it; otherwise two fades would change the
    /// same alpha at once.
    /// </summary>
    private IEnumerator fade_coroutine;
    /// <summary>
    /// Set when a rewarded video finishes and read when it closes.
    /// </summary>
    private bool reward_watched;

    void Awake()
    {
        game_saver = GameSaver.instance;
    }

    // Use this for initialization
    private void Start()
    {
        if (Music.Instance != null)
        {
            Music.Instance.stop();
        }
        timer = GetComponent<GameTimer>();
        timer.restart_timer();
        inGame_canvas = GameObject.FindWithTag("InGameCanvas").GetComponent<InGameCanvas>();
        purchaser.add_observer(this);
        ad_manager.add_Reward_observer(this);

        // Restores full opacity on every field material, so the field starts visible whatever
        // alpha an earlier fade left.
        foreach(var m in field_materials){
            Color tmp = m.color;
            tmp.a = 1;
            m.color = tmp;
        }

        level_index = FindObjectOfType<SceneLoadingManager>().index_for_current_scene();

        init_UI();

        check_ad();
        
        StartCoroutine(time_fetcher());
        StartCoroutine(help_invoker());
    }


    private void check_ad()
    {
        ad_manager.chache_intersitial();

        // Counts level starts across scenes, replays included; every sixth one (6, 12, 18...) asks
        // for an interstitial.
        GlobalVariables.amount_replayed++;
        if(GlobalVariables.amount_replayed % 6 == 0)
        {
            // NOTE: The admanager class decides with the probability
            ad_manager.load_interstitial();
        }
    }

    private void init_UI(){
        // Shown 1-based; a best of 0 means no record yet and is shown as "-".
        inGame_canvas.set_level_index(level_index + 1);

        int best_moves = game_saver.moves_at_level(level_index);

        if(best_moves == 0){
            inGame_canvas.best_moves_text.text = "Best: -";
        }else{
            inGame_canvas.best_moves_text.text = "Best: " + best_moves;
        }
    }

	private void OnApplicationQuit(){

	}

    public void purchase_completed(){


        // Turns the ad manager off and returns to level selection.
        ad_manager.enabled = false;
        SceneLoadingManager sceneloader = GameObject.FindGameObjectWithTag("LoadingManager").GetComponent<SceneLoadingManager>();
        sceneloader.LoadScene("LevelSelectionScene");
    }

    public void purchase_failed(){
        
    }

    public void reward_video_finished(){
        reward_watched = true;
    }

    public void reward_video_closed(){
        // The solution starts only if the video finished before it closed, and clearing the flag
        // means it is used once.
        if(reward_watched){
            reward_watched = false;
            inGame_canvas.start_solution();
        }
    }

    public void watch_solution_ad(){
        bool success = ad_manager.show_reward_video();
        if(!success){
            new MobileNativeMessage("No network", "No internet connection. Can not load video");
        }
    }

    /// <summary>
    /// Loops forever: the help button shows after 15 s and hides 8 s later, so it reappears every
    /// 23 s.
    /// </summary>
    IEnumerator help_invoker()
    {
        while (true)
        {
            yield return new WaitForSeconds(15);
            inGame_canvas.need_help_button.GetComponent<Animator>().SetTrigger("show");
            yield return new WaitForSeconds(8);
            inGame_canvas.need_help_button.GetComponent<Animator>().SetTrigger("hide");
        }
    }

    /// <summary>
    /// Refreshes the clock once a second as m:ss. Example: 65 seconds gives minutes 1, seconds 5
    /// and the text "1:05".
    /// </summary>
    IEnumerator time_fetcher(){
        int seconds = 0;
        int minutes = 0;
        while (true){
            seconds = timer.get_seconds();
            minutes = seconds / 60;
            seconds = (int) (seconds % 60f);

            string sc_txt;
            if(seconds < 10)
            {
                sc_txt = "0" + seconds;
            }else
            {
                sc_txt = seconds + string.Empty;
            }

            inGame_canvas.set_time(string.Empty + minutes + ":" + sc_txt);
            yield return new WaitForSeconds(1);
        }
    }

    // NOTE: Method used for komplettversion button
    public void buy_premium(){
        purchaser.BuyPremiumVersion();
    }

    public void save_star_info()
    {
        game_saver.save_moves_needed(level_index, two_star, three_star);
    }

    public void print_star_info()
    {
        game_saver.print_star_info(level_index);
    }

    private void start_game()
    {
        timer.restart_timer();
    }

    public void won(int moves)
    {
        // Called by the board when the level is won.
        timer.pause_timer();

        bool increased = false;

        int save_amount = game_saver.moves_at_level(level_index);

        // A stored 0 means no record, so any result is saved then; otherwise only fewer moves
        // replace the record.
        if (save_amount == 0 || moves < save_amount)
        {
            increased = true;
            game_saver.save_moves_at_level(level_index, moves);
        }


        // Only unlock next Level at rows of six or if music is unlocked
        if (level_index >= game_saver.levels_count() - 1)
        {
            // The last level has no next one to unlock, so -2 is set instead.
            GlobalVariables.LEVELMANAGER_load_level = -2;
        }else if(level_index % 6 != 5 || game_saver.state_at_level(level_index + 1) != LevelState.Unknown)
        {
            // Example: index 3 always unlocks level 4, while index 5 ends a group of six and
            // unlocks level 6 only if its state is no longer Unknown.
            game_saver.set_level_playable(level_index + 1);
        }

        StartCoroutine(show_game_over_screen(moves, increased));
    }

    /// <summary>
    /// Loads the next level
    /// </summary>
    public void load_next_level()
    {

        SceneLoadingManager sceneloader = GameObject.Find("LoadingManager").GetComponent<SceneLoadingManager>();

        // After the last level, play goes back to level selection with -2 in
        // LEVELMANAGER_load_level.
        if (level_index >= game_saver.levels_count() - 1)
        {
            GlobalVariables.LEVELMANAGER_load_level = -2;
            sceneloader.LoadScene("LevelSelectionScene");
            return;
        }

        // Only jump to song menu if its the first time at reaching it
        if (level_index % 6 == 5 && game_saver.state_at_level(level_index + 1) == LevelState.Unknown)
        {
            // Hands the next index to level selection instead of loading that level directly.
            GlobalVariables.LEVELMANAGER_load_level = level_index + 1;
            sceneloader.LoadScene("LevelSelectionScene");
        }
        else
        {
            if (level_index % 6 == 1)
            {
                // At the second level of a group the background takes the group's color. Example:
                // index 7 calls set_color(1).
                Camera.main.transform.gameObject.GetComponentInChildren<Background>().set_color(level_index / 6);
            }
            sceneloader.LoadSceneLevel(level_index + 1);
        }

    }

    IEnumerator show_game_over_screen(int moves, bool new_best)
    {
        // After 1.5 s the game-over menu opens and is filled; the star count comes from the
        // saver's thresholds for this level.
        yield return new WaitForSeconds(1.5f);
        inGame_canvas.gameObject.GetComponent<MenuManager>().show_game_over_menu();

        GameFinishedManager finished_manager = inGame_canvas.gameObject.GetComponent<MenuManager>().gameOverMenu.gameObject.GetComponent<GameFinishedManager>();

        finished_manager.set_level(level_index + 1);
        finished_manager.load_stars(game_saver.stars_for_moves_at_level(level_index, moves));
        finished_manager.load_moves(moves, new_best);
    }

    public void show_menu()
    {
        // Toggles the field, using the first material to stand for all of them: it fades out while
        // that material still has alpha, otherwise it fades in.
        if (fade_coroutine != null)
        {
            StopCoroutine(fade_coroutine);
        }
        if (field_materials[0].color.a > 0)
        {
            fade_coroutine = fade_out_field();
        }
        else
        {
            fade_coroutine = fade_in_field();
        }
        StartCoroutine(fade_coroutine);
    }

    /// <summary>
    /// Half fade in field.
    /// </summary>
    public void half_fadein_field(){
        if (fade_coroutine != null)
        {
            StopCoroutine(fade_coroutine);
        }
        fade_coroutine = fade_half_in();
        StartCoroutine(fade_coroutine);
    }

    /// <summary>
    /// Half fade out field.
    /// </summary>
    public void half_fadeout_field(){
        if (fade_coroutine != null)
        {
            StopCoroutine(fade_coroutine);
        }
        fade_coroutine = fade_half_out();
        StartCoroutine(fade_coroutine);
    }
    /// <summary>
    /// Couroutine for half fadeout
    /// </summary>
    /// <returns>The half out.</returns>
    IEnumerator fade_half_out(){
        // Lowers every material's alpha by 0.05 per step until the first material drops below 0.5.
        // Example: from 1.0 it takes about eleven steps and stops just under 0.5.
        while (field_materials[0].color.a >= 0.5)
        {
            yield return new WaitForSeconds(0.01f);
            foreach (var m in field_materials)
            {
                Color tmp = m.color;
                tmp.a -= 0.05f;
                m.color = tmp;
            }
        }
    }

    /// <summary>
    /// Couroutine for half in
    /// </summary>
    /// <returns>The half in.</returns>
    IEnumerator fade_half_in(){
        // Raises alpha by 0.05 per step until the first material goes above 1.
        while (field_materials[0].color.a <= 1)
        {
            yield return new WaitForSeconds(0.01f);
            foreach (var m in field_materials)
            {
                Color tmp = m.color;
                tmp.a += 0.05f;
                m.color = tmp;
            }
        }
    }

    /// <summary>
    /// Couroutine for fadeout
    /// </summary>
    /// <returns>The out field.</returns>
    IEnumerator fade_out_field()
    {
        // Lowers alpha in steps of 0.1 until the first material drops below 0.
        while (field_materials[0].color.a >= 0)
        {
            yield return new WaitForSeconds(0.01f);
            foreach (var m in field_materials)
            {
                Color tmp = m.color;
                tmp.a -= 0.1f;
                m.color = tmp;
            }
        }
    }

    /// <summary>
    /// Couroutine for fadein
    /// </summary>
    /// <returns>The in field.</returns>
    IEnumerator fade_in_field()
    {
        // Raises alpha in steps of 0.1 until the first material goes above 1.
        while (field_materials[0].color.a <= 1)
        {
            yield return new WaitForSeconds(0.01f);
            foreach (var m in field_materials)
            {
                Color tmp = m.color;
                tmp.a += 0.1f;
                m.color = tmp;
            }
        }
    }

    public void show_solution_menu()
    {
        if (fade_coroutine != null)
        {
            StopCoroutine(fade_coroutine);
        }
        // Fades the field out fully for the solution view.
        fade_coroutine = fade_out_field();
        StartCoroutine(fade_coroutine);
    }

    public void show_solution_step(MoveDirection dir)
    {
        // Each solution step shows its direction over a half-faded field; show_solution_idle
        // brings the field back.
        inGame_canvas.show_solution_step(dir);
        half_fadeout_field();
    }
    public void show_solution_idle()
    {
        inGame_canvas.show_solution_idle();
        half_fadein_field();
    }

    public void continue_game()
    {
        MenuManager menu_manager = inGame_canvas.GetComponent<MenuManager>();
        // Switching to the in-game menu and resuming the timer go together, as pause_game does in
        // reverse.
        menu_manager.show_ingame_menu();

        timer.resume_timer();
    }

    public void pause_game()
    {
        MenuManager menu_manager = inGame_canvas.GetComponent<MenuManager>();
        menu_manager.show_pause_menu();

        timer.pause_timer();
    }

    public void replay()
    {
        SceneLoadingManager sceneloader = GameObject.FindGameObjectWithTag("LoadingManager").GetComponent<SceneLoadingManager>();
        // Reloading runs Start again, so the level restarts from scratch and check_ad counts
        // another start.
        sceneloader.ReloadScene();
    }
}

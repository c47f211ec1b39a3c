/*
 * Runs the tutorial's intro and outro as a state machine on stage, advanced by
 * screen_button_pressed. Stage 1 grows the two blocks, stage 2 shows the start info, and stage 3
 * shrinks the blocks back into place, fades the field in and enables input. Stage 5, set after the
 * win fade, loads the level selection scene. Stage -1 marks an animation in progress, when presses
 * do nothing. Alpha is written to the assigned Material objects directly, and OnApplicationQuit
 * sets the field's alpha back to 1.
 */
using UnityEngine;
using System.Collections;

public class TutorialManager : MonoBehaviour {
    public Material tutorial_field_material;
    public Material tutorial_block_material;
    public TutorialInputManager input_m;
    public GameObject normal_block;
    public GameObject reverse_block;
    public TutorialGUI tutorial_gui;

    int stage;

	// Use this for initialization
	void Start () {

        // Set rules
        GlobalVariables.app_just_loaded = false;
        // Input stays off and the blocks start at zero scale on an invisible field until the intro
        // is finished.
        this.input_m.gameObject.SetActive(false);
        this.normal_block.transform.localScale = new Vector3(0, 0, 0);
        this.reverse_block.transform.localScale = new Vector3(0, 0, 0);
        Color col = tutorial_field_material.color;
        col.a = 0f;
        tutorial_field_material.color = col;

        var col2 = tutorial_block_material.color;
        col2.a = 1f;
        tutorial_block_material.color = col2;
        this.tutorial_gui.show_first_info();

        this.stage = 1;
	}

    // Increase Block size
    IEnumerator increase_blocks() {

        Debug.Log("Starting increase");
        Transform block_n = normal_block.transform;
        Transform block_r = reverse_block.transform;

        Vector3 increaser = new Vector3(0.1f, 0.1f, 0.1f);

        while(block_n.localScale.x < 1.6f) {
            block_n.localScale += increaser;
            block_r.localScale += increaser;
            yield return new WaitForSeconds(0.02f);
        }

        while (block_n.localScale.x > 1.5f) {
            block_n.localScale -= increaser;
            block_r.localScale -= increaser;
            yield return new WaitForSeconds(0.02f);
        }

        while (block_n.localScale.x < 1.55f) {
            block_n.localScale += increaser;
            block_r.localScale += increaser;
            yield return new WaitForSeconds(0.02f);
        }
        this.stage = 2;
    }

    // Reset Block to normal size
    IEnumerator reset_blocks() {

        Transform block_n = normal_block.transform;
        Transform block_r = reverse_block.transform;
        Vector3 one = new Vector3(1f, 1f, 1f);

        Vector3 modifer_scale = block_n.localScale;
        Vector3 modifer_position_n = block_n.localPosition;
        Vector3 modifer_position_r = block_r.localPosition;

        while (modifer_position_n != Vector3.zero || modifer_scale != one) {

            // Handle Field alpha
            if (tutorial_field_material.color.a < 1) {
                
                Color field_color = tutorial_field_material.color;
                field_color.a += 0.1f;
                tutorial_field_material.color = field_color;
                if (field_color.a > 1) {
                    field_color.a = 1;
                    tutorial_field_material.color = field_color;
                }
            }

            modifer_scale -= new Vector3(0.03f, 0.03f, 0.03f);
            if(modifer_scale.x < 1) {
                modifer_scale = new Vector3(1, 1, 1);
            }

            block_n.transform.localScale = modifer_scale;
            block_r.transform.localScale = modifer_scale;

            modifer_position_n = block_n.transform.localPosition;
            modifer_position_r = block_r.transform.localPosition;

            block_n.transform.localPosition = Vector3.MoveTowards(modifer_position_n, Vector3.zero, 0.24f);
            block_r.transform.localPosition = Vector3.MoveTowards(modifer_position_r, Vector3.zero, 0.24f);

            yield return new WaitForSeconds(0.02f);
        }
        this.input_m.gameObject.SetActive(true);
        this.input_m.show_current_solution_step();
        Debug.Log("RESET done");
    }

    /// <summary>
    /// stage -1 is set before each animation starts, so repeated presses during it are ignored.
    /// </summary>
    public void screen_button_pressed() {
        if(stage == 1) {

            this.stage = -1;
            this.tutorial_gui.hide_first_info();
            this.StartCoroutine(increase_blocks());


        } else if(stage == 5) {
            this.stage = -1;

            this.load_start_scene();

        } else if(stage == 3) {
            this.stage = -1;
            this.tutorial_gui.hide_start_info();
            StartCoroutine(this.reset_blocks());
        } else if(stage == 2) {
            this.stage = 3;
            this.tutorial_gui.show_start_info();
        }


    }

	public void acted() {
	}

    /// <summary>
    /// Hides the hint, plays the win sound, and fades everything out before the end screen appears.
    /// </summary>
    public void completed() {
        this.input_m.hide_solution();
        this.GetComponent<AudioSource>().Play();
        StartCoroutine(this.hide_field_and_block());
    }

    /// <summary>
    /// Lowers the block alpha by 0.1 every 0.1 s with a floor of 0 and copies it to the field, so
    /// both fade together. Then stage 5 lets the next press load the scene.
    /// </summary>
    IEnumerator hide_field_and_block() {
        while (tutorial_block_material.color.a > 0) {
            var c = tutorial_block_material.color;
            c.a -= 0.1f;
            if(c.a < 0) {
                c.a = 0;
            }
            tutorial_block_material.color = c;
            var field_color = tutorial_field_material.color;
            field_color.a = c.a;
            tutorial_field_material.color = field_color;

            yield return new WaitForSeconds(0.1f);
        }

        this.stage = 5;
        this.tutorial_gui.show_end_gui();
    }

    void load_start_scene() {
        GameObject.Find("LoadingManager").GetComponent<SceneLoadingManager>().LoadScene("LevelSelectionScene");
    }

    private void OnApplicationQuit() {
        Color col = tutorial_field_material.color;
        col.a = 1f;
        tutorial_field_material.color = col;
    }

    void stage_2_completed() {
    }

    void stage_1_completed() {
    }
}

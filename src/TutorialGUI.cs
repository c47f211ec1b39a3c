/*
 * Turns the tutorial's UI panels on and off when the tutorial flow asks: the first info panel, the
 * start info panel, and the end screen, which also hides the skip button.
 */
using UnityEngine;

public class TutorialGUI : MonoBehaviour {
    public GameObject end_gui;
    public GameObject skip_button;
    public GameObject start_info;
    public GameObject first_container;

    public void show_end_gui() {
        this.skip_button.SetActive(false);
        this.end_gui.SetActive(true);
    }

    // Start Information for Mobile users
    public void show_start_info() {
        this.start_info.SetActive(true);
    }

    public void hide_start_info() {
        this.start_info.SetActive(false);
    }

    public void show_first_info() {
        this.first_container.SetActive(true);
    }

    public void hide_first_info() {
        this.first_container.SetActive(false);
    }
}

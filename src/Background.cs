/*
 * Fades the attached UI Image to one of the bg_colors entries and saves the chosen index under
 * bg_color. Awake restores the saved choice, and starting a new fade stops the previous one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Background : MonoBehaviour {

	public Color[] bg_colors;
	private Image bg;
	private Color goal_color = Color.clear;
	private Color start_color = Color.clear;
    private IEnumerator coroutine;

    void Awake(){
		bg = GetComponent<Image> ();
		if (ES2.Exists ("bg_color")) {
			int choice = ES2.Load<int> ("bg_color");
			set_color (choice);
		} else {
			ES2.Save<int> (0,"bg_color");
		}
	}

	IEnumerator color_switch(Color start, Color goal) {
		float duration = 5f;
		float t = 0;

		// Lerp clamps t to 1, so the loop ends on the exact goal. t rises by 0.2 / 5 = 0.04 per
		// step, so it reaches 1 after 25 steps of at least 0.02 seconds each.
		while (bg.color != goal) {
			bg.color = Color.Lerp (start_color, goal_color, t);
			t += 0.2f / duration;
			yield return new WaitForSeconds(0.02f);
		}

	}
	public void set_color(int n){
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }

        start_color = bg.color;
		if (n < bg_colors.GetLength (0)) {
			goal_color = bg_colors [n];
			ES2.Save<int> (n, "bg_color");
		} else {
			goal_color = bg_colors [0];
			ES2.Save<int> (0, "bg_color");
		}
        coroutine = color_switch(start_color, goal_color);
        StartCoroutine(coroutine);
		
	}
}

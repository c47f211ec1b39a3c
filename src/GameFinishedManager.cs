/*
 * Fills the end-of-level screen: the level number, stars revealed one at a time, and a move count
 * that ticks upward. Each animation runs in a coroutine spread over about 2.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameFinishedManager : MonoBehaviour
{

    public Text moves_text_info;
    public Text moves_text;
    public Text level_text;
    public StarManager stars_manager;
    public AudioSource clock_tick;
    public AudioSource star_appear;

    // Use this for initialization
    void Awake()
    {
        // Starts at 0 so the count-up begins from zero.
        moves_text.text = "0";
    }

    public void load_stars(int n)
    {
        StartCoroutine(increase_stars(n, 3));
    }

    /// <summary>
    /// Reveals stars 0 to n-1, one per step, restarting the sound so that every star is heard.
    /// Example: n = 2 gives 1.25 s between stars.
    /// </summary>
    IEnumerator increase_stars(int n, int total)
    {
        int i = 0;
        float total_time = 2.5f;
        float steps = total_time / n;
        while (i < n)
        {
            if (star_appear.isPlaying)
            {
                star_appear.Stop();
            }
            star_appear.Play();
            stars_manager.init_star(i);
            i++;
            yield return new WaitForSeconds(steps);
        }
    }

    public void load_moves(int n, bool new_best)
    {
        if (new_best)
        {
            moves_text_info.text = "new best";
            moves_text_info.GetComponent<Animator>().SetTrigger("grow");
        }
        StartCoroutine(increase_moves(n));
    }

    public void set_level(int n)
    {
        level_text.text = "Level " + n;
    }

    /// <summary>
    /// Shows 1 to n, one per step. With n = 0 the loop never runs and the text stays at 0.
    /// </summary>
    IEnumerator increase_moves(int n)
    {
        int i = 0;
        float total_time = 2.5f;
        float steps = total_time / n;
        while (i < n)
        {
            i++;
            moves_text.text = string.Empty + i;
            yield return new WaitForSeconds(steps);
        }
    }
}

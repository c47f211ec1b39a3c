/*
 * Loads StartScene as soon as this object wakes, which replaces the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DummyStartManager : MonoBehaviour {

    void Awake()
    {
        SceneManager.LoadScene("StartScene");
    }
}

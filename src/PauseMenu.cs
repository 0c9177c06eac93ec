/*
 * Runs the pause menu of a race scene and keeps a steering-sensitivity setting. Pause freezes time
 * and shows the menu. Resume, Retry and Exit first restore the time scale saved under "TimeScale"
 * in PlayerPrefs, then hide the menu, reload the active scene or load the garage scene. The slider
 * value is stored under "MaxSteer" and copied to the RacerController on the object tagged Player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour {
    public GameObject pauseMenu;
    AudioSource As;
    public Text exitLoadingText, steerText;
    public Slider steerSlider;
    [HideInInspector]
    public bool isFinished;
    public string garageName = "Garage";

    /// <summary>
    /// Applies the stored value only after the first frame ends. An unset MaxSteer reads as 0.
    /// </summary>
    IEnumerator Start () {
        yield return new WaitForEndOfFrame();
        steerSlider.value = PlayerPrefs.GetFloat("MaxSteer");
        GameObject.FindGameObjectWithTag("Player").GetComponent<RacerController>().maxSteer = steerSlider.value;
        // The label shows the floored value, so 3.7 displays "3".
        steerText.text = Mathf.Floor(steerSlider.value).ToString();
    }

	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Pause();
        }
    }

    public void Resume()
    {
        Will_ToAndroid.ShowAd();
        pauseMenu.SetActive(false);
        // A missing key reads as 0, so an unset or zero scale falls back to 2 rather than leaving
        // the game frozen.
        if (PlayerPrefs.GetFloat("TimeScale") != 0)
        {
            Time.timeScale = PlayerPrefs.GetFloat("TimeScale");
        }
        else
        {
            Time.timeScale = 2;
        }
    }
    public void Retry()
    {
        Will_ToAndroid.ShowAd();
        if (PlayerPrefs.GetFloat("TimeScale") != 0)
        {
            Time.timeScale = PlayerPrefs.GetFloat("TimeScale");
        }
        else
        {
            Time.timeScale = 2;
        }
        // The time scale is restored first because Time.timeScale carries over into the reloaded
        // scene.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    public void Exit()
    {
        Will_ToAndroid.ShowInter();
        if (PlayerPrefs.GetFloat("TimeScale") != 0)
        {
            Time.timeScale = PlayerPrefs.GetFloat("TimeScale");
        }
        else
        {
            Time.timeScale = 2;
        }
        exitLoadingText.text = "稍等...";
        SceneManager.LoadSceneAsync(garageName);
    }
    public void Pause()
    {
        // Once isFinished is true, Escape does nothing and time keeps running.
        if (!isFinished)
        {
            Time.timeScale = 0;
            pauseMenu.SetActive(true);
            Will_ToAndroid.ShowAd();
        }
    }
    public void SetSteerSens()
    {
        GameObject.FindGameObjectWithTag("Player").GetComponent<RacerController>().maxSteer = steerSlider.value;
        // Saving here lets the next Start restore the same sensitivity.
        PlayerPrefs.SetFloat("MaxSteer", steerSlider.value);
        steerText.text = Mathf.Floor(steerSlider.value).ToString();
    }
}

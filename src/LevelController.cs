/*
 * Runs a level's flow around Time.timeScale. Time is frozen for the instructions, for pause, for a
 * win and for a death, each showing its matching menu, and the menu buttons set time back to 1
 * before loading a scene. Players and hazards report in through OnPlayerSafe and OnPlayerDied.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelController : MonoBehaviour
{
    private GameObject winUI;
    private GameObject diedUI;
    private GameObject pausedUI;
    [SerializeField] private bool disableNextLevel = false;

    private bool paused = false;
    private bool pauseAllowed = true;

    private void Awake()
    {
        // Expects these menus under InGameCanvas among this object's children; all of them start
        // hidden.
        winUI = transform.Find("InGameCanvas/WinMenu").gameObject;
        winUI.SetActive(false);
        diedUI = transform.Find("InGameCanvas/DiedMenu").gameObject;
        diedUI.SetActive(false);
        pausedUI = transform.Find("InGameCanvas/PauseMenu").gameObject;
        pausedUI.SetActive(false);
    }

    private void Start()
    {
        AudioManager.Instance.PlayLevelMusic();
        // The true argument includes inactive objects, so an instructions panel disabled in the
        // scene is still found and shown.
        var instructions = FindObjectOfType<Instructions>(true);
        if (instructions != null)
        {
            // Pause stays locked until OnInstructionsComplete, so Escape cannot unfreeze time
            // behind the panel.
            pauseAllowed = false;
            instructions.gameObject.SetActive(true);
            Time.timeScale = 0f;
        }
    }

    private void Update()
    {
        if (pauseAllowed && Input.GetKeyDown(KeyCode.Escape))
        {
            TogglePause();
        }
    }

    private void TogglePause()
    {
        paused = !paused;
        if (paused)
        {
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1f;
        }
        pausedUI.SetActive(paused);
        AudioManager.Instance.Sfx.Play(AudioManager.Instance.Sfx.changeSelect);
    }

    public void OnInstructionsComplete()
    {
        Time.timeScale = 1f;
        pauseAllowed = true;
    }

    public void OnPlayerSafe()
    {
        // The level is won only when every player reports IsSafe; otherwise only the safe ding
        // plays.
        PlayerController[] players = FindObjectsOfType<PlayerController>();
        foreach(var player in players)        
        {
            if (!player.IsSafe)
            {
                AudioManager.Instance.Sfx.Play(AudioManager.Instance.Sfx.safeDing);
                return;
            }
        }
        AudioManager.Instance.Sfx.Play(AudioManager.Instance.Sfx.clearRoom);
        Time.timeScale = 0f;
        winUI.SetActive(true);
        // Pause is locked after a win or death so Escape cannot hide the menu and restart time.
        pauseAllowed = false;
    }

    public void OnPlayerDied()
    {
        AudioManager.Instance.Sfx.Play(AudioManager.Instance.Sfx.fizzle);
        Time.timeScale = 0f;
        diedUI.SetActive(true);
        pauseAllowed = false;
    }

    public void OnSkipLevelClicked()
    {
        AudioManager.Instance.Sfx.Play(AudioManager.Instance.Sfx.select);
        // timeScale is global and stays at 0 across a scene load, so each load path resets it
        // first.
        Time.timeScale = 1f;
        Levels.LoadNextScene();
    }

    public void OnNextLevelClicked()
    {
        AudioManager.Instance.Sfx.Play(AudioManager.Instance.Sfx.select);
        Debug.Log("next level");
        // With disableNextLevel set, the button only plays its sound and logs.
        if (!disableNextLevel)
        {
            Time.timeScale = 1f;
            Levels.LoadNextScene();
        }
    }

    public void OnResetLevelClicked()
    {
        AudioManager.Instance.Sfx.Play(AudioManager.Instance.Sfx.select);
        Time.timeScale = 1f;
        Levels.ReloadThisScene();
    }

    public void OnExitClicked()
    {
        AudioManager.Instance.Sfx.Play(AudioManager.Instance.Sfx.select);
        Time.timeScale = 1f;
        AudioManager.Instance.StopMusic();
        Levels.LoadMainMenu();
    }
}

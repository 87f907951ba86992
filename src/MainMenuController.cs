/*
 * Handles the main menu buttons. It starts the menu music, and Start stops it, plays the
 * start-game sound and loads the "Start" scene two seconds later.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour
{
    
    void Start()
    {
        AudioManager.Instance.PlayMainMenuMusic();
    }

    private bool clicked = false;
    public void OnStartClicked()
    {
        // Ignores repeat clicks during the delay, so the scene load is scheduled only once.
        if(clicked) return;
        clicked = true;
        
        AudioManager.Instance.StopMusic();
        AudioManager.Instance.Sfx.Play(AudioManager.Instance.Sfx.startGame);
        
        Invoke("LoadStartScene", 2f);
    }

    private void LoadStartScene()
    {
        Levels.LoadStartScene();
    }
    public void OnExitClicked()
    {
        Application.Quit();
    }
}

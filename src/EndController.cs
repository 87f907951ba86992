/*
 * Runs the ending screen: an explanation panel, then credits on Continue, then the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndController : MonoBehaviour
{
    [SerializeField] private GameObject explain;
    [SerializeField] private GameObject credits;

    private void Awake()
    {
        explain.SetActive(true);
        credits.SetActive(false);
        // Stopping first makes PlayMainMenuMusic restart the menu track from the beginning even if
        // it was already playing.
        AudioManager.Instance.StopMusic();
        AudioManager.Instance.PlayMainMenuMusic();
    }

    public void OnContinueClicked()
    {
        AudioManager.Instance.Sfx.Play(AudioManager.Instance.Sfx.select);
        credits.SetActive(true);
        explain.SetActive(false);
    }

    public void OnCreditsContinueClicked()
    {
        AudioManager.Instance.Sfx.Play(AudioManager.Instance.Sfx.select);
        Levels.LoadMainMenu();
    } 
}

/*
 * Starts the level music; Next loads level "00" through Levels.LoadNextScene.
 */
using UnityEngine;

public class StartPageController : MonoBehaviour
{
    void Awake()
    {
        AudioManager.Instance.PlayLevelMusic();
    }

    public void OnNextClicked()
    {
        Levels.LoadNextScene();
    }
}

/*
 * Debug helper: pressing space skips to the next scene through Levels.LoadNextScene.
 */
using UnityEngine;

public class NextTest : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyDown("space"))
        {
            Debug.Log("space press");
            Levels.LoadNextScene();
        }
    }
}

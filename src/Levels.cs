/*
 * Maps level numbers to two-digit scene names and moves between scenes. "Start" leads to level
 * "00", each numbered level leads to the next one, and the last numbered level leads to "End".
 */
using UnityEngine.SceneManagement;

public class Levels 
{
    public static int TotalLevels = 20;

    public static string LevelSceneForNumber(int number)
    {
        // Pads to two digits, so 3 becomes "03" and 12 stays "12".
        return number.ToString("D2");
    }

    public static int CurrentSceneNumber()
    {
        // This works only while a numbered level is active; a scene name such as "MainMenu" makes
        // int.Parse throw.
        return int.Parse(SceneManager.GetActiveScene().name);
    }
    
    public static void LoadNextScene()
    {
        string activeSceneName = SceneManager.GetActiveScene().name;

        if (activeSceneName.Equals("Start"))
        {
            SceneManager.LoadScene(LevelSceneForNumber(0));
            return;
        }

        int activeSceneNumber = CurrentSceneNumber();

        // With 20 levels the last one is "19": 19 + 1 equals 20, so "End" loads instead of a "20"
        // scene.
        if (activeSceneNumber + 1 == TotalLevels)
        {
            SceneManager.LoadScene("End");
            return;
        }
        
        SceneManager.LoadScene(LevelSceneForNumber(activeSceneNumber + 1));
    }

    public static void ReloadThisScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public static void LoadMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public static void LoadStartScene()
    {
        SceneManager.LoadScene("Start");
    }
}

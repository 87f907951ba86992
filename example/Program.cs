using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// The host's part: loads MainMenu, then reads lines of keys (up down left right return escape
/// tab space). Each key is held for one frame, then 0.5 s of frames run; `wait` runs 2.5 s and an
/// empty line 0.5 s. After each line the screen is printed. Ends at the end of input or on
/// Application.Quit.
/// </summary>
public static class Program
{
    private const int HalfSecond = 25;
    private static int effectsSeen;

    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        // The scene loads at the end of the first frame; its Start runs in the second.
        Run(2);
        PrintScreen();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                Run(HalfSecond);
            }
            foreach (string word in words)
            {
                if (word == "wait")
                {
                    Run(5 * HalfSecond);
                    continue;
                }
                try
                {
                    Engine.Hold(Engine.Key(word));
                }
                catch (ArgumentException e)
                {
                    Console.WriteLine(e.Message);
                    continue;
                }
                Run(1);
                Engine.Hold();
                Run(HalfSecond);
            }
            if (Engine.QuitRequested)
            {
                Console.WriteLine("(the game quit)");
                break;
            }
            PrintScreen();
        }
    }

    private static void Run(int frames)
    {
        for (int i = 0; i < frames && !Engine.QuitRequested; i++)
        {
            Engine.Frame();
        }
    }

    private static void PrintScreen()
    {
        Console.WriteLine($"== scene {SceneManager.GetActiveScene().name}, time scale {Time.timeScale} ==");
        if (Object.FindObjectOfType<LevelController>() != null)
        {
            PrintMap();
        }
        foreach (KeypadMenuInput menu in Object.FindObjectsOfType<KeypadMenuInput>())
        {
            // The highlighted item is the one tinted away from white.
            IEnumerable<string> items = menu.GetComponentsInChildren<TextMeshProUGUI>()
                .Select(text => text.color.Equals(Color.white) ? text.text : "[" + text.text + "]");
            Console.WriteLine($"{menu.gameObject.name}: {string.Join("  ", items)}");
        }
        AudioSource music = AudioManager.Instance.GetComponent<AudioSource>();
        Console.WriteLine("music: " + (music.isPlaying ? music.clip.name : "none"));
        List<AudioClip> played = AudioManager.Instance.Sfx.GetComponent<AudioSource>().OneShotsPlayed;
        IEnumerable<string> effects = played.Skip(effectsSeen).GroupBy(clip => clip.name)
            .Select(group => group.Count() == 1 ? group.Key : $"{group.Key} x{group.Count()}");
        effectsSeen = played.Count;
        Console.WriteLine("effects: " + string.Join(", ", effects));
        Console.WriteLine();
    }

    /// <summary>The level drawn from where its objects stand now; P is the controlled player.</summary>
    private static void PrintMap()
    {
        char[][] rows = Scenes.Map.Select(row => row.Select(cell => cell == ' ' ? ' ' : '.').ToArray()).ToArray();
        void Draw(Transform at, char mark)
        {
            int x = (int)Math.Round(at.position.x);
            int y = rows.Length - 1 - (int)Math.Round(at.position.y);
            if (y >= 0 && y < rows.Length && x >= 0 && x < rows[y].Length)
            {
                rows[y][x] = mark;
            }
        }
        foreach (SafeTrigger safe in Object.FindObjectsOfType<SafeTrigger>())
        {
            Draw(safe.transform, 'S');
        }
        foreach (ChemSpill spill in Object.FindObjectsOfType<ChemSpill>())
        {
            Draw(spill.transform, 'C');
        }
        foreach (Button button in Object.FindObjectsOfType<Button>())
        {
            Draw(button.transform, 'K');
        }
        foreach (Transporter transporter in Object.FindObjectsOfType<Transporter>())
        {
            Draw(transporter.transform, 'T');
        }
        // An open door slides into the wall on its left, which hides it.
        foreach (Door door in Object.FindObjectsOfType<Door>())
        {
            Draw(door.transform.Find("Cube"), 'D');
        }
        foreach (BoxCollider wall in Object.FindObjectsOfType<BoxCollider>())
        {
            if (!wall.isTrigger && wall.tag == "Untagged" && wall.GetComponentInParent<Door>() == null)
            {
                Draw(wall.transform, '#');
            }
        }
        foreach (BoxController box in Object.FindObjectsOfType<BoxController>())
        {
            Draw(box.transform, 'B');
        }
        foreach (PlayerController player in Object.FindObjectsOfType<PlayerController>())
        {
            Draw(player.transform, player.enabled ? 'P' : 'p');
        }
        foreach (char[] row in rows)
        {
            Console.WriteLine(new string(row));
        }
    }
}

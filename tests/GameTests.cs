using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using Xunit;
using static UnityEngine.KeyCode;
using Object = UnityEngine.Object;

/// <summary>
/// Every test loads the example's scenes on a reset engine and presses keys as a player would:
/// each key held for one frame, then half a second of frames.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Gets both players to safety in level 00. The Tab in the middle hands control to the second
    /// player, so the last eight keys move that player.
    /// </summary>
    private static readonly KeyCode[] ClearRoomKeys =
    {
        DownArrow, DownArrow, RightArrow, RightArrow, DownArrow, RightArrow, DownArrow, DownArrow,
        Tab, LeftArrow, LeftArrow, LeftArrow, DownArrow, DownArrow, DownArrow, DownArrow,
    };

    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts on a freshly reset static
    /// engine with the scenes registered again.
    /// </summary>
    public GameTests()
    {
        Engine.Reset();
        Scenes.Register();
    }

    /// <summary>
    /// One Engine.Frame call per frame; zero or a negative count runs nothing.
    /// </summary>
    private static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// LoadScene only records the name and throws ArgumentException for an unknown scene. The
    /// switch happens at the end of a frame, so two frames run: the first makes the load happen,
    /// and the second gives the new scene a frame before the test looks.
    /// </summary>
    private static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Run(2);
    }

    /// <summary>
    /// The key is held for exactly one frame, so it is seen as pressed once. The empty Hold then
    /// releases it for 25 frames, which lets a step, push or menu action finish before the next
    /// key. Keys are pressed in the given order.
    /// </summary>
    private static void Press(params KeyCode[] keys)
    {
        foreach (KeyCode key in keys)
        {
            Engine.Hold(key);
            Run(1);
            Engine.Hold();
            Run(25);
        }
    }

    /// <summary>Level 00 with its instructions dismissed.</summary>
    private static void StartLevel()
    {
        Load("00");
        Press(Return);
    }

    private static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    /// <summary>
    /// Gives "x,y" per object, space-separated, in FindObjectsOfType order, so expected strings
    /// depend on that order. For example, players at (1,6) and (15,6) give "1,6 15,6". Whole-number
    /// positions print without decimals.
    /// </summary>
    private static string Cells<T>() where T : Component
    {
        return string.Join(" ", Object.FindObjectsOfType<T>().Select(c => c.transform.position.x + "," + c.transform.position.y));
    }

    /// <summary>
    /// FindObjectsOfType is called with includeInactive false, so a menu whose object is switched
    /// off does not count as shown.
    /// </summary>
    private static bool Shown(string menu)
    {
        return Object.FindObjectsOfType<KeypadMenuInput>().Any(m => m.gameObject.name == menu);
    }

    /// <summary>
    /// Single throws unless exactly one menu has that name and exactly one of its texts is not
    /// white. Because of that, no highlight or two highlights fail the test. Color has no Equals
    /// override, so the four floats are compared through ValueType.Equals.
    /// </summary>
    private static string Highlighted(string menu)
    {
        KeypadMenuInput input = Object.FindObjectsOfType<KeypadMenuInput>().Single(m => m.gameObject.name == menu);
        return input.GetComponentsInChildren<TextMeshProUGUI>().Single(text => !text.color.Equals(Color.white)).text;
    }

    /// <summary>
    /// The track plays on the AudioManager's own AudioSource, while effects go through the Sfx
    /// object's source.
    /// </summary>
    private static AudioSource Music()
    {
        return AudioManager.Instance.GetComponent<AudioSource>();
    }

    /// <summary>
    /// Counts one-shots on the effects source by clip name. The tests' exact counts, such as 1,
    /// rely on the list holding every one-shot played since the scene loaded.
    /// </summary>
    private static int Played(string effect)
    {
        return AudioManager.Instance.Sfx.GetComponent<AudioSource>().OneShotsPlayed.Count(clip => clip.name == effect);
    }

    /// <summary>
    /// Index 0 is the player that starts in control at 1,6 and index 1 the one at 15,6, going by
    /// FindObjectsOfType order as the Cells strings show.
    /// </summary>
    private static PlayerController Player(int index)
    {
        return Object.FindObjectsOfType<PlayerController>()[index];
    }

    /// <summary>
    /// The light group is found by its tag. In level 00, Light_L starts at 2 and Light_R at 0.2,
    /// following which player has control.
    /// </summary>
    private static float Light(string name)
    {
        return GameObject.FindWithTag("light").transform.Find(name).GetComponent<Light>().intensity;
    }

    /// <summary>
    /// The door moves its child Cube: in level 00 its world x is 4 while closed and 3 while the
    /// button is held.
    /// </summary>
    private static float DoorX()
    {
        return Object.FindObjectOfType<Door>().transform.Find("Cube").position.x;
    }

    [Fact]
    public void MainMenuStartPlaysTheSoundAndOpensTheStartPageTwoSecondsLater()
    {
        // The start sound plays and the music stops at once. The scene is still MainMenu after the
        // 26 frames of Press and only becomes Start after 80 more.
        Load("MainMenu");
        Assert.Equal("menuMusic", Music().clip.name);
        Press(Return);
        Assert.Equal(1, Played("startGame"));
        Assert.False(Music().isPlaying);
        Assert.Equal("MainMenu", Scene());
        Run(80);
        Assert.Equal("Start", Scene());
    }

    [Fact]
    public void MenuKeysMoveTheTintedHighlightAndReturnRunsIt()
    {
        // Start is highlighted first. Down moves to Exit with one changeSelect sound, and Return
        // on Exit asks the engine to quit instead of loading a scene.
        Load("MainMenu");
        Assert.Equal("Start", Highlighted("MainMenu"));
        Press(DownArrow);
        Assert.Equal("Exit", Highlighted("MainMenu"));
        Assert.Equal(1, Played("changeSelect"));
        Press(Return);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void MenuHighlightWrapsBothWays()
    {
        // Up from the first entry lands on Exit, and Down from Exit comes back to Start.
        Load("MainMenu");
        Press(UpArrow);
        Assert.Equal("Exit", Highlighted("MainMenu"));
        Press(DownArrow);
        Assert.Equal("Start", Highlighted("MainMenu"));
    }

    [Fact]
    public void StartPagePlaysLevelMusicAndNextOpensLevel00()
    {
        Load("Start");
        Assert.Equal("levelMusic", Music().clip.name);
        Press(Return);
        Assert.Equal("00", Scene());
    }

    [Fact]
    public void ArrowStepsOneCellAndTurnsButWallsAndClosedDoorsStop()
    {
        // Player 0 starts at 1,6 under a wall. Up only turns the model to 180 degrees, and Down
        // steps to 1,5 and turns it to 0. Of the six further keys, the last Down is blocked, as
        // the final 4,3 shows; player 1 never moves.
        StartLevel();
        Transform model = Player(0).transform.Find("SharedPlayer/SubPlayer");
        Press(UpArrow);
        Assert.Equal("1,6 15,6", Cells<PlayerController>());
        Assert.Equal(180f, model.eulerAngles.z);
        Press(DownArrow);
        Assert.Equal("1,5 15,6", Cells<PlayerController>());
        Assert.Equal(0f, model.eulerAngles.z);
        Press(DownArrow, DownArrow, RightArrow, RightArrow, RightArrow, DownArrow);
        Assert.Equal("4,3 15,6", Cells<PlayerController>());
    }

    [Fact]
    public void PushMovesTheWholeRowAndThePairedBox()
    {
        // Boxes start at 3,6 4,6 2,4 13,4. From 1,4, Right pushes 2,4 and its partner 13,4 one
        // cell each. From 2,6, Right pushes the two-box row at 3,6 and 4,6 in one step. Each push
        // plays one moveCart.
        StartLevel();
        Press(DownArrow, DownArrow, RightArrow);
        Assert.Equal("3,6 4,6 3,4 14,4", Cells<BoxController>());
        Press(UpArrow, UpArrow, RightArrow);
        Assert.Equal("4,6 5,6 3,4 14,4", Cells<BoxController>());
        Assert.Equal("3,6 15,6", Cells<PlayerController>());
        Assert.Equal(2, Played("moveCart"));
    }

    [Fact]
    public void PushAgainstAWallMovesNothing()
    {
        // Up from 3,5 would push the box at 3,6 into a wall, so neither the boxes nor the player
        // move.
        StartLevel();
        Press(DownArrow, RightArrow, RightArrow, UpArrow);
        Assert.Equal("3,6 4,6 2,4 13,4", Cells<BoxController>());
        Assert.Equal("3,5 15,6", Cells<PlayerController>());
    }

    [Fact]
    public void TabHandsControlToTheOtherPlayerAndSwapsTheLights()
    {
        // Player 0's light starts at 2 against 0.2. After Tab, Left moves player 1 from 15,6 to
        // 14,6, and the intensities swap.
        StartLevel();
        Assert.Equal((2f, 0.2f), (Light("Light_L"), Light("Light_R")));
        Press(Tab, LeftArrow);
        Assert.Equal((0.2f, 2f), (Light("Light_L"), Light("Light_R")));
        Assert.Equal("1,6 14,6", Cells<PlayerController>());
        Assert.Equal(1, Played("switchPlayer"));
    }

    [Fact]
    public void DoorOpensWhileItsButtonIsPressedAndClosesWhenReleased()
    {
        // The path ends with player 0 on 4,4, where it holds the door open. Stepping off with Up
        // closes the door, and each change plays its sound once.
        StartLevel();
        Press(DownArrow, RightArrow, RightArrow, RightArrow, DownArrow);
        Assert.Equal(3f, DoorX());
        Assert.Equal(1, Played("doorOpen"));
        Press(UpArrow);
        Assert.Equal(4f, DoorX());
        Assert.Equal(1, Played("doorClose"));
    }

    [Fact]
    public void BoxOnTheTransporterIsSentToItsDestination()
    {
        // The fourth Right pushes the front box of the row onto 7,6. Over the next frames it is
        // sent to 7,4, with one teleport sound.
        StartLevel();
        Press(RightArrow, RightArrow, RightArrow, RightArrow);
        Run(25);
        Assert.Equal("6,6 7,4 2,4 13,4", Cells<BoxController>());
        Assert.Equal(1, Played("teleport"));
    }

    [Fact]
    public void InputWaitsForEveryTransportButNotForOneCutOffByAReset()
    {
        // Two transports started 10 frames apart are both running when Down comes 15 frames later,
        // and the Down is ignored. In the second run, Escape, Return and Return reset the level
        // mid-transport and dismiss the instructions, after which Down moves the player to 1,5.
        StartLevel();
        BoxController[] boxes = Object.FindObjectsOfType<BoxController>();
        boxes[0].StartTransport(new Vector3(5, 2));
        Run(10);
        boxes[1].StartTransport(new Vector3(6, 2));
        Run(15);
        Press(DownArrow);
        Assert.Equal("1,6 15,6", Cells<PlayerController>());

        StartLevel();
        Press(RightArrow, RightArrow, RightArrow, RightArrow, Escape, Return, Return, DownArrow);
        Assert.Equal("1,5 15,6", Cells<PlayerController>());
    }

    [Fact]
    public void TransportIsCancelledWhileABoxStandsOnTheDestination()
    {
        // After the first transport, a box occupies 7,4. The next push puts another box on 7,6,
        // but it stays there, and the teleport count remains 1.
        StartLevel();
        Press(RightArrow, RightArrow, RightArrow, RightArrow);
        Run(25);
        Press(RightArrow);
        Run(25);
        Assert.Equal("7,6 7,4 2,4 13,4", Cells<BoxController>());
        Assert.Equal(1, Played("teleport"));
    }

    [Fact]
    public void RoomClearsWhenEveryPlayerIsSafe()
    {
        // The sounds are checked with greater than zero rather than an exact count. A timeScale of
        // 0 shows the win menu froze the game.
        StartLevel();
        Press(ClearRoomKeys);
        Assert.True(Player(0).IsSafe && Player(1).IsSafe);
        Assert.True(Played("safeDing") > 0);
        Assert.True(Played("clearRoom") > 0);
        Assert.True(Shown("WinMenu"));
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void PlayerStoppingOnASpillFizzlesAndDies()
    {
        // The fourth Down stops player 0 on a spill at 1,2. The red channel of its renderer's tint
        // must lie between 0.3 and 0.99: no longer white, but not yet dark.
        StartLevel();
        Press(DownArrow, DownArrow, DownArrow, DownArrow);
        Assert.True(Shown("DiedMenu"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(1, Played("fizzle"));
        MaterialPropertyBlock tint = new MaterialPropertyBlock();
        Player(0).GetComponentInChildren<Renderer>().GetPropertyBlock(tint);
        Assert.InRange(tint.GetColor("_Color").r, 0.3f, 0.99f);
    }

    [Fact]
    public void LevelMenusPauseSkipResetAndExit()
    {
        // Instructions open with time stopped. Return then Escape pauses, and a second Escape
        // resumes at timeScale 1. In the pause menu, Down then Return skips to 01. In 01, Return
        // on the first entry reloads the level and puts the player back on 1,6 after its step
        // right. Up then Return leaves for MainMenu with time running.
        Load("00");
        Assert.True(Shown("Instructions"));
        Assert.Equal(0f, Time.timeScale);
        Press(Return, Escape);
        Assert.True(Shown("PauseMenu"));
        Assert.Equal(0f, Time.timeScale);
        Press(Escape);
        Assert.False(Shown("PauseMenu"));
        Assert.Equal(1f, Time.timeScale);
        Press(Escape, DownArrow, Return);
        Assert.Equal("01", Scene());
        Press(Return, RightArrow, Escape, Return);
        Assert.Equal("01", Scene());
        Assert.Equal("1,6 15,6", Cells<PlayerController>());
        Press(Return, Escape, UpArrow, Return);
        Assert.Equal("MainMenu", Scene());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void EscapeDoesNothingWhileInstructionsOrTheWinMenuShow()
    {
        // Escape is ignored both while the instructions show and once the win menu is up. Return
        // on the win menu then loads 01.
        Load("00");
        Press(Escape);
        Assert.False(Shown("PauseMenu"));
        Press(Return);
        Press(ClearRoomKeys);
        Press(Escape);
        Assert.False(Shown("PauseMenu"));
        Assert.True(Shown("WinMenu"));
        Press(Return);
        Assert.Equal("01", Scene());
    }

    [Fact]
    public void DisabledNextLevelKeepsTheLevel()
    {
        // The private field disableNextLevel is set by reflection, so renaming it breaks this test
        // at run time, not at compile time. With the field set, Return on the win menu stays in
        // 00.
        StartLevel();
        LevelController controller = Object.FindObjectOfType<LevelController>();
        typeof(LevelController).GetField("disableNextLevel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(controller, true);
        Press(ClearRoomKeys);
        Press(Return);
        Assert.Equal("00", Scene());
        Assert.True(Shown("WinMenu"));
    }

    [Theory]
    [InlineData("Start", "00")]
    [InlineData("07", "08")]
    [InlineData("19", "End")]
    public void NextSceneFollowsTheLevelOrder(string scene, string next)
    {
        // Covers the first step, a middle level and the last level, which leads to End.
        // LoadNextScene is called directly, and one frame makes the load happen.
        Load(scene);
        Levels.LoadNextScene();
        Run(1);
        Assert.Equal(next, Scene());
    }

    [Fact]
    public void EndScreenShowsTheExplanationThenCreditsThenMainMenu()
    {
        // Return first swaps the explain panel for the credits, then goes to MainMenu.
        Load("End");
        Assert.True(Shown("explain") && !Shown("credits"));
        Assert.Equal("menuMusic", Music().clip.name);
        Press(Return);
        Assert.True(Shown("credits") && !Shown("explain"));
        Press(Return);
        Assert.Equal("MainMenu", Scene());
    }

    [Fact]
    public void OneAudioManagerKeepsItsTrackAcrossLoadsAndEffectsComeFromTheirList()
    {
        // The offset between the track time and unscaled time is stored after 25 frames. Two loads
        // later, the only AudioManager must be the same object, and its track must still match
        // that offset to three decimals, which fails if the music restarted. The last one-shot
        // comes from the box push and must be one of the moveCart clips.
        Load("Start");
        AudioManager first = AudioManager.Instance;
        Run(25);
        float playedFor = Music().time - Time.unscaledTime;
        Press(Return, Return, RightArrow, RightArrow);
        Assert.Equal("00", Scene());
        Assert.Same(first, Object.FindObjectsOfType<AudioManager>().Single());
        Assert.Equal(playedFor + Time.unscaledTime, Music().time, 3);
        SFX sfx = AudioManager.Instance.Sfx;
        Assert.Contains(sfx.GetComponent<AudioSource>().OneShotsPlayed.Last(), sfx.moveCart);
    }

    [Fact]
    public void SpaceSkipsToTheNextScene()
    {
        // Space during play loads the next level straight away.
        StartLevel();
        Press(Space);
        Assert.Equal("01", Scene());
    }

    [Fact]
    public void LightingSettingsFillRenderSettingsAndSafeMarkersBob()
    {
        // After loading, RenderSettings holds flat ambient light with these exact sky and ground
        // colours. The marker carrying Sin moves along z, so after 25 frames its local z is not 0.
        StartLevel();
        Assert.Equal(AmbientMode.Flat, RenderSettings.ambientMode);
        Assert.Equal(new Color(0.5f, 0.5f, 0.6f, 1f), RenderSettings.ambientSkyColor);
        Assert.Equal(new Color(0.2f, 0.2f, 0.2f, 1f), RenderSettings.ambientGroundColor);
        Transform marker = Object.FindObjectOfType<Sin>().transform;
        Run(25);
        Assert.NotEqual(0f, marker.localPosition.z);
    }
}

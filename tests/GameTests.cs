/*
 * xUnit tests drive GameController and MainUtility through the stubbed engine and check the active
 * scene, which objects are shown, time scale, sound pause, hit points, PlayerPrefs and printed ad
 * lines. The constructor runs before each test, so every test starts from empty PlayerPrefs, time
 * scale 1, console output captured in output, and MainMenu loaded by Scenes.Boot. Time moves only
 * through Frames, which runs 0.1 s frames with the given keys released on each.
 */
using System;
using PixelCrushers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    /// <summary>
    /// The value goes through Color32's implicit conversion, so it can be compared with the text
    /// colour the menu gives the chosen difficulty.
    /// </summary>
    static readonly Color Highlight = new Color32(0x00, 0xcf, 0xff, 0xff);
    readonly System.IO.StringWriter output = new();

    public GameTests()
    {
        // PlayerPrefs live in PlayerPrefs.txt, so without this a save slot or flag from an earlier
        // test or run would carry over.
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1f;
        Console.SetOut(output);
        Scenes.Boot();
    }

    static GameController Game => GameController.instance;

    static MainUtility Menu => GameObject.FindObjectOfType<MainUtility>();

    static FPSPlayer Player => GameObject.FindObjectOfType<FPSPlayer>();

    static string Scene => SceneManager.GetActiveScene().name;

    static GameObject Find(string name) => GameObject.FindAny(name);

    /// <summary>
    /// This reads activeSelf, so a child under a hidden parent, such as Easy under DifficultyGui,
    /// still counts as shown.
    /// </summary>
    static bool Shown(string name) => Find(name).activeSelf;

    static Color TextColor(string name) => Find(name).GetComponent<Text>().color;

    static void Load(string scene) => SceneManager.LoadScene(scene);

    static void Frames(float seconds, params KeyCode[] keys)
    {
        // The loop runs ten frames per second asked for: Frames(0.1f) is one frame, and Frames(2f)
        // is 20.
        for (var i = 0; i < seconds * 10; i++)
        {
            Engine.Frame(0.1f, keys);
        }
    }

    static void AssertRunning(bool running)
    {
        // Running means time scale exactly 1 with sound on; paused means 0 with sound paused.
        Assert.Equal(running ? 1f : 0f, Time.timeScale);
        Assert.Equal(!running, AudioListener.pause);
    }

    [Fact]
    public void LevelStartResetsTimeSavesOnceWhenFlaggedAndSetsControls()
    {
        // The paused state is set first, so the assertions show that starting the level undoes it.
        Time.timeScale = 0f;
        AudioListener.pause = true;
        Load("Level1");
        var input = GameObject.FindObjectOfType<InputControl>();
        AssertRunning(true);
        Assert.False(SaveSystem.HasSavedGameInSlot(1));
        Assert.True(input.isMobileControl && Shown("MobileGui") && !Shown("Finish"));
        Game.SetTouchSensitivity(0.5f);
        Assert.Equal(0.5f, input.touchSensitivityY);

        // With RemoveSave set, starting Level2 saves to slot 1 and the next start of Level1 does
        // not, so the slot still names Level2.
        PlayerPrefs.SetInt("RemoveSave", 1);
        Load("Level2");
        Load("Level1");
        SaveSystem.LoadFromSlot(1);
        Assert.Equal("Level2", Scene);
    }

    [Fact]
    public void EscapePausesUntilGameOverAndKeysHealAndLoad()
    {
        PlayerPrefs.SetInt("RemoveSave", 1);
        Load("Level2");
        Load("Level1");
        // One frame with Escape released is enough to pause.
        Frames(0.1f, KeyCode.Escape);
        AssertRunning(false);
        Assert.True(Shown("PauseGui") && !Shown("MobileGui"));
        Game.SetPause();
        AssertRunning(true);
        Player.ApplyDamage(70f);
        // From 100 the damage leaves 30, and H is expected to heal that to 80.
        Frames(0.1f, KeyCode.H);
        Assert.Equal(80f, Player.hitPoints);
        // While the player lives, L leaves the scene unchanged; after the death below, the same
        // key loads Level2.
        Frames(0.1f, KeyCode.L);
        Assert.Equal("Level1", Scene);

        Player.ApplyDamage(100f);
        // Once the player has died, Escape no longer opens the pause screen.
        Frames(0.1f, KeyCode.Escape);
        Assert.False(Shown("PauseGui"));
        Frames(0.1f, KeyCode.L);
        Assert.Equal("Level2", Scene);
        Assert.Contains("MissionEnd", output.ToString());
    }

    [Fact]
    public void FinishAppearsAfterLastEnemyAndDeathShowsLoseAfterDelay()
    {
        Load("Level1");
        GameObject.FindObjectOfType<NPC>().Die();
        Assert.False(Shown("Finish"));
        // Finish shows only when the second and last registered NPC has died.
        GameObject.FindObjectOfType<NPC>().Die();
        Assert.True(Shown("Finish"));

        Player.ApplyDamage(200f);
        // Twenty frames after the death are not enough for the lose screen and two more are, which
        // puts the delay past 2 s of scaled time.
        Frames(2f);
        Assert.False(Shown("LoseGui"));
        Frames(0.2f);
        Assert.True(Shown("LoseGui"));
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void NextRestartAndMenuLoadAndFlagSave()
    {
        Load("Level1");
        // Moving on from Level1 loads Level2 and saves to slot 1; a restart stays on Level2 and
        // shows the MissionEnd ad.
        Game.NextLevel();
        Assert.Equal("Level2", Scene);
        Assert.True(SaveSystem.HasSavedGameInSlot(1));
        Game.OnBtnRestart();
        Assert.Equal("Level2", Scene);
        Assert.Contains("MissionEnd", output.ToString());
        Game.OnBtnMenu();
        Assert.Equal("MainMenu", Scene);
        // Going back to the menu sets the RemoveSave flag.
        Assert.Equal(1, PlayerPrefs.GetInt("RemoveSave"));
    }

    [Fact]
    public void AutoSaveDisablesPointsBeforeLastInactiveThenShowsMessage()
    {
        Load("Level1");
        // With SavePoint2 inactive, an auto save hides SavePoint1 and keeps SavePoint3, and the
        // message shows only on a save made after 1.1 s.
        Find("SavePoint2").SetActive(false);
        Game.OnAutoSave();
        Assert.True(!Shown("SavePoint1") && Shown("SavePoint3") && !Shown("AutoSaveMsg"));
        Frames(1.1f);
        Game.OnAutoSave();
        Assert.True(Shown("AutoSaveMsg"));
    }

    [Fact]
    public void ButtonsAndTimeScale()
    {
        Load("Level1");
        Game.ShowArmedBtns(false);
        Assert.False(Shown("ArmedGui"));
        Game.ShowGrenadeBtn(false);
        // The grenade button is expected to be shown at alpha 0.5 and dimmed to 0.125.
        Assert.Equal(0.125f, Find("GrenadeBtn").GetComponent<Image>().color.a);
        Game.ShowGrenadeBtn(true);
        Assert.Equal(0.5f, Find("GrenadeBtn").GetComponent<Image>().color.a);

        Game.SetTimeScale(1.5f);
        Assert.Equal(1f, Time.timeScale);
        Game.SetTimeScale(-1f);
        AudioListener.pause = true;
        Game.OnBtnMoreGames();
        AssertRunning(true);
    }

    [Theory]
    [InlineData("Level1", "WinGui")]
    [InlineData("Level2", "GameOverGui")]
    public void OnlyPlayerEnteringFinishCompletesLevel(string level, string screen)
    {
        Load(level);
        // The new collider on NPC1 makes the finish receive a collider that is not the player's,
        // and it must not end the level.
        Find("Finish").SendMessage("OnTriggerEnter", Find("NPC1").AddComponent<Collider>());
        Assert.Equal(1f, Time.timeScale);
        Find("Finish").SendMessage("OnTriggerEnter", Find("PlayerBody").GetComponent<Collider>());
        // Completing a level is expected to store 3 under the level's name. Level1 shows WinGui,
        // and Level2, which has no next level, shows GameOverGui.
        Assert.Equal(3, PlayerPrefs.GetInt(level));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Shown(screen));
    }

    [Fact]
    public void HealOfferBelow40HealsThroughRewardedVideo()
    {
        Load("Level1");
        Player.ApplyDamage(60f);
        // At 40 hit points the heal offer stays hidden, and at 30 it opens and stops time.
        Game.OnBtnSomeHeal();
        Assert.False(Shown("DlgReward"));
        Player.ApplyDamage(10f);
        Game.OnBtnSomeHeal();
        Assert.True(Shown("DlgReward"));
        Assert.Equal(0f, Time.timeScale);
        Game.OnBtnWatchVideo();
        Frames(0.1f);
        // The ad stub grants its reward one frame after the video starts, healing 30 to 50.
        Assert.Equal(50f, Player.hitPoints);
        AssertRunning(true);

        Time.timeScale = 0f;
        // With no ad service the video button heals nothing, but the game is still expected to
        // resume.
        AdsManager.Instance = null;
        Game.OnBtnWatchVideo();
        Frames(0.1f);
        Assert.Equal(50f, Player.hitPoints);
        AssertRunning(true);
    }

    [Fact]
    public void MenuEnablesLoadOnlyWithSaveAndSelectsDifficulty()
    {
        // On a fresh boot with no save, Load is disabled with greyed text and Normal is
        // highlighted.
        Assert.False(Find("LoadBtn").GetComponent<Button>().interactable);
        Assert.Equal(new Color32(0x63, 0x63, 0x63, 0xff), TextColor("LoadBtnText"));
        Assert.Equal(Highlight, TextColor("NormalText"));

        Menu.OnBtnDifficulty();
        Assert.True(Shown("DifficultyGui") && !Shown("MainMenuGui"));
        Menu.OnBtnSelectDifficulty(0);
        Assert.NotEqual(Highlight, TextColor("NormalText"));
        // The difficulty panel stays open after 0.9 s and is expected to close, with the main menu
        // back, by about 1.1 s.
        Frames(0.9f);
        Assert.True(Shown("DifficultyGui"));
        Frames(0.2f);
        Assert.True(!Shown("DifficultyGui") && Shown("MainMenuGui"));

        Load("Level1");
        SaveSystem.SaveToSlot(1);
        Load("MainMenu");
        // Once slot 1 has a save, Load is enabled and the Easy choice made earlier is still
        // highlighted after the reload.
        Assert.True(Find("LoadBtn").GetComponent<Button>().interactable);
        Assert.Equal(Highlight, TextColor("EasyText"));
    }

    [Fact]
    public void MenuButtonsToggleObjectsLoadLevelsAndExit()
    {
        var quit = false;
        Application.quitting += () => quit = true;
        Menu.Exit();
        Assert.True(quit);

        Menu.ToggleObject(Find("Loading"));
        Menu.ToggleObject(Find("MainMenuGui"));
        Menu.SetTrue(Find("DifficultyGui"));
        Menu.SetFalse(Find("Easy"));
        Assert.True(Shown("Loading") && !Shown("MainMenuGui") && Shown("DifficultyGui") && !Shown("Easy"));
        Menu.RestartLevel();
        Assert.True(!Shown("Loading") && Shown("MainMenuGui"));
        Menu.LoadLevel("Level2");
        // The ad stub prints an interstitial with its Location, so this expects an ad shown at
        // Loading.
        Assert.Contains("Loading", output.ToString());
        SaveSystem.SaveToSlot(1);
        Load("MainMenu");
        // Load is expected to open the scene named in slot 1, here Level2.
        Menu.OnBtnLoad();
        Assert.Equal("Level2", Scene);
    }
}

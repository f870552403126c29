// The build's scenes, with only the objects that the scripts use.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public static void Boot()
    {
        // A scene's position in the list is its build index: Boot 0, MainMenu 1, Level1 2, Level2
        // 3. Level2 has an empty next level name.
        SceneManager.scenes = new() { ("Boot", () => { }), ("MainMenu", MainMenu), ("Level1", () => Level(1, "Level2")), ("Level2", () => Level(2, "")) };
        // AdsManager marks itself kept in Awake, so it outlives scene loads. A new one is made
        // only while Instance is unset, as on the first Boot or after a test clears it.
        if (!AdsManager.Instance)
        {
            new GameObject("AdsManager").AddComponent<AdsManager>();
        }

        // Loading index 1 first drops every object that is not kept, then lays out MainMenu and
        // calls Start on its active scripts.
        SceneManager.LoadScene(1);
        Engine.Frame(0.1f);
    }

    static GameObject New(string name, bool active = true, GameObject parent = null)
    {
        var target = new GameObject(name);
        // An inactive object stays in GameObject.All, so FindAny still returns it, while
        // FindObjectOfType skips its components.
        target.SetActive(active);
        target.transform.parent = parent?.transform;
        return target;
    }

    static GameObject NewButton(string name, GameObject parent)
    {
        var button = New(name, true, parent);
        button.AddComponent<Button>();
        // The label is a child named after its button, so LoadBtn gets LoadBtnText, which the
        // tests read text colours from.
        New(name + "Text", true, button).AddComponent<Text>();
        return button;
    }

    static void MainMenu()
    {
        var menu = New("MainUtility").AddComponent<MainUtility>();
        menu.Loading = New("Loading", false);
        menu.difficultyGui = New("DifficultyGui", false);
        menu.mainMenuGui = New("MainMenuGui");
        menu.LoadBtn = NewButton("LoadBtn", menu.mainMenuGui);
        // The array order is Easy, Normal, Hard, so difficulty 0 is Easy.
        menu.difficultyBtns = new[] { "Easy", "Normal", "Hard" }.Select(n => NewButton(n, menu.difficultyGui).GetComponent<Button>()).ToArray();
    }

    static void Level(int levelId, string nextLevel)
    {
        var game = New("GameController").AddComponent<GameController>();
        game.levelId = levelId;
        game.nextLevel = nextLevel;
        game.mobileGuiElements = new[] { New("MobileGui") };
        game.armedGuiElements = new[] { New("ArmedGui") };
        game.grenadeBtn = New("GrenadeBtn");
        game.grenadeBtn.AddComponent<Image>();
        game.gameOverGui = New("GameOverGui", false);
        game.winGui = New("WinGui", false);
        game.loseGui = New("LoseGui", false);
        game.pauseGui = New("PauseGui", false);
        game.dlgReward = New("DlgReward", false);
        game.autoSaveMsg = New("AutoSaveMsg", false);
        game.savePoint = new[] { New("SavePoint1"), New("SavePoint2"), New("SavePoint3") };
        game.finishTrigger = New("Finish");
        game.finishTrigger.AddComponent<LevelEndTrigger>();
        // These are added after GameController's Awake has run, but all are in place when Start
        // runs after the layout.
        game.gameObject.AddComponent<InputControl>();
        game.gameObject.AddComponent<NPCRegistry>();
        var player = New("Player");
        player.tag = "Player";
        player.AddComponent<FPSPlayer>();
        // The player's only collider sits on the child PlayerBody, whose transform root is Player.
        New("PlayerBody", true, player).AddComponent<Collider>();
        var camera = New("MainCamera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraControl>().playerObj = player;
        New("NPC1").AddComponent<NPC>();
        New("NPC2").AddComponent<NPC>();
    }
}

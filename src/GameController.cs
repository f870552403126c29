/*
 * Runs one level's session: on start it sets up touch input and the mobile GUI, each frame it
 * handles the pause, load and heal keys, and it drives the win, lose, restart and menu flows.
 * Pausing and end-of-level screens work by setting Time.timeScale to 0 and pausing AudioListener.
 * Start resets both, and the restart, menu and load buttons reset them before leaving. A
 * PlayerPrefs flag named RemoveSave crosses scene loads: NextLevel, restart and menu set it, and
 * the next Start clears it and overwrites save slot 1. LevelEndTrigger finds this controller with
 * FindObjectOfType to report completion.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using PixelCrushers;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Holds whichever controller ran Awake last; no code here clears it when that object is
    /// destroyed.
    /// </summary>
    public static GameController instance;
    public int levelId;
    public string nextLevel;
    [Space(10)]
    public bool isMobileControl;
    public GameObject[] mobileGuiElements;
    [Space(10)]
    public GameObject[] armedGuiElements;
    public GameObject grenadeBtn;
    public Image weaponIcon;
    [Space(10)]
    public GameObject gameOverGui;
    public GameObject winGui;
    public GameObject loseGui;
    public GameObject pauseGui;
    public GameObject dlgReward;
    [Space(10)]
    public GameObject autoSaveMsg;
    [Space(10)]
    public GameObject[] savePoint;
    public GameObject finishTrigger;
    [Space(10)]
    public Text ammo;
    public Text grenade;
    public Text health;

    /// <summary>
    /// isPaused is flipped only by SetPause. isGameOver is set by PlayerDied and LevelCompleted; it
    /// stops Escape from pausing and lets L load the save.
    /// </summary>
    private bool isPaused;
    private bool isGameOver;
    public float touchSensitivityX = 0.25f;
    public float touchSensitivityY = 0.25f;

    private void Awake()
    {
        GameController.instance = this;
    }

    // Use this for initialization
    private void Start()
    {
        // timeScale and AudioListener.pause persist across scene loads, and NextLevel loads while
        // LevelCompleted has left time frozen, so both are reset before play.
        Time.timeScale = 1f;
        AudioListener.pause = false;
        // The flag is cleared before saving, so this runs once per flagged load. Saving slot 1
        // here replaces the old save with this scene's state at Start, so a later load begins
        // here.
        if(PlayerPrefs.GetInt("RemoveSave", 0)==1)
        {
            PlayerPrefs.SetInt("RemoveSave", 0);
            PixelCrushers.SaveSystem.SaveToSlot(1);
        }

        SetControl();

        if (finishTrigger)
        {
            finishTrigger.SetActive(false);
        }
    }

     

    void SetControl()
    {
        // Overrides any inspector value, so SetPause and ShowArmedBtns take their mobile branches
        // unless the field is changed later.
        isMobileControl = true;
        // The scene must contain an InputControl; otherwise input is null and the next line
        // throws.
        var input = GameObject.FindObjectOfType<InputControl>();
        input.isMobileControl = isMobileControl;
        input.touchSensitivityX = touchSensitivityX;
        input.touchSensitivityY = touchSensitivityY;

        foreach (GameObject target in mobileGuiElements)
        {
            target.SetActive(isMobileControl);
        }
    }

    public void SetTouchSensitivity(float sensitivity)
    {
        touchSensitivityX = sensitivity;
        touchSensitivityY = sensitivity;

        var input = GameObject.FindObjectOfType<InputControl>();
        input.touchSensitivityX = touchSensitivityX;
        input.touchSensitivityY = touchSensitivityY;
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (isGameOver == false)
            {
                SetPause();
            }
        }

        // Loading is offered only from the lose/win state or the pause menu, not during normal
        // play.
        if(Input.GetKeyUp(KeyCode.L))
        {
            if (isGameOver || isPaused)
                OnBtnLoad();
        }

        // Heals 50 hit points through the first FPSPlayer found; this throws if there is none.
        if(Input.GetKeyUp(KeyCode.H))
        {
            FindObjectOfType<FPSPlayer>().HealPlayer(50f, false);
        }

    }

    public void SetPause()
    {
        // Toggling means a second call undoes the first and restores the mobile buttons, time and
        // audio.
        isPaused = !isPaused;
        pauseGui.SetActive(isPaused);
        AudioListener.pause = isPaused;
        if (isMobileControl)
        {
            foreach (GameObject target in mobileGuiElements)
            {
                target.SetActive(!isPaused);
            }
        }

        Time.timeScale = isPaused ? 0f : 1f;
    }

    public void EnemieDie()
    {
        NPCRegistry registry = GameObject.FindObjectOfType<NPCRegistry>();
        // The finish trigger, hidden in Start, appears only once the registry holds no NPCs. Both
        // NPCRegistry and finishTrigger must exist for this to run without error.
        if (registry.Npcs.Count == 0 && finishTrigger)
        {
            finishTrigger.SetActive(true);
        }
    }

    IEnumerator PlayerDied()
    {
        isGameOver = true;

        // WaitForSeconds counts scaled time, so if time is frozen before it ends, the lose screen
        // is delayed until time runs again.
        yield return new WaitForSeconds(2.1f);

        Time.timeScale = 0f;

        loseGui.SetActive(true);
    }

    public void NextLevel()
    {
        PlayerPrefs.SetInt("RemoveSave", 1);

        SaveSystem.LoadScene(nextLevel);
    }

    public void OnBtnRestart()
    {
        Time.timeScale = 1f;
        AudioListener.pause = false;
        PlayerPrefs.SetInt("RemoveSave", 1);

        if (AdsManager.Instance)
        {
            AdsManager.Instance.ShowAds(Location.MissionEnd);
        }

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void OnBtnMenu()
    {
        Time.timeScale = 1f;
        AudioListener.pause = false;
        PlayerPrefs.SetInt("RemoveSave", 1);

        SceneManager.LoadScene(1);
    }

    public void OnAutoSave()
    {
        // Any call after the first second of the level only shows the save message. The pruning
        // below runs only right after load.
        if (Time.timeSinceLevelLoad > 1f)
        {
            autoSaveMsg.SetActive(true);
            return;
        }

        int index = 0;

        // Finds the highest-indexed inactive save point. With four points where only index 2 is
        // inactive, index is 2 and points 0 and 1 are then disabled. If all are active, index
        // stays 0 and nothing changes.
        for (int i = 0; i < savePoint.Length; i++)
        {
            if (savePoint[i].activeSelf == false)
                index = i;
        }

        for (int i = 0; i < index; i++)
        {
            savePoint[i].SetActive(false);
        }
    }

    public void OnBtnLoad()
    {
        Time.timeScale = 1f;
        AudioListener.pause = false;

        if (AdsManager.Instance)
        {
            AdsManager.Instance.ShowAds(Location.MissionEnd);
        }
        SaveSystem.LoadFromSlot(1);
    }

    public void OnBtnMoreGames()
    {
        Time.timeScale = 1f;
        AudioListener.pause = false;

        if (AdsManager.Instance)
        {
            AdsManager.Instance.ShowMoreGames();
        }
    }

    public void ShowArmedBtns(bool armed)
    {
        if (isMobileControl)
        {
            foreach (GameObject target in armedGuiElements)
            {
                target.SetActive(armed);
            }
        }
        else
        {
            // On non-mobile control only the first element is toggled, so the array must hold at
            // least one entry.
            armedGuiElements[0].SetActive(armed);
        }
    }

    public void ShowGrenadeBtn(bool show)
    {
        // The button stays visible in both cases. Only its alpha changes, to 0.125 for unavailable
        // and 0.5 for available.
        grenadeBtn.SetActive(true);
        if (!show)
        {
            // Color is a struct, so it is copied, edited and assigned back; changing it in place
            // would not affect the Image.
            Color tmp = grenadeBtn.GetComponent<Image>().color;
            tmp.a = 0.125f;
            grenadeBtn.GetComponent<Image>().color = tmp;
        }
        else
        {
            Color tmp = grenadeBtn.GetComponent<Image>().color;
            tmp.a = 0.5f;
            grenadeBtn.GetComponent<Image>().color = tmp;
        }
    }

    public void LevelCompleted()
    {
        // The key is built from the level number. levelId 4 writes 3 to "Level4".
        PlayerPrefs.SetInt("Level" + levelId, 3);
        isGameOver = true;
        Time.timeScale = 0f;

        // Only an empty string shows the final game-over screen. A null nextLevel is not equal to
        // string.Empty and shows the win screen.
        if (nextLevel == string.Empty)
        {
            gameOverGui.SetActive(true);
        }
        else
        {
            winGui.SetActive(true);
        }

       
        
        if (AdsManager.Instance)
        {
            AdsManager.Instance.ShowAds(Location.MissionEnd);
        }
    }

    public void OnBtnSomeHeal()
    {
        FPSPlayer player = Camera.main.transform.GetComponent<CameraControl>().playerObj.GetComponent<FPSPlayer>();
        // At 40 hit points or more nothing happens. Below that, time freezes and the reward dialog
        // opens.
        if(player.hitPoints<40f)
        {
            Time.timeScale = 0f;
            dlgReward.SetActive(true);
        }
    }

    public void OnBtnWatchVideo()
    {
        if (AdsManager.Instance)
        {
            // Time stays frozen and audio muted while a reward ad shows. If the ad cannot show,
            // play resumes at once. RewardedHeal resumes play after the reward.
            if (AdsManager.Instance.ShowAdsReward())
            {
                Time.timeScale = 0f;
                AudioListener.pause = true;
            }
            else
            {
                Time.timeScale = 1f;
                AudioListener.pause = false;
            }
        }
        else
        {
            Time.timeScale = 1f;
            AudioListener.pause = false;
        }
    }

    public void RewardedHeal()
    {

        FPSPlayer player = Camera.main.transform.GetComponent<CameraControl>().playerObj.GetComponent<FPSPlayer>();
        player.HealPlayer(20f, false);

        AudioListener.pause = false;
        Time.timeScale = 1f;
    }

    public void SetTimeScale(float timeScale)
    {
        // Values outside 0..1 are clamped: 1.5 becomes 1 and -0.2 becomes 0, so this cannot speed
        // the game up.
        Time.timeScale = Mathf.Clamp01(timeScale);
    }

    
}

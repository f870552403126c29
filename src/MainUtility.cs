/*
 * Handles main-menu buttons. It enables the load button only when save slot 1 holds a game and
 * highlights the stored difficulty. It loads scenes or the saved game after showing a loading
 * panel and, if an ad manager exists, an ad. Difficulty is stored in the PlayerPrefs key
 * Difficulty as an index into difficultyBtns, so the array order must match the stored values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PixelCrushers;

public class MainUtility : MonoBehaviour
{
    public GameObject Loading;
    public GameObject LoadBtn;
    public GameObject difficultyGui, mainMenuGui;
    public Button[] difficultyBtns;

    void Start()
    {
        // Both button branches set interactable and the label color together, so the button's look
        // matches whether it can be pressed.
        if(PixelCrushers.SaveSystem.HasSavedGameInSlot(1))
        {
            LoadBtn.GetComponent<Button>().interactable = true;
            LoadBtn.GetComponentInChildren<Text>().color = new Color32(0xdf, 0xfa, 0xff, 0xff);
        }
        else
        {
            LoadBtn.GetComponent<Button>().interactable = false;
            LoadBtn.GetComponentInChildren<Text>().color = new Color32(0x63, 0x63, 0x63, 0xff);
        }

        foreach(Button b in difficultyBtns)
        {
            b.GetComponentInChildren<Text>().color = new Color32(0xdf, 0xf9, 0xff, 0xff);
        }

        // When nothing is stored, the default of 1 highlights the second button. A stored value
        // outside the array's range throws here.
        difficultyBtns[PlayerPrefs.GetInt("Difficulty", 1)].GetComponentInChildren<Text>().color = new Color32(0x00, 0xcf, 0xff, 0xff);
    }

    public void Exit()
    {
        Application.Quit();
    }

    public void SetTrue(GameObject target)
    {
        target.SetActive(true);
    }

    public void SetFalse(GameObject target)
    {
        target.SetActive(false);
    }

    public void ToggleObject(GameObject target)
    {
        target.SetActive(!target.activeSelf);
    }

    public void LoadLevel(string name)
    {
        Loading.SetActive(true);

        if (AdsManager.Instance)
        {
            AdsManager.Instance.ShowAds(Location.Loading);
        }

        SceneManager.LoadScene(name);
    }

    public void OpenURL(string url)
    {
        Application.OpenURL(url);
    }

    public void RestartLevel()
    {
        Loading.SetActive(true);

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void OnBtnLoad()
    {
        Loading.SetActive(true);

        if (AdsManager.Instance)
        {
            AdsManager.Instance.ShowAds(Location.Loading);
        }

        SaveSystem.LoadFromSlot(1);
    }

    public void OnBtnMoreGames()
    {
        if (AdsManager.Instance)
        {
            AdsManager.Instance.ShowMoreGames();
        }
    }

    public void ShowAds()
    {
        if (AdsManager.Instance)
        {
            AdsManager.Instance.ShowAds(Location.Loading);
        }
    }

    public void OnBtnDifficulty()
    {
        mainMenuGui.SetActive(false);
        difficultyGui.SetActive(true);
    }

    /// <summary>
    /// num comes from the button and must be a valid index into difficultyBtns, or the highlight
    /// below throws after the value is already saved.
    /// </summary>
    public void OnBtnSelectDifficulty(int num)
    {
        PlayerPrefs.SetInt("Difficulty", num);
        foreach (Button b in difficultyBtns)
        {
            b.GetComponentInChildren<Text>().color = new Color32(0xdf, 0xf9, 0xff, 0xff);
        }

        difficultyBtns[num].GetComponentInChildren<Text>().color = new Color32(0x00, 0xcf, 0xff, 0xff);

        // Invoke finds the method by its name string, so renaming HideDifficultyGui breaks it
        // silently. The one-second delay counts scaled time, so it does not fire while timeScale
        // is 0.
        Invoke("HideDifficultyGui", 1f);
    }

    void HideDifficultyGui()
    {
        mainMenuGui.SetActive(true);
        difficultyGui.SetActive(false);
    }
}

// Stand-in for the save system: a slot keeps, in PlayerPrefs, the name of the scene that was active when it was saved.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PixelCrushers;

public static class SaveSystem
{
    public static void SaveToSlot(int slotNumber) => PlayerPrefs.SetString("SaveSlot" + slotNumber, SceneManager.GetActiveScene().name);

    public static bool HasSavedGameInSlot(int slotNumber) => PlayerPrefs.GetString("SaveSlot" + slotNumber) != "";

    public static void LoadFromSlot(int slotNumber)
    {
        if (HasSavedGameInSlot(slotNumber))
        {
            LoadScene(PlayerPrefs.GetString("SaveSlot" + slotNumber));
        }
    }

    public static void LoadScene(string sceneName) => SceneManager.LoadScene(sceneName);
}

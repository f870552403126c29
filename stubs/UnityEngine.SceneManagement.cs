// Stand-in for Unity's scene loading: the build's scenes are a list of names and the code that lays each out.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement;

public struct Scene
{
    public string name;
}

public static class SceneManager
{
    // In build order; the example fills it.
    public static List<(string name, Action layout)> scenes = new();
    static int active;

    public static Scene GetActiveScene() => new Scene { name = scenes[active].name };

    public static void LoadScene(string sceneName) => LoadScene(scenes.FindIndex(s => s.name == sceneName));

    public static void LoadScene(int sceneBuildIndex)
    {
        GameObject.All.RemoveAll(g => !g.kept);
        Engine.routines.RemoveAll(r => !GameObject.All.Contains(r.owner.gameObject));
        var kept = GameObject.All.Count;
        Time.timeSinceLevelLoad = 0f;
        active = sceneBuildIndex;
        scenes[sceneBuildIndex].layout();
        // Start, once all the new scene's scripts are awake.
        foreach (var script in GameObject.All.Skip(kept).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
        {
            script.Call("Start");
        }
    }
}

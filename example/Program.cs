// The host's part: turns each typed line into a key, a wait, a trigger or a call, runs a frame and prints the scene.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

var quit = false;
// The loop checks this flag before it reads each line, so after Quit the current command still
// runs its frame and prints the scene.
Application.quitting += () => quit = true;
Scenes.Boot();
Show();
string line;
while (!quit && (line = Console.ReadLine()) != null)
{
    // The line splits into at most two parts: the first word picks the command, and the rest of
    // the line, spaces included, is its one argument.
    var words = line.Split(' ', 2);
    // A first word that names a KeyCode, such as Escape, becomes a key released during the frame
    // that closes this command.
    var keys = Enum.TryParse(words[0], out KeyCode key) ? new[] { key } : new KeyCode[0];
    if (words[0] == "wait")
    {
        // The loop starts at 1 because the frame after the branches adds one more: "wait 2" runs
        // 19 frames here plus that one, 20 frames of 0.1 s.
        for (var i = 1; i < double.Parse(words[1]) * 10; i++)
        {
            Engine.Frame(0.1f);
        }
    }
    else if (words[0] == "enter")
    {
        // Physics reports no trigger of an inactive object.
        var trigger = GameObject.FindAny(words[1]);
        if (trigger.activeInHierarchy)
        {
            trigger.SendMessage("OnTriggerEnter", GameObject.FindObjectOfType<Collider>());
        }
    }
    else if (keys.Length == 0)
    {
        var script = GameObject.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(s => s.GetType().GetMethod(words[0]) != null);
        if (!script)
        {
            Console.WriteLine("No script answers " + words[0]);
        }
        else
        {
            var method = script.GetType().GetMethod(words[0]);
            // Every parameter gets the same argument: a GameObject parameter gets the object of
            // that name, and any other type gets the text converted, so "OnBtnSelectDifficulty 0"
            // passes the int 0.
            method.Invoke(script, method.GetParameters().Select(p => p.ParameterType == typeof(GameObject)
                ? GameObject.FindAny(words[1]) : Convert.ChangeType(words[1], p.ParameterType)).ToArray());
        }
    }

    Engine.Frame(0.1f, keys);
    Show();
}

void Show()
{
    var player = GameObject.FindObjectOfType<FPSPlayer>();
    var shown = GameObject.All.Where(g => g.activeInHierarchy).Select(g => g.name
        + (g.GetComponent<Button>()?.interactable == false ? " (disabled)" : "")
        + (g.GetComponent<Graphic>() is Graphic graphic ? " " + graphic.color : ""));
    Console.WriteLine($"{SceneManager.GetActiveScene().name} | time {Time.timeScale} | sound {(AudioListener.pause ? "off" : "on")}"
        + (player ? " | hit points " + player.hitPoints : "") + " | " + string.Join(", ", shown));
}

using System;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Example host: does the engine's part of loading the scenes and calling the scripts, and takes
/// typed commands, one a line: click NAME, tap X Z, wait N, key Escape, show [NAME].
/// </summary>
public static class Program
{
    static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(1);
        // The load ends the first frame; the scripts start in the second.
        Engine.Frames(2);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string argument = words.Length > 1 ? words[1].Trim() : null;
            GameObject target = argument == null ? null : GameObject.Find(argument);
            if (words.Length == 0)
            {
                continue;
            }
            else if (words[0] == "click" && target)
            {
                Engine.Click(target);
            }
            else if (words[0] == "tap" && argument != null && Scenes.PieceAt(float.Parse(argument.Split(' ')[0]), float.Parse(argument.Split(' ')[^1])) is GameObject piece)
            {
                Engine.Click(piece);
            }
            else if (words[0] == "wait" && int.TryParse(argument, out int frames))
            {
                // At 30 frames a second, as the game runs.
                for (int i = 0; i < frames; i++)
                {
                    Engine.Frames(1);
                    Thread.Sleep(33);
                }
            }
            else if (words[0] == "key" && Enum.TryParse(argument, out KeyCode key))
            {
                Engine.PressKey(key);
                Engine.Frames(1);
            }
            else if (words[0] == "show" && (argument == null || target))
            {
                foreach (GameObject obj in Engine.ActiveObjects)
                {
                    if (argument == null ? obj.transform.parent == null : obj == target)
                    {
                        Show(obj.transform, "");
                    }
                }
            }
            else
            {
                Console.WriteLine("? " + line);
            }
        }
    }

    /// <summary>
    /// Prints an active object and its active children: name, position, angle about y, sprite,
    /// whether a sound plays.
    /// </summary>
    static void Show(Transform transform, string indent)
    {
        if (!transform.gameObject.activeSelf)
        {
            return;
        }
        Vector3 p = transform.position;
        SpriteRenderer sprite = transform.GetComponent<SpriteRenderer>();
        AudioSource audio = transform.GetComponent<AudioSource>();
        Console.WriteLine($"{indent}{transform.name} ({p.x:0.##}, {p.y:0.##}, {p.z:0.##}) y={transform.eulerAngles.y:0.#}"
            + (sprite != null && sprite.sprite != null ? " sprite " + sprite.sprite.name : "")
            + (audio != null && audio.isPlaying ? " sound playing" : ""));
        for (int i = 0; i < transform.childCount; i++)
        {
            Show(transform.GetChild(i), indent + "  ");
        }
    }
}

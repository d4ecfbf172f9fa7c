// The player's typed commands, turned into what the mouse and keyboard would do, one frame at a
// time: `type NAME TEXT` (no TEXT empties the field), `click NAME`, `drag FROM TO`. A command waits for the one before it.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Commands
{
    public const string Help = "Commands: type NAME TEXT | click NAME | drag FROM TO | quit";

    /// <summary>Frames a drag takes to move from one card to the other (about a second).</summary>
    const int DragFrames = 30;

    static readonly Queue<string> waiting = new Queue<string>();
    static readonly Queue<(Vector3 position, bool held)> mouse = new Queue<(Vector3, bool)>();

    public static void Add(string line) => waiting.Enqueue(line);

    /// <summary>Feeds this frame's mouse in, taking the next command when the last is done, and runs the frame.</summary>
    public static void Frame(float deltaTime)
    {
        while (mouse.Count == 0 && waiting.Count > 0) Start(waiting.Dequeue());
        if (mouse.Count > 0)
        {
            var (position, held) = mouse.Dequeue();
            Input.SetMouse(position, held);
        }
        PlayerLoop.RunFrame(deltaTime);
    }

    /// <summary>No command is under way or waiting.</summary>
    public static bool Idle => mouse.Count == 0 && waiting.Count == 0;

    static void Start(string line)
    {
        var words = line.Trim().Split(' ', 3, System.StringSplitOptions.RemoveEmptyEntries);
        if (words.Length >= 2 && words[0] == "type" && Find(words[1]) is GameObject field && field.GetComponent<TMP_InputField>() is TMP_InputField input)
        {
            input.text = words.Length == 3 ? words[2] : "";
            input.onEndEdit.Invoke(input.text);
        }
        else if (words.Length == 2 && words[0] == "click" && Find(words[1]) is GameObject target)
        {
            mouse.Enqueue((target.transform.position, true));
            mouse.Enqueue((target.transform.position, false));
        }
        else if (words.Length == 3 && words[0] == "drag" && Find(words[1]) is GameObject from && Find(words[2]) is GameObject to)
        {
            for (int i = 0; i <= DragFrames; i++)
                mouse.Enqueue((Vector3.Lerp(from.transform.position, to.transform.position, i / (float)DragFrames), true));
            mouse.Enqueue((to.transform.position, false));
        }
        else if (words.Length > 0) System.Console.WriteLine("Can't do '" + line.Trim() + "' here. " + Help);
    }

    /// <summary>The active object of that name in the loaded scene.</summary>
    static GameObject Find(string name)
    {
        foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
            if (Find(root.transform, name) is GameObject found) return found;
        return null;
    }

    static GameObject Find(Transform t, string name)
    {
        if (!t.gameObject.activeSelf) return null;
        if (t.gameObject.name == name) return t.gameObject;
        for (int i = 0; i < t.childCount; i++)
            if (Find(t.GetChild(i), name) is GameObject found) return found;
        return null;
    }
}

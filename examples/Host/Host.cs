// The host's commands: what a player does (clicks, typing, waiting) and reads (screen).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    static bool _started;

    /// <summary>Builds each scene as it loads, and loads the main menu.</summary>
    public static void Start()
    {
        if (!_started)
        {
            SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
            _started = true;
        }
        SceneManager.LoadScene("mainMenu");
        PlayerLoop.Step();
    }

    /// <summary>Runs one command line and returns what it prints.</summary>
    public static string Run(string line)
    {
        string[] words = Split(line);
        if (words.Length == 0) return "";
        try
        {
            switch (words[0])
            {
                case "screen":
                    return Screen();
                case "frames":
                    PlayerLoop.Step(int.Parse(words[1]));
                    return "";
                case "click":
                    Click(Find(words[1]), words[2], words.Skip(3).ToArray());
                    break;
                case "type":
                    Find(words[1]).GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
                    break;
                default:
                    return "unknown command: " + words[0];
            }
        }
        catch (Exception e)
        {
            if (e is TargetInvocationException) e = e.InnerException;
            return "error: " + e.Message;
        }
        PlayerLoop.Step();
        return "";
    }

    static string[] Split(string line)
    {
        List<string> words = new List<string>();
        StringBuilder word = null;
        bool quoted = false;
        foreach (char c in line.Trim())
        {
            if (c == '"') { quoted = !quoted; word = word ?? new StringBuilder(); continue; }
            if (c == ' ' && !quoted)
            {
                if (word != null) words.Add(word.ToString());
                word = null;
                continue;
            }
            (word = word ?? new StringBuilder()).Append(c);
        }
        if (word != null) words.Add(word.ToString());
        return words.ToArray();
    }

    /// <summary>An active object by its path from a scene root.</summary>
    public static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path.Contains("/") ? path : path);
        if (go == null) throw new ArgumentException("nothing active at " + path);
        return go;
    }

    /// <summary>Calls the method a button's onClick would call, on the object's component that has it.</summary>
    public static void Click(GameObject go, string method, params string[] args)
    {
        foreach (Component c in go.GetComponents<Component>())
        {
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null) continue;
            object[] values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
            m.Invoke(c, values);
            return;
        }
        throw new ArgumentException("no " + method + " on " + go.name);
    }

    static object Convert(string value, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, value);
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>The texts of the active objects, and the state of their buttons, one a line.</summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject root in PlayerLoop.Roots())
            Print(root.transform, root.name, sb);
        return sb.ToString().TrimEnd('\n');
    }

    static void Print(Transform t, string path, StringBuilder sb)
    {
        if (!t.gameObject.activeInHierarchy) return;
        Text text = t.GetComponent<Text>();
        if (text != null && text.isActiveAndEnabled && text.text.Length > 0)
            sb.Append(path).Append(": ").Append(text.text.Replace("\n", " / ")).Append('\n');
        Selectable control = t.GetComponent<Selectable>();
        if (control != null && !control.interactable)
            sb.Append(path).Append(" [disabled]\n");
        foreach (Transform child in t)
            Print(child, path + "/" + child.name, sb);
    }
}

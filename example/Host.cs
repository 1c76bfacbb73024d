using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's part, as Unity plays it for the game's scripts: settings, the first scene, frames on the simulated
// clock, and typed commands (click, type, set, wait, show, scene, quit), one a line.
public static class Host
{
    // Simulated time that passes after a click, a typed text or a set value, as between two taps.
    const float AfterAction = 0.25f;

    /// <summary>Points the engine at the game's files and the server, registers the scenes and loads the first one.</summary>
    public static void Start(string dataPath, string serverUrl, string assetsPath, string firstScene = "Intro")
    {
        Engine.Reset();
        Directory.CreateDirectory(dataPath);
        Application.persistentDataPath = Application.dataPath = Path.GetFullPath(dataPath);
        Application.streamingAssetsPath = Path.GetFullPath(Path.Combine(assetsPath, "StreamingAssets"));
        Engine.resourcesPath = Path.GetFullPath(Path.Combine(assetsPath, "Resources"));
        ServerKey.url = serverUrl;
        // Files the game writes by a relative path (the round-data generator's tables) land in the data folder.
        Directory.SetCurrentDirectory(Application.persistentDataPath);
        Scenes.Register();
        SceneManager.LoadScene(firstScene);
        Engine.Run(2f);
    }

    /// <summary>Runs one typed command and returns what it answers.</summary>
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return string.Empty;
        string arg = words.Length > 1 ? words[1] : null;
        string rest = words.Length > 2 ? words[2] : string.Empty;
        try
        {
            switch (words[0])
            {
                case "click": return Click(arg);
                case "type": return Type(arg, rest);
                case "set": return Set(arg, rest);
                case "wait":
                    Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                    return "waited " + arg + "s";
                case "show": return Show(arg);
                case "scene": return string.Join(", ", SceneManager.loadedScenes);
                default: return "unknown command: " + words[0] + " (click, type, set, wait, show, scene, quit)";
            }
        }
        catch (Exception e)
        {
            return "error: " + e;
        }
    }

    static string Click(string name)
    {
        var button = Find<Button>(name);
        if (button == null)
            return "no active button " + name;
        if (!button.interactable)
            return name + " is not interactable";
        button.onClick.Invoke();
        Engine.Run(AfterAction);
        return "clicked " + name;
    }

    static string Type(string name, string text)
    {
        var input = Find<TMP_InputField>(name);
        if (input == null)
            return "no active input field " + name;
        input.text = text;
        Engine.Run(AfterAction);
        return "typed into " + name;
    }

    static string Set(string name, string value)
    {
        var slider = Find<Slider>(name);
        var toggle = Find<Toggle>(name);
        if (slider != null)
            slider.value = float.Parse(value, CultureInfo.InvariantCulture);
        else if (toggle != null)
            toggle.isOn = bool.Parse(value);
        else
            return "no active slider or toggle " + name;
        Engine.Run(AfterAction);
        return "set " + name + " to " + value;
    }

    /// <summary>Every active text under name (or on screen): "name: text"; images with a sprite show it in brackets.</summary>
    public static string Show(string name = null)
    {
        IEnumerable<GameObject> scope = Hierarchy();
        if (name != null)
        {
            GameObject top = Find(name);
            if (top == null)
                return "nothing active named " + name;
            scope = Below(top);
        }
        var lines = new List<string>();
        foreach (GameObject go in scope.Where(g => g.activeInHierarchy))
        {
            var text = go.GetComponent<TextMeshProUGUI>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
                lines.Add(go.name + ": " + text.text);
            var image = go.GetComponent<Image>();
            if (image != null && image.enabled && image.sprite != null)
                lines.Add(go.name + ": [" + image.sprite.name + "]");
        }
        return string.Join(Environment.NewLine, lines);
    }

    static IEnumerable<GameObject> Below(GameObject go)
    {
        yield return go;
        for (int i = 0; i < go.transform.childCount; i++)
            foreach (GameObject child in Below(go.transform.GetChild(i).gameObject))
                yield return child;
    }

    static IEnumerable<GameObject> Hierarchy()
    {
        return Engine.allObjects.Where(g => g.transform.parent == null).ToList().SelectMany(Below);
    }

    static string PathOf(GameObject go)
    {
        return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
    }

    /// <summary>A GameObject by its name or path, active ones first; "name#n" takes the n-th of them.</summary>
    public static GameObject Find(string name)
    {
        return Find(name, g => true);
    }

    static GameObject Find(string name, Func<GameObject, bool> kind)
    {
        int index = 0;
        int hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index))
            name = name.Substring(0, hash);
        var matches = Hierarchy().Where(g => (g.name == name || PathOf(g) == name || PathOf(g).EndsWith("/" + name)) && kind(g)).ToList();
        if (matches.Any(g => g.activeInHierarchy))
            matches = matches.Where(g => g.activeInHierarchy).ToList();
        return index <= 0 ? matches.FirstOrDefault() : index <= matches.Count ? matches[index - 1] : null;
    }

    static T Find<T>(string name) where T : Behaviour
    {
        GameObject go = Find(name, g => g.GetComponent<T>() != null);
        var component = go != null ? go.GetComponent<T>() : null;
        return component != null && component.isActiveAndEnabled ? component : null;
    }
}

// The start: does the engine's part and no more. Builds the scenes, loads Bootstrap, then takes the
// player's input as typed lines, one command a line, and runs one frame after each.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Start();
        string line;
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null) Run(line);
        if (!Engine.HasQuit) Application.Quit();
    }

    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("Bootstrap");
        Engine.RunFrame();
    }

    /// <summary>Runs one command, then one frame.</summary>
    public static void Run(string line)
    {
        string[] words = line.TrimEnd('\r').Split(' ', 3);
        string name = words.ElementAtOrDefault(1) ?? "", rest = words.ElementAtOrDefault(2) ?? "";
        try
        {
            switch (words[0])
            {
                case "click":
                    Button button = Find<Button>(name);
                    if (button == null) break;
                    EventSystem.current.SetSelectedGameObject(button.gameObject);
                    button.onClick.Invoke();
                    break;
                case "type":
                    TMP_InputField field = Find<TMP_InputField>(name);
                    if (field == null) break;
                    field.text = rest;
                    field.onSubmit.Invoke(rest);
                    field.onEndEdit.Invoke(rest);
                    break;
                case "key": Engine.PressKey(Enum.Parse<KeyCode>(name, true)); break;
                case "press":
                    float[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(float.Parse).ToArray();
                    Engine.Perform(name, xy.Length == 2 ? new Vector2(xy[0], xy[1]) : null);
                    break;
                case "release": Engine.Release(name); break;
                case "pick": Find<TMP_Dropdown>(name)?.value = int.Parse(rest); break;
                case "frames": for (int i = 1; i < int.Parse(name); i++) Engine.RunFrame(); break;
                case "scene": SceneManager.LoadScene(name); break;
                case "show": foreach (GameObject root in Engine.Roots) Show(root, 0); break;
                case "quit": Application.Quit(); break;
                case "": break;
                default: Console.WriteLine("Commands: click NAME, type NAME TEXT, key KEY, press ACTION [X Y], release ACTION, pick NAME N, frames N, scene NAME, show, quit"); break;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        if (!Engine.HasQuit) Engine.RunFrame();
    }

    /// <summary>The component of the active object named NAME, or whose path ends in NAME; NAME#K takes the K-th match.</summary>
    public static T Find<T>(string name) where T : Component
    {
        string[] parts = name.Split('#');
        int index = parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0;
        T found = Active().Where(p => p.path == parts[0] || p.path.EndsWith("/" + parts[0]))
            .Select(p => p.gameObject.GetComponent<T>()).Where(c => c != null).ElementAtOrDefault(index);
        if (found == null) Console.WriteLine("No active " + typeof(T).Name + " named " + name);
        return found;
    }

    private static IEnumerable<(GameObject gameObject, string path)> Active(GameObject gameObject = null, string path = "")
    {
        IEnumerable<GameObject> children = gameObject == null ? Engine.Roots : gameObject.transform.Cast<Transform>().Select(t => t.gameObject);
        foreach (GameObject child in children.Where(c => c.activeInHierarchy))
        {
            string childPath = path + child.name;
            yield return (child, childPath);
            foreach (var found in Active(child, childPath + "/")) yield return found;
        }
    }

    /// <summary>Prints an active object and what a screen shows of it, then its children, indented.</summary>
    private static void Show(GameObject gameObject, int depth)
    {
        if (!gameObject.activeInHierarchy) return;
        string line = new string(' ', depth * 2) + gameObject.name;
        if (gameObject.GetComponent<TMP_Text>() is { enabled: true } text)
            line += " \"" + text.text + "\"" + (text.color.Equals(Color.white) ? "" : " " + text.color);
        if (gameObject.GetComponent<TMP_InputField>() is { } input) line += " [input \"" + input.text + "\"]";
        if (gameObject.GetComponent<TMP_Dropdown>() is { } dropdown) line += " [value " + dropdown.value + "]";
        if (gameObject.GetComponent<Image>() is { } image) line += " [" + image.color + "]";
        if (gameObject.transform.localScale.x != 1f) line += " scale " + gameObject.transform.localScale.x.ToString("0.0#");
        if (gameObject.GetComponent<CharacterController>() != null) line += " at " + gameObject.transform.position;
        Console.WriteLine(line);
        foreach (Transform child in gameObject.transform) Show(child.gameObject, depth + 1);
    }
}

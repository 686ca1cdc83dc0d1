// Starts the game on the Lobby and plays it from typed commands, one a line, doing Unity's part:
// click NAME, select NAME INDEX, key 1, key 2, wait SECONDS. After each command it prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        // Main runs once per test, so whatever an earlier run left in the engine is cleared before
        // the scenes are registered.
        Engine.Reset();
        Scenes.Register();
        Play(() => SceneManager.LoadScene("Lobby"));
        string line;
        // Quit is checked before reading, so after Exit Demo the remaining lines stay unread.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so a blank or all-space line has no words and ends as an
            // unknown command that echoes the raw line.
            Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries), line);
        }
    }

    static void Command(string[] words, string line)
    {
        // Everything after the command word is the name, so names may hold spaces: "click Demo
        // Menu" looks for "Demo Menu".
        string name = words.Length > 1 ? string.Join(" ", words, 1, words.Length - 1) : "";
        if (words.Length > 1 && words[0] == "click")
        {
            var button = Find<Button>(name);
            if (button == null) Console.WriteLine($"No active button named \"{name}\"");
            else Play(button.onClick.Invoke);
        }
        else if (words.Length > 2 && words[0] == "select" && int.TryParse(words[^1], out int index))
        {
            // The last word is the index, so "select BetDropdown 2" looks for "BetDropdown" with
            // index 2.
            name = string.Join(" ", words, 1, words.Length - 2);
            var dropdown = Find<TMP_Dropdown>(name);
            if (dropdown == null) Console.WriteLine($"No active dropdown named \"{name}\"");
            else Play(() => dropdown.value = index);
        }
        else if (words.Length == 2 && words[0] == "key" && Enum.TryParse("Alpha" + words[1], out KeyCode key))
        {
            Play(() => Input.pressed = key);
        }
        else if (words.Length == 2 && words[0] == "wait" && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds))
        {
            // Whole frames run until the time reaches the end, so it may pass it by part of a
            // frame; zero or a negative count runs none but still prints.
            for (double end = Engine.time + seconds; Engine.time < end;) Engine.Frame();
            PrintScreen();
        }
        else
        {
            Console.WriteLine($"Unknown command: {line}");
        }
    }

    // The input is taken in one frame, and the next frame starts a scene that the first one loaded.
    static void Play(Action input)
    {
        Engine.Frame(input);
        Engine.Frame();
        PrintScreen();
    }

    static T Find<T>(string name) where T : Component
    {
        // Only an active object with the component matches; the first in object order wins.
        GameObject found = Engine.objects.Find(obj => obj.name == name && obj.activeInHierarchy && obj.GetComponent<T>() != null);
        return found?.GetComponent<T>();
    }

    // Each active text, each card shown (a card box's cards in order), then the active buttons.
    static void PrintScreen()
    {
        Console.WriteLine($"== {Engine.scene} ==");
        var buttons = new List<string>();
        foreach (GameObject obj in Engine.objects)
        {
            if (!obj.activeInHierarchy) continue;
            var text = obj.GetComponent<TMP_Text>();
            var card = obj.GetComponent<SpriteRenderer>();
            var box = new List<string>();
            for (int i = 0; i < obj.transform.childCount; i++)
            {
                GameObject child = obj.transform.GetChild(i).gameObject;
                if (child.activeInHierarchy && child.GetComponent<SpriteRenderer>() is SpriteRenderer child_card) box.Add(child_card.sprite.name);
            }
            if (text != null) Console.WriteLine($"{obj.name}: {text.text}");
            // Only a parentless card prints alone; a card under a parent shows in that parent's
            // box line instead.
            if (card != null && obj.transform.parent is null) Console.WriteLine($"{obj.name}: {card.sprite.name}");
            // A box with no active card prints nothing, so a cleared hand drops out of the screen.
            if (box.Count > 0) Console.WriteLine($"{obj.name}: {string.Join(" ", box)}");
            if (obj.GetComponent<Button>() != null) buttons.Add(obj.name);
        }
        Console.WriteLine($"Buttons: {string.Join(", ", buttons)}");
    }
}

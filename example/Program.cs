using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: does the engine's part. It builds the scenes, opens MainMenu, then reads the player's
// input from standard input, a command a line, and runs the frames. "Android" runs it as a phone.
if (Array.IndexOf(args, "Android") >= 0) Application.platform = RuntimePlatform.Android;
PlayerPrefs.file = Path.Combine(AppContext.BaseDirectory, "prefs.txt");
Scenes.Register();
var menu = SceneManager.LoadSceneAsync("MainMenu");
while (!menu.isDone) Engine.Frame();
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    try { Commands.Run(line); }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is InvalidCastException)
    {
        Console.WriteLine("Can't read: " + line);
    }
}
PlayerPrefs.Save();

/*
 * Base class for the scene tests. Its constructor clears engine state, prefs and shared statics,
 * and redirects Console output into log, which Logged then searches. Parallel runs are disabled
 * because these statics and the engine are shared by all tests.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the example's scenes through the engine stand-in, from empty prefs and reset
/// statics, and plays them with the example's input commands.
/// </summary>
public abstract class Play
{
    /// <summary>
    /// Holds the Console output captured in the constructor.
    /// </summary>
    protected readonly StringWriter log = new StringWriter();

    static Play() => Scenes.Register();

    protected Play()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        GameManager.instance = null;
        MainMenu.FromMenu = false;
        PlaneController.isSharkMode = false;
        GSF_InAppController.Instance.paid = false;
        Console.SetOut(log);
    }

    protected static void Load(string scene)
    {
        SceneManager.LoadSceneAsync(scene);
        // Gives the asynchronous load 0.1 game seconds to finish before the test goes on.
        Do("wait 0.1");
    }

    protected static void Do(params string[] lines)
    {
        foreach (var line in lines) Commands.Run(line);
    }

    protected static T Find<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();
    protected static GameObject Obj(string name) => Engine.Find(name);
    protected static T Part<T>(string name) => Obj(name).GetComponent<T>();
    /// <summary>
    /// A missing object counts as not shown, so asserts need no null check.
    /// </summary>
    protected static bool Shown(string name) => Obj(name) is GameObject g && g.activeInHierarchy;
    protected static int Score => PlayerPrefs.GetInt("score");
    protected bool Logged(string text) => log.ToString().Contains(text);
}

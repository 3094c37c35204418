using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from empty PlayerPrefs and a fresh game, then plays as the start does: the
/// same scenes, the same commands, a frame after each.
/// </summary>
public abstract class Play : IDisposable {

    static readonly TextWriter Terminal = Console.Out;
    protected readonly StringWriter Printed = new StringWriter();

    static Play()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "arpet-tests-prefs.txt"));
        Environment.SetEnvironmentVariable("ANDROID_GALLERY", Path.Combine(Path.GetTempPath(), "arpet-tests-gallery"));
        Scenes.Register();
    }

    protected Play()
    {
        foreach (string setting in new[] { "ADS_READY", "ADS_RESULT", "ARCORE_AVAILABILITY", "ARCORE_INSTALLATION", "UNITY_CAMERA" })
        {
            Environment.SetEnvironmentVariable(setting, null);
        }
        if (Directory.Exists(Environment.GetEnvironmentVariable("ANDROID_GALLERY")))
        {
            Directory.Delete(Environment.GetEnvironmentVariable("ANDROID_GALLERY"), true);
        }
        Host.Reset();
        PlayerPrefs.DeleteAll();
        PlayerPrefsKey.isReward = true;
        Console.SetOut(Printed);
    }

    public void Dispose()
    {
        Console.SetOut(Terminal);
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Commands.Run(command);
            Host.Frame();
        }
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
    }

    // HelloAR for a pet that knows the game and was last here daysAway days ago.
    protected static ARSceneUI Enter(int daysAway = 0)
    {
        DateTime lastVisit = DateTime.Now.AddDays(-daysAway);
        PlayerPrefsKey.IsFirstLoad = false;
        PlayerPrefs.SetString("LastTimeEnterGame", lastVisit.Year + "-" + lastVisit.DayOfYear);
        Host.Load("HelloAR");
        Host.Frame();
        return ARSceneUI.main;
    }

    // The same, with the pet placed on the floor.
    protected static ARSceneUI Placed()
    {
        Enter();
        Do("tap 540 480");
        return ARSceneUI.main;
    }

    protected static void QuitMinutesAgo(int minutes)
    {
        PlayerPrefsKey.ApplicationQuitTime = DateTime.Now.AddMinutes(-minutes).Ticks;
    }
}

using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// A fresh run of the game for each test: prefs in a new file, the game's static state as at app
/// start, and what the game prints (sounds, ads, shares, logs) captured in Printed.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter printed = new StringWriter();
    protected readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

    protected GameTest()
    {
        Console.SetOut(printed);
        PlayerPrefsKey.grownUp = false;
        PlayerPrefsKey.isReward = true;
        PlayerPrefsKey.CurrentAdsNumber = 1;
        PlayerPrefsKey.ShowAdsNumber = 1;
        PlayerPrefsKey.PreviousTime = 0;
        PlayerPrefsKey.CoinChange = null;
        UIGameController.ToyStateChange = null;
        Advertisement.TestReady = true;
        Advertisement.TestResult = ShowResult.Finished;
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(PrefsPath);
    }

    /// <summary>Everything printed since the last call.</summary>
    protected string Printed()
    {
        string text = printed.ToString();
        printed.GetStringBuilder().Clear();
        return text;
    }

    /// <summary>Starts the app on this test's prefs file; prefs set in the given action are there before loading ends.</summary>
    protected void Launch(Action prefs = null)
    {
        Host.Start(PrefsPath);
        prefs?.Invoke();
        Host.Wait(3);
    }

    /// <summary>A named Common pet of an earlier run, placed on the floor of the AR scene at the screen's centre.</summary>
    protected GameObject PlacePet(Action prefs = null)
    {
        Launch(() =>
        {
            PlayerPrefsKey.PetName = "Rex";
            PlayerPrefs.SetString("PetDefaultSkin", "Skin/DragonSkin_0");
            PlayerPrefsKey.HaveSetPet = true;
            PlayerPrefsKey.PetBornTime = "Time";
            PlayerPrefsKey.LastTimeEnterGame = "Time";
            PlayerPrefsKey.IsFirstLoad = false;
            prefs?.Invoke();
        });
        Host.Tap(540, 960);
        Host.Wait(1);
        return PlayerManager.Instance.Player;
    }

    protected static GameObject Find(string name)
    {
        foreach (var go in Engine.Objects)
        {
            if (go.name == name) return go;
        }
        return null;
    }

    /// <summary>The text at that path in the panel, else the one of that name on screen under it at any depth.</summary>
    protected static string Text(string panel, string name)
    {
        var root = Find(panel).transform;
        var text = root.Find(name) ?? Engine.Objects.FirstOrDefault(g => g.name == name && g.transform.IsChildOf(root))?.transform;
        return text.GetComponent<UnityEngine.UI.Text>().text;
    }
}

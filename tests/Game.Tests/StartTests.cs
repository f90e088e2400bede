/*
 * Runs the game host through a first start and a restart. It checks the loading bar partway
 * through, the printed session and ad lines, and the scene each start ends in.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FreshStartFillsTheBarShowsTheInterstitialAndLoadsTheBirthScene()
    {
        Host.Start(PrefsPath);
        Host.Wait(1);
        float fill = Find("ProgressBar").GetComponent<UnityEngine.UI.Image>().fillAmount;
        Assert.InRange(fill, 0.3f, 0.7f);
        Assert.Equal("Loading", SceneManager.activeScene);
        Host.Wait(2);
        string printed = Printed();
        Assert.Contains("flurry: session YOUR_FLURRY_ANDROID_KEY_DRAGON", printed);
        Assert.Contains("ad: interstitial", printed);
        Assert.Equal("BornScene", SceneManager.activeScene);
    }

    [Fact]
    public void ASecondStartWithTheSavedPrefsOfANamedPetLoadsTheARScene()
    {
        // The first launch sets the pet flag in the saved prefs, so after Quit the second launch
        // starts from a named pet.
        Launch(() => PlayerPrefsKey.HaveSetPet = true);
        Host.Quit();
        Launch();
        Assert.Equal("ARScene", SceneManager.activeScene);
    }
}

/*
 * Drives a fresh install from the guide through hatching the egg and the reroll panel to naming
 * the pet. Hatch brings each test to the reroll panel. Rerolled counts the "sound: Born" lines
 * printed since the last Printed call, so callers clear the log first. The ad steps set
 * Advertisement.TestReady and TestResult to decide whether a rewarded video is ready and how it
 * ends.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

public class BirthTests : GameTest
{
    static readonly string[] Types = { "Common", "Legend", "Epic" };

    void Hatch()
    {
        Launch();
        Host.Click("Guide/OK");
        Host.Wait(1);
        for (int i = 0; i < 3; i++)
        {
            Host.Tap(540, 951);
        }
        Host.Wait(4);
    }

    int Rerolled()
    {
        return Printed().Split('\n').Count(line => line.Trim() == "sound: Born");
    }

    [Fact]
    public void ThreeTapsOnTheEggRevealAPetOfTheSavedSkinsType()
    {
        Hatch();
        string skin = PlayerPrefs.GetString("PetDefaultSkin");
        Assert.StartsWith("Skin/DragonSkin_", skin);
        // The skin's last character is the type index: "Skin/DragonSkin_2" gives 2, so the panel
        // must show Types[2], "Epic".
        int index = skin[skin.Length - 1] - '0';
        Assert.Equal(Types[index], Text("Panel_ReRoll", "PetType"));
        Assert.Equal(index, PlayerPrefsKey.PetType);
        Assert.NotNull(Find("BornBaby_" + index + "(Clone)"));
        string printed = Printed();
        // Three taps crack the egg twice, and the third tap starts the birth.
        Assert.Equal(2, printed.Split('\n').Count(line => line.Trim() == "sound: EggCrack"));
        Assert.Contains("sound: BornBegin", printed);
    }

    [Fact]
    public void AfterThreeFreeRerollsOnlyAFinishedRewardedAdRerolls()
    {
        Hatch();
        // Clears the hatch sounds so that Rerolled counts only the rerolls below.
        Printed();
        for (int i = 0; i < 3; i++)
        {
            Host.Click("ReRoll");
            Host.Wait(1);
        }
        Assert.Equal(3, Rerolled());
        // The fourth reroll costs an ad, which the icon's sprite shows.
        Assert.Equal("RerollAd", Find("ReRollIcon").GetComponent<UnityEngine.UI.Image>().sprite.name);

        Advertisement.TestReady = false;
        Host.Click("ReRoll");
        Host.Wait(1);
        Advertisement.TestReady = true;
        Advertisement.TestResult = ShowResult.Skipped;
        Host.Click("ReRoll");
        Host.Wait(1);
        // Neither an unready ad nor a skipped one rerolls or closes the panel.
        Assert.Equal(0, Rerolled());
        Assert.NotNull(Find("Panel_ReRoll"));

        Advertisement.TestResult = ShowResult.Finished;
        Host.Click("ReRoll");
        // A finished ad closes the panel at once; it comes back a second later with exactly one
        // birth sound.
        Assert.Null(Find("Panel_ReRoll"));
        Host.Wait(1);
        string printed = Printed();
        Assert.Contains("ad: video rewardedVideoTalkingDragon Finished", printed);
        Assert.Single(printed.Split('\n'), line => line.Trim() == "sound: Born");
        Assert.NotNull(Find("Panel_ReRoll"));
    }

    [Fact]
    public void ACommonPetAsksFirstAndANameSavesThePetAndOpensTheARScene()
    {
        Hatch();
        // Rerolls until the type is Common, capped at 60 tries; after the free rerolls, each one
        // relies on the Finished ad result set by default.
        for (int i = 0; i < 60 && Text("Panel_ReRoll", "PetType") != "Common"; i++)
        {
            Host.Click("ReRoll");
            Host.Wait(1);
        }
        Assert.Equal("Common", Text("Panel_ReRoll", "PetType"));
        Host.Click("Confirm");
        Assert.NotNull(Find("Panel_Tips"));
        Assert.Null(Find("Panel_Name"));
        Host.Click("Tips/OK");

        // An empty name stays in the birth scene and does not save the pet.
        Host.Type("NameInput", "");
        Host.Click("Name/OK");
        Assert.Equal("BornScene", SceneManager.activeScene);
        Assert.False(PlayerPrefsKey.HaveSetPet);

        Host.Type("NameInput", "Rex");
        Host.Click("Name/OK");
        var now = DateTime.Now;
        Assert.Equal("ARScene", SceneManager.activeScene);
        Assert.Equal("Rex", PlayerPrefsKey.PetName);
        Assert.True(PlayerPrefsKey.HaveSetPet);
        // The birth day is saved as year-dayOfYear-..., so only that prefix is checked.
        Assert.StartsWith(now.Year + "-" + now.DayOfYear + "-", PlayerPrefs.GetString("PetBornDay"));
        // Common is index 0, so the load path ends in BornBaby_0.
        Assert.Equal("BornBaby/BornBaby_0", PlayerPrefsKey.PetLoadPath);
        Assert.Null(Find("Panel_Main"));
        // Click returns false when no Shop button is on screen.
        Assert.False(Host.Click("Shop"));
    }
}

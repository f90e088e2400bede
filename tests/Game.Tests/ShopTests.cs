/*
 * Walks the shop's unlock paths, buying with too few coins, and the return of a pet that left.
 * Items unlock by age, price or watched ads. Equipping saves the look, tapping another item only
 * previews it, and Close restores the saved skin and hat.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ShopTests : GameTest
{
    [Fact]
    public void ItemsUnlockByAgePriceOrAdsAndClosingPutsBackTheSavedLook()
    {
        PlacePet();
        Host.Click("Shop");
        // ElderSkin needs age 5 and has no price.
        Host.Click("Skin/ElderSkin");
        Assert.Equal("Your pet must be 5 years old", Text("Panel_Shop", "Unlock"));
        Assert.NotNull(Find("Shop/Locked"));
        Assert.Null(Find("Price"));

        Host.Click("Skin/RedSkin");
        Assert.Equal("150", Text("Panel_Shop", "Price"));
        // RedSkin costs 150 of the 200 coins. Equip saves it and loads model 3; UnEquip goes back
        // to Default and model 0.
        Host.Click("Shop/Buy");
        Assert.Contains("sound: Buy", Printed());
        Assert.Equal(50, PlayerPrefsKey.GetGameCoins());
        Host.Click("Shop/Equip");
        Assert.Equal("RedSkin", PlayerPrefs.GetString("PetSkin"));
        Assert.NotNull(Find("DragonSkin_3(Clone)"));
        Host.Click("Shop/UnEquip");
        Assert.Equal("Default", PlayerPrefs.GetString("PetSkin"));
        Assert.NotNull(Find("DragonSkin_0(Clone)"));

        Host.Click("Skin/GoldSkin");
        // The first Watch shows how many ads remain; the second watches the one ad and unlocks
        // GoldSkin, which is then equipped.
        Host.Click("Shop/Watch");
        Assert.Equal("You must watch 1 ads to unlock", Text("Panel_Shop", "WatchAds"));
        Host.Click("Shop/Watch");
        Host.Click("Shop/Equip");
        // Tapping RedSkin now only previews it.
        Host.Click("Skin/RedSkin");

        Host.Click("Shop/Hats");
        Host.Click("Hat/Glasses");
        Host.Click("Shop/Watch");
        Host.Click("Shop/Equip");
        Assert.Equal("GlassPos", Find("Glasses(Clone)").transform.parent.name);
        // Previewing Crown takes the equipped glasses off for the moment.
        Host.Click("Hat/Crown");
        Assert.Null(Find("Glasses(Clone)"));

        // Closing drops the previews: the gold model (4) and the glasses at GlassPos come back.
        Host.Click("Shop/Close");
        Assert.Null(Find("DragonSkin_3(Clone)"));
        Assert.NotNull(Find("DragonSkin_4(Clone)"));
        Assert.Null(Find("Crown(Clone)"));
        Assert.Equal("GlassPos", Find("Glasses(Clone)").transform.parent.name);
        Assert.NotNull(Find("Panel_Main"));
    }

    [Fact]
    public void WithoutEnoughCoinsAFinishedVideoGivesTwoHundred()
    {
        // 100 coins are short of 150, so Buy offers video coins. A finished video adds 200 to
        // reach 300, and the banner hides after the video.
        PlacePet(() => PlayerPrefs.SetInt("GameCoins", 100));
        Host.Click("Shop");
        Host.Click("Skin/RedSkin");
        Host.Click("Shop/Buy");
        Assert.NotNull(Find("Panel_VideoCoins"));
        Assert.Matches("ad: banner .+ shown", Printed());
        Host.Click("VideoCoins/Play");
        Assert.Equal(300, PlayerPrefsKey.GetGameCoins());
        Assert.Null(Find("Panel_VideoCoins"));
        Assert.Matches("ad: video .+ Finished\n(.*\n)*ad: banner .+ hidden", Printed());
    }

    [Fact]
    public void ALeftPetComesBackForTheRevivalCoinsOrIsRerolled()
    {
        // Twelve days since the last visit makes the pet leave.
        var away = DateTime.Now.AddDays(-12);
        Action left = () =>
        {
            PlayerPrefsKey.PetName = "Rex";
            PlayerPrefsKey.HaveSetPet = true;
            PlayerPrefsKey.IsFirstLoad = false;
            PlayerPrefs.SetString("PetBornDay", away.Year + "-" + away.DayOfYear + "-9");
            PlayerPrefs.SetString("LastTimeEnterGame", away.Year + "-" + away.DayOfYear);
        };
        Launch(left);
        Assert.NotNull(Find("Panel_Left"));
        Host.Click("Left/BringBack");
        Assert.NotNull(Find("Panel_NoEnoughCoins"));
        Host.Click("NoCoins/Close");
        // Exactly RevivalCoin coins bring the pet back, leaving 0 and setting a birth time of
        // today.
        PlayerPrefs.SetInt("GameCoins", PlayerPrefsKey.RevivalCoin);
        Host.Click("Left/BringBack");
        Assert.Null(Find("Panel_Left"));
        Assert.Equal(0, PlayerPrefsKey.GetGameCoins());
        Assert.StartsWith(DateTime.Now.Year + "-" + DateTime.Now.DayOfYear + "-", PlayerPrefsKey.PetBornTime);
        Host.Tap(540, 960);
        Assert.NotNull(PlayerManager.Instance.Player);

        // Relaunching reapplies the same prefs, and rerolling starts a new birth at level 0.
        Launch(left);
        Host.Click("Left/ReRoll");
        Assert.Equal("BornScene", SceneManager.activeScene);
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerLevel"));
    }
}

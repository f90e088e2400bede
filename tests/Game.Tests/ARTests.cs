/*
 * End-to-end tests of the AR pet game. Each test starts the game through Launch with prefs already
 * written, then drives it with the host's clicks, taps, waits and frames. It then checks which
 * panels exist, where the pet stands, what was saved to prefs and which ad lines were printed.
 */
using System;
using System.Linq;
using GoogleARCore.Examples.CloudAnchor;
using UnityEngine;
using Xunit;

public class ARTests : GameTest
{
    /// <summary>
    /// Gives every test a pet that is already set up; the optional action runs after these keys are
    /// written, so it can add keys or overwrite them.
    /// </summary>
    void LaunchNamedPet(Action prefs = null)
    {
        Launch(() =>
        {
            PlayerPrefsKey.PetName = "Rex";
            PlayerPrefsKey.HaveSetPet = true;
            PlayerPrefsKey.PetBornTime = "Time";
            prefs?.Invoke();
        });
    }

    /// <summary>
    /// Meets the screen point's ray with the floor plane y = 0: a ray from height 1.5 going down
    /// 0.5 per unit reaches it at distance 3.
    /// </summary>
    static Vector3 FloorAt(float x, float y)
    {
        var ray = Camera.main.ScreenPointToRay(new Vector3(x, y, 0));
        return ray.GetPoint(-ray.origin.y / ray.direction.y);
    }

    [Fact]
    public void AFirstVisitGuidesFromSummoningToCaringAndThenStopsGuiding()
    {
        LaunchNamedPet();
        Assert.NotNull(Find("Panel_GuideSummon"));
        Host.Click("GuideSummon/OK");
        Host.Wait(1);
        Host.Tap(540, 960);
        Host.Wait(1);
        foreach (var guide in new[] { "GuideWelcome", "Earing", "Growing", "CareFor" })
        {
            Assert.NotNull(Find("Panel_" + guide));
            // For "GuideWelcome" the Replace gives "GuideWelcome/OK"; for "Earing" it gives
            // "GuideEaring/OK".
            Assert.True(Host.Click("Guide" + guide.Replace("Guide", "") + "/OK"));
            Assert.Null(Find("Panel_" + guide));
        }
        Assert.False(PlayerPrefsKey.IsFirstLoad);
        var now = DateTime.Now;
        Assert.Equal(now.Year + "-" + now.DayOfYear, PlayerPrefsKey.LastTimeEnterGame);
    }

    [Fact]
    public void APetAwayMoreThanTheDeadDaysHasLeft()
    {
        // Eleven days back, more than the dead days named in the test.
        var away = DateTime.Now.AddDays(-11);
        LaunchNamedPet(() => PlayerPrefs.SetString("LastTimeEnterGame", away.Year + "-" + away.DayOfYear));
        Assert.NotNull(Find("Panel_Left"));
        Assert.Null(Find("Panel_GuideSummon"));
    }

    [Fact]
    public void ATapOnTheFloorPlacesThePetThereAndResetSearchesAgain()
    {
        var pet = PlacePet();
        Assert.True(pet.activeSelf);
        Assert.NotNull(Find("Panel_Main"));
        Assert.True(Vector3.Distance(FloorAt(540, 960), pet.transform.position) < 0.01f);

        Host.Click("Reset");
        Assert.False(pet.activeSelf);
        Assert.Null(Find("Panel_Main"));
        Assert.Null(Find("Reset"));
        Host.Wait(1);
        Host.Tap(540, 600);
        Assert.True(pet.activeSelf);
        Assert.NotNull(Find("Panel_Main"));
        Assert.True(Vector3.Distance(FloorAt(540, 600), pet.transform.position) < 0.01f);
    }

    [Fact]
    public void AdIdsFollowTheAppAndABannerLoadedAfterHidingStaysHidden()
    {
        string identifier = Application.identifier;
        // Ad ids are expected to follow this identifier; the finally block restores the old
        // identifier so later tests see the default.
        Application.identifier = "com.sample.ar.cat";
        try
        {
            LaunchNamedPet();
            Assert.Contains("ad: interstitial ca-app-pub-YYYYYYYYYYYYYYYY/INTERSTITIAL_ID_2 shown", Printed());
            var ads = Singleton<AdsManager>.Instance;
            ads.ShowBanner();
            ads.HideBanner();
            // One frame lets a banner load that finishes after HideBanner print its line; the last
            // banner line must still be "hidden".
            Host.Frames(1);
            var banner = Printed().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("ad: banner")).ToList();
            Assert.Contains("ad: banner ca-app-pub-YYYYYYYYYYYYYYYY/BANNER_ID_2 shown", banner);
            Assert.Equal("ad: banner ca-app-pub-YYYYYYYYYYYYYYYY/BANNER_ID_2 hidden", banner.Last());
        }
        finally
        {
            Application.identifier = identifier;
        }
    }

    [Fact]
    public void ARKitHelperFindsNoPlaneAndAnchorsAtThePose()
    {
        PlacePet();
        var helper = new ARKitHelper();
        // The AR helper finds no plane at the screen centre here, yet still creates an anchor at
        // the given pose.
        Assert.False(helper.RaycastPlane(Camera.main, 540, 960, out _));
        var pose = new Pose(new Vector3(0.5f, 0, 1), Quaternion.Euler(0, 90, 0));
        var anchor = helper.CreateAnchor(pose);
        Assert.Equal("User Anchor", anchor.name);
        Assert.Equal(pose.position, anchor.transform.position);
        Assert.Equal(pose.rotation, anchor.transform.rotation);
    }
}

/*
 * Tests the date, cooldown and ad-count rules in PlayerPrefsKey, the button guard on egg taps, and
 * UILoading.Approach. The constructor points PlayerPrefs at this test's file, so these rules can
 * be read without starting the game.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests : GameTest
{
    public RulesTests()
    {
        PlayerPrefs.FilePath = PrefsPath;
    }

    [Fact]
    public void LevelCountsDaysAcrossAYearChangeAndKeepsTheStoredLevelOnTheBirthDay()
    {
        var now = DateTime.Now;
        // Born on day 360 of last year counts 365 - 360 = 5 days to the year's end plus today's
        // day of year; two years back adds another 365.
        PlayerPrefs.SetString("PetBornDay", (now.Year - 1) + "-360-8");
        Assert.Equal(now.DayOfYear + 5, PlayerPrefsKey.PlayerLevel);
        Assert.True(PlayerPrefsKey.GrownUp);
        Assert.Equal(now.DayOfYear + 5, PlayerPrefsKey.GetPlayerLevel());

        PlayerPrefs.SetString("PetBornDay", (now.Year - 2) + "-360-8");
        Assert.Equal(365 + now.DayOfYear + 5, PlayerPrefsKey.PlayerLevel);

        // With PetBornTime set to "Time", the stored level of 3 is kept and the pet is not grown
        // up.
        PlayerPrefsKey.GrownUp = false;
        PlayerPrefsKey.PlayerLevel = 3;
        PlayerPrefsKey.PetBornTime = "Time";
        Assert.Equal(3, PlayerPrefsKey.PlayerLevel);
        Assert.False(PlayerPrefsKey.GrownUp);
    }

    [Fact]
    public void TrainingCoolsDownForTenMinutesAndAMonthChangeEndsIt()
    {
        var now = DateTime.Now;
        int seconds = ((now.Day * 24 + now.Hour) * 60 + now.Minute) * 60 + now.Second;
        // Training 240 s ago leaves 600 - 240 = 360 s of cooldown, less the few seconds the test
        // takes; at 601 s ago the cooldown is over.
        PlayerPrefs.SetString("LastTrainTime", now.Month + "-" + (seconds - 240));
        Assert.InRange(PlayerPrefsKey.GetTrainTime(), 355, 360);
        Assert.False(PlayerPrefsKey.IsCanTrain());

        PlayerPrefs.SetString("LastTrainTime", now.Month + "-" + (seconds - 601));
        Assert.True(PlayerPrefsKey.IsCanTrain());

        // A stored month other than the current one ends the cooldown at once.
        PlayerPrefs.SetString("LastTrainTime", now.AddMonths(-1).Month + "-" + seconds);
        Assert.Equal(0, PlayerPrefsKey.GetTrainTime());
        Assert.True(PlayerPrefsKey.IsCanTrain());

        PlayerPrefsKey.SetTrainTime();
        Assert.False(PlayerPrefsKey.IsCanTrain());
    }

    [Fact]
    public void AdsShowOnReadsOneThreeSixAndTen()
    {
        // The lambda ignores its argument, so each pass is just one read of CanShowAds. Starting
        // from the counts GameTest sets to 1, the reads that return true are 1, 3, 6 and 10, with
        // gaps growing by one.
        var shown = Enumerable.Range(1, 10).Where(read => PlayerPrefsKey.CanShowAds).ToArray();
        Assert.Equal(new[] { 1, 3, 6, 10 }, shown);
    }

    [Fact]
    public void TapsWithinHalfASecondOfAButtonDoNotReachTheEgg()
    {
        Launch();
        Host.Click("Guide/OK");
        // A tap right after the Guide button is dropped; after 0.5 s the same tap cracks the egg.
        Host.Tap(540, 951);
        Assert.DoesNotContain("sound: EggCrack", Printed());
        Host.Wait(0.5f);
        Host.Tap(540, 951);
        Assert.Contains("sound: EggCrack", Printed());
    }

    [Theory]
    [InlineData(0.5f, 1f, 0.1f, 0.6f)]
    [InlineData(0.95f, 1f, 0.1f, 1f)]
    [InlineData(1f, 0.2f, 0.5f, 0.5f)]
    [InlineData(0.3f, 0.2f, 0.5f, 0.2f)]
    [InlineData(1f, 1f, 0.1f, 1f)]
    public void ApproachMovesTowardTheTargetWithoutPassingIt(float from, float to, float amount, float expected)
    {
        // Moves from by amount toward to and stops there: 0.5 toward 1 by 0.1 gives 0.6, 0.95
        // stops at 1, 1 toward 0.2 by 0.5 gives 0.5, and 0.3 stops at 0.2.
        Assert.Equal(expected, UILoading.Approach(from, to, amount), 5);
    }
}

/*
 * Checks the care loop on a placed pet: the away reward and its coins, aging, touch reactions,
 * feeding, toys and coin drops. Each test starts from PlacePet with a balance of 200 and reads
 * coin drops through CoinValues. CoinValues is sorted, so spawn order does not matter. ShownAt
 * turns the positions printed by Host.Show into screen points to tap. FramesUntil, TapToy, Press
 * and Lift step the frame loop and the pointer by hand where a fixed wait could miss a timing
 * window.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class CareTests : GameTest
{
    /// <summary>
    /// Returns the values of the live dropped coins in ascending order; a drop of 10 in three coins
    /// reads {3, 3, 4}.
    /// </summary>
    static int[] CoinValues()
    {
        return Engine.Objects.Where(g => g.name == "Coin(Clone)").Select(g => g.GetComponent<CoinController>().GetCoinValue()).OrderBy(v => v).ToArray();
    }

    /// <summary>
    /// Reads the first "object NAME at X Y" line; with no match the groups are empty and int.Parse
    /// throws, so the object must be on screen.
    /// </summary>
    static (int, int) ShownAt(string shown, string name)
    {
        var at = Regex.Match(shown, "object " + Regex.Escape(name) + @" at (\d+) (\d+)");
        return (int.Parse(at.Groups[1].Value), int.Parse(at.Groups[2].Value));
    }

    /// <summary>
    /// Stops after 600 frames even if done never turns true, so a missed state fails at the next
    /// assert instead of hanging.
    /// </summary>
    static void FramesUntil(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++)
        {
            Host.Frames(1);
        }
    }

    /// <summary>One tap on the thrown toy; the toy game hears it at the next physics step, which may come a frame after the lift.</summary>
    static void TapToy()
    {
        Host.Tap(540, 960);
        Host.Frames(1);
    }

    /// <summary>Keeps the finger down at a point (Host.Drag lifts at its end, so a hold cannot go on into a move).</summary>
    static void Press(float x, float y, float seconds)
    {
        // Moves the pointer and holds it down for the given time; calling it again with a new
        // point moves a finger that is still down.
        Input.SetPointer(new Vector2(x, y), true, false);
        Host.Wait(seconds);
    }

    static void Lift()
    {
        // Releases at the current position so the lift does not also move the pointer, then runs
        // one frame so the release is seen.
        Input.SetPointer(Input.mousePosition, false, false);
        Host.Frames(1);
    }

    [Fact]
    public void TimeAwayIsOfferedAsCoinsThatDropInUpToThreeCoins()
    {
        // 90.5 minutes away is offered as 90 coins, whole minutes only, and Get raises the balance
        // from 200 to 290.
        PlacePet(() => PlayerPrefsKey.ApplicationQuitTime = DateTime.Now.AddMinutes(-90.5).Ticks);
        Assert.Equal("90", Text("Panel_LoginReward", "Reward"));
        Host.Click("LoginReward/Get");
        Assert.Equal(290, PlayerPrefsKey.GetGameCoins());
        Assert.Null(Find("Panel_LoginReward"));
        Assert.Equal("90", Text("Panel_RewardCollected", "Reward"));
        Host.Click("RewardCollected/OK");
        Host.Wait(1);
        // The 90 collected coins fall as three coins of 30.
        Assert.Equal(new[] { 30, 30, 30 }, CoinValues());
        Assert.Null(Find("Panel_RewardCollected"));
    }

    [Fact]
    public void TappingADroppedCoinAddsItsValueOnce()
    {
        // 1.5 minutes away gives 1 coin: Get makes 201 and the tapped coin makes 202. The second
        // tap on the same spot adds nothing, as the single CoinCollect sound shows.
        PlacePet(() => PlayerPrefsKey.ApplicationQuitTime = DateTime.Now.AddMinutes(-1.5).Ticks);
        Host.Click("LoginReward/Get");
        Host.Click("RewardCollected/OK");
        Host.Wait(1);
        // Clears the log so that only Host.Show's positions are parsed next.
        Printed();
        Host.Show();
        var (x, y) = ShownAt(Printed(), "Coin(Clone)");
        Host.Tap(x, y);
        Host.Tap(x, y);
        Assert.Equal(202, PlayerPrefsKey.GetGameCoins());
        Assert.Equal("202", Text("Panel_Main", "CoinText"));
        Assert.Single(Regex.Matches(Printed(), "sound: CoinCollect"));
    }

    [Fact]
    public void ADayLaterThePetIsAYearOlderAndTheWelcomeSaysSoOnce()
    {
        var yesterday = DateTime.Now.AddDays(-1);
        // A birth day one day back at the current hour shows as 1 Years Old, and the welcome names
        // the pet once.
        PlacePet(() =>
        {
            PlayerPrefs.SetString("PetBornDay", yesterday.Year + "-" + yesterday.DayOfYear + "-" + yesterday.Hour);
            PlayerPrefsKey.PlayerLevel = 0;
        });
        Assert.Equal("1 Years Old", Text("Panel_Main", "Age"));
        Assert.Equal("Rex IS 1 YEARS OLD", Text("Panel_Welcome", "Description"));
        Host.Click("Welcome/OK");
        // Quits and relaunches on the same prefs; the tap places the pet again, and the welcome
        // must not come back.
        Host.Quit();
        Launch();
        Host.Tap(540, 960);
        Host.Wait(1);
        Assert.Equal("1 Years Old", Text("Panel_Main", "Age"));
        Assert.Null(Find("Panel_Welcome"));
    }

    [Fact]
    public void ThePetAnswersTapsHoldsAndStrokesAndTurnsBackToTheCamera()
    {
        var pet = PlacePet();
        var animator = pet.GetComponentInChildren<Animator>();
        Printed();
        Host.Show();
        string shown = Printed();
        string[] parts = { "Head", "Belly", "LeftFeet", "RightFeet" };
        // Tapping parts[type - 1] (Head 1 through RightFeet 4) must set TouchType to that number
        // and play the PetTouch sound with it.
        for (int type = 1; type <= 4; type++)
        {
            var (x, y) = ShownAt(shown, parts[type - 1]);
            Host.Tap(x, y);
            Assert.Equal(type, animator.GetInteger("TouchType"));
            Assert.Contains("sound: PetTouch" + type, Printed());
        }

        // A press that moves from 540 to 600 while down counts as a stroke and shows the heart
        // until the finger lifts.
        Press(540, 1098, 0.1f);
        Press(600, 1098, 0.6f);
        Assert.True(pet.transform.Find("Parent/Heart").gameObject.activeSelf);
        Lift();
        Assert.False(pet.transform.Find("Parent/Heart").gameObject.activeSelf);

        Vector3 start = pet.transform.position;
        // Holding 0.6 s starts a drag; moving 200 pixels right and lifting puts the pet 1 unit
        // further along x.
        Press(540, 1098, 0.6f);
        Assert.True(animator.GetBool("Drag"));
        Press(740, 1098, 0.1f);
        Lift();
        Assert.Equal(start.x + 1, pet.transform.position.x, 3);
        Assert.Equal(4, animator.GetInteger("TouchType"));

        // After 8 idle seconds the pet faces the camera within 10 degrees, measured on the floor
        // plane because y is zeroed.
        Host.Wait(8);
        var toCamera = Camera.main.transform.position - pet.transform.position;
        toCamera.y = 0;
        Assert.InRange(Vector3.Angle(pet.transform.forward, toCamera), 0, 10);
    }

    [Fact]
    public void AFoodTheCoinsCoverIsPaidThrownAndEatenAndOthersAreRefused()
    {
        // Food1 costs 30 (200 to 170) and lands where the arrow points; after eating, the feed
        // state is full at 100 and the bar reads 1.
        PlacePet(() => PlayerPrefsKey.FeedState = 80);
        Host.Click("Feed");
        Host.Click("Food1");
        Assert.Equal(170, PlayerPrefsKey.GetGameCoins());
        Assert.NotNull(Find("Food1(Clone)"));
        Assert.Equal(Find("Food1").transform.position.x, Find("Arrow").transform.position.x);
        Host.Wait(4);
        Assert.Equal(100, PlayerPrefsKey.FeedState);
        Assert.Equal(1f, Find("FeedBar").GetComponent<Slider>().value);
        Assert.Contains("sound: Eat", Printed());

        Host.Click("Food2");
        // Food2 is locked until age 3, which the panel shows.
        Assert.Equal("3", Text("Panel_FoodLocked", "Age"));
        // With 5 coins Food0 is not affordable. A ready ad offers video coins; with no ad ready
        // the no-coins panel shows instead, and the balance stays 5.
        PlayerPrefs.SetInt("GameCoins", 5);
        Host.Click("Food0");
        Assert.NotNull(Find("Panel_VideoCoins"));
        Host.Click("VideoCoins/Close");
        Advertisement.TestReady = false;
        Host.Click("Food0");
        Assert.NotNull(Find("Panel_NoEnoughCoins"));
        Assert.Null(Find("Panel_VideoCoins"));
        Assert.Equal(5, PlayerPrefsKey.GetGameCoins());
    }

    [Fact]
    public void ToysAreLockedBoughtAndPlayedForCoinsPerCatch()
    {
        PlacePet();
        Host.Click("Game");
        Host.Click("Toy2");
        // Toy2 is age-locked at 4 and shows no price. Toy1 is price-locked at 80, so buying it
        // leaves 120 and removes only its lock.
        Assert.Equal("4", Text("Panel_ToyLocked", "Age"));
        Assert.Null(Find("Price"));
        Host.Click("Toy1");
        Assert.Equal("80", Text("Panel_ToyLocked", "Price"));
        Host.Click("Game/Buy");
        Assert.Equal(120, PlayerPrefsKey.GetGameCoins());
        Assert.False(Find("Toy1").transform.Find("Lock").gameObject.activeSelf);
        Assert.True(Find("Toy2").transform.Find("Lock").gameObject.activeSelf);

        Host.Click("Toy1");
        var ring = Find("Ring");
        for (int catches = 1; catches <= 2; catches++)
        {
            // A tap counts as a catch while the ring is shown and scaled under 0.75; TapToy runs
            // one more frame because the catch is seen at the next physics step.
            FramesUntil(() => ring.activeInHierarchy && ring.transform.localScale.x < 0.75f);
            TapToy();
            Assert.Equal(catches.ToString(), Text("Panel_Game", "Catches"));
        }
        // A tap as soon as the scale drops under 1 is expected to miss: catches stay at 2 and the
        // round ends.
        FramesUntil(() => ring.activeInHierarchy && ring.transform.localScale.x < 1);
        TapToy();
        Assert.Equal("2", Text("Panel_Game", "Catches"));
        Assert.Null(Find("BallProgress"));
        Host.Wait(1.5f);
        // The toy falls to the floor, and two catches pay three coins that sum to 16, with the
        // remainder on the last.
        Assert.Equal(0, Find("Toy1(Clone)").transform.position.y, 3);
        Assert.Equal(new[] { 5, 5, 6 }, CoinValues());
    }

    [Fact]
    public void TheOfferIsCappedAtSixHundredAndAFinishedVideoDoublesIt()
    {
        // Two days away is far over the cap, so the offer shows 600.
        PlacePet(() => PlayerPrefsKey.ApplicationQuitTime = DateTime.Now.AddDays(-2).Ticks);
        Assert.Equal("600", Text("Panel_LoginReward", "Reward"));
        // A skipped video pays nothing and keeps the panel open. A finished one pays double, 1200,
        // raising 200 to 1400, and drops three coins of 400.
        Advertisement.TestResult = ShowResult.Skipped;
        Host.Click("LoginReward/Double");
        Assert.Equal(200, PlayerPrefsKey.GetGameCoins());
        Assert.NotNull(Find("Panel_LoginReward"));
        Advertisement.TestResult = ShowResult.Finished;
        Host.Click("LoginReward/Double");
        Assert.Contains("ad: video rewardedVideoTalkingDragon Finished", Printed());
        Assert.Equal(1400, PlayerPrefsKey.GetGameCoins());
        Assert.Equal("1200", Text("Panel_RewardCollected", "Reward"));
        Host.Click("RewardCollected/OK");
        Host.Wait(1);
        Assert.Equal(new[] { 400, 400, 400 }, CoinValues());
    }

    [Fact]
    public void RewardCoinsShareTheSumWithTheRestOnTheLastAndLandAroundThePet()
    {
        var pet = PlacePet();
        // Splitting 10 into 3 gives 3 each, and the remainder of 1 goes on the last coin: {3, 3,
        // 4}.
        DropCrystal.main.RewardDropCrystal(10, 3);
        Host.Wait(1.1f);
        Assert.Equal(new[] { 3, 3, 4 }, CoinValues());
        foreach (var coin in Engine.Objects.Where(g => g.name == "Coin(Clone)"))
        {
            var offset = coin.transform.position - pet.transform.position;
            Assert.Equal(0, offset.y, 3);
            // Each coin lands at the pet's height, 0.6 from it on the floor, and its label matches
            // its value.
            Assert.Equal(0.6f, new Vector3(offset.x, 0, offset.z).magnitude, 3);
            Assert.Equal(coin.GetComponent<CoinController>().GetCoinValue().ToString(), coin.GetComponentInChildren<TextMesh>().text);
        }
    }

    [Fact]
    public void ThrownFoodIsEatenWhenItReachesThePetAndThenRemoved()
    {
        var pet = PlacePet(() => PlayerPrefsKey.FeedState = 50);
        Host.Click("Feed");
        for (int meal = 1; meal <= 2; meal++)
        {
            Host.Click("Food0");
            var food = Engine.Objects.Last(g => g.name == "Food0(Clone)");
            float thrown = Time.time;
            // Waits until the food is destroyed or its eat particle turns on. Unity's bool test on
            // a destroyed GameObject is false, so the next assert proves the food was eaten rather
            // than removed.
            FramesUntil(() => !food || food.transform.Find("EatParticle").gameObject.activeSelf);
            Assert.True(food);
            // Eating starts 2.5 to 3.5 seconds after the throw, at the depth of the pet's
            // FoodEndPos within 0.05. Each Food0 adds 10: 50, 60, 70.
            Assert.InRange(Time.time - thrown, 2.5f, 3.5f);
            Assert.InRange(food.transform.position.z, pet.transform.Find("FoodEndPos").position.z - 0.05f, pet.transform.Find("FoodEndPos").position.z + 0.05f);
            Assert.Equal(50 + 10 * meal, PlayerPrefsKey.FeedState);
            // Waits out the current meal before throwing the next.
            Host.Wait(2.5f);
        }
        Host.Wait(3);
        Assert.Null(Find("Food0(Clone)"));
    }

    [Fact]
    public void AnUntouchedToyComesBackAndEndsTheRoundWithTheRewardOfItsCatches()
    {
        PlacePet();
        Host.Click("Game");
        Host.Click("Toy0");
        var ring = Find("Ring");
        // A Toy0 left untouched for 7 seconds comes back with no catches: no coins, a balance of
        // 200, and the toy list shown again.
        Host.Wait(7);
        Assert.Null(Find("Toy0(Clone)"));
        Assert.Null(Find("BallProgress"));
        Assert.NotNull(Find("ToyList"));
        Assert.Empty(CoinValues());
        Assert.Equal(200, PlayerPrefsKey.GetGameCoins());

        // A second click 3.5 s into the first throw does not throw another toy.
        Host.Click("Toy0");
        Host.Wait(3.5f);
        Host.Click("Toy0");
        Assert.Single(Engine.Objects, g => g.name == "Toy0(Clone)");
        FramesUntil(() => ring.activeInHierarchy && ring.transform.localScale.x < 0.75f);
        TapToy();
        Host.Wait(8);
        Assert.Null(Find("Toy0(Clone)"));
        // One catch pays three coins that sum to 5: {1, 1, 3}.
        Assert.Equal(new[] { 1, 1, 3 }, CoinValues());
    }
}

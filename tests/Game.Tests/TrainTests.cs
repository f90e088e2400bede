/*
 * Drives the training screens through the host: the mood and rest gate, the fly run, the laser,
 * the jump game and the rest countdown. Each test places a pet, clicks Train and then a mode. It
 * reads results from panel text, printed log lines and PlayerPrefs.
 */
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class TrainTests : GameTest
{
    [Fact]
    public void TrainingNeedsAHappyRestedPetAndAFinishedAdEndsTheRest()
    {
        // At GameState 50, Train opens the unhappy panel instead of training; setting 51 below
        // lets the click reach the rest check.
        PlacePet(() => PlayerPrefsKey.GameState = 50);
        Host.Click("Train");
        Assert.NotNull(Find("Panel_UnHappyTrain"));
        Assert.Null(Find("Panel_Train"));

        PlayerPrefsKey.GameState = 51;
        // Starts the rest cooldown now, so Train shows Panel_Tired with about ten minutes left
        // ("10:00" or "09:5x").
        PlayerPrefsKey.SetTrainTime();
        Host.Click("Train");
        string rest = Text("Panel_Tired", "Tired/Time");
        // Real time must pass as well as host time before the countdown moves. The fixed mm:ss
        // format lets an ordinal compare detect the drop, e.g. "09:59" < "10:00".
        Thread.Sleep(1100);
        Host.Wait(1.1f);
        Assert.Matches("^(10:00|09:5[0-9])$", rest);
        Assert.True(string.CompareOrdinal(Text("Panel_Tired", "Tired/Time"), rest) < 0);

        Host.Click("Tired/Watch");
        Assert.Contains("ad: video rewardedVideoTalkingDragon Finished", Printed());
        Assert.Null(Find("Panel_Tired"));
        Assert.NotNull(Find("Panel_Train"));
    }

    [Fact]
    public void TwentyHitsEndTheFlyRunAndAShorterTimeIsTheNewRecord()
    {
        PlacePet(() => PlayerPrefsKey.BestTrainTime = 30);
        Host.Click("Train");
        Host.Click("TrainFly");
        Host.Click("Fly/HideTip");
        // Up to 40 shots: each aims the camera at the target, taps its screen point and stops once
        // the result panel appears.
        for (int shot = 0; shot < 40 && Find("Panel_FlyResult") == null; shot++)
        {
            var box = Find("Target").transform.position;
            var to = box - Camera.main.transform.position;
            // Yaw is atan2(x, z) of the offset, and pitch is atan2(height, horizontal distance),
            // negated because a positive Unity x rotation tilts the view down.
            Host.Look(Degrees(to.x, to.z), -Degrees(to.y, Math.Sqrt(to.x * to.x + to.z * to.z)));
            var point = Camera.main.WorldToScreenPoint(box);
            Host.Tap(point.x, point.y);
            Host.Wait(0.3f);
        }
        Assert.Equal("20/20", Text("Panel_TrainFly", "Playing/Targets"));
        string time = Text("Panel_FlyResult", "End/Time");
        // Any time from 4 to 20 beats the stored best of 30, so it must show as the new record and
        // be saved.
        Assert.InRange(int.Parse(time), 4, 20);
        Assert.NotNull(Find("NewRecord"));
        Assert.Equal(time, Text("Panel_FlyResult", "End/Best"));
        Assert.Equal(int.Parse(time), PlayerPrefsKey.BestTrainTime);
    }

    [Fact]
    public void TheLaserLeadsThePetToTheTappedFloorAndClosingMakesItIdle()
    {
        var pet = PlacePet().transform;
        Host.Click("Train");
        Host.Click("TrainLaser");
        Assert.Equal(PlayerManager.PetState.TrainLaser, PlayerManager.Instance.PetCurrentState);
        var ray = Camera.main.ScreenPointToRay(new Vector3(300, 600, 0));
        // Intersects the tap ray with the y = 0 floor: origin y 2 and direction y -0.5 give
        // distance 4.
        var floor = ray.GetPoint(-ray.origin.y / ray.direction.y);
        Host.Tap(300, 600);
        Host.Wait(5);
        Assert.InRange(Vector3.Distance(pet.position, new Vector3(floor.x, 0, floor.z)), 0, 0.1f);
        var stop = pet.position;
        Host.Wait(1);
        // An unchanged position a second later shows the pet stopped at the spot.
        Assert.Equal(stop, pet.position);
        Assert.Contains("sound: PetHappy", Printed());

        Host.Click("Laser/Close");
        Assert.Equal(PlayerManager.PetState.Idle, PlayerManager.Instance.PetCurrentState);
        Assert.NotNull(Find("Panel_Main"));
    }

    [Fact]
    public void JumpsScoreByTheHandleMissesCostHeartsAndTheCountdownSavesTheBest()
    {
        var model = PlacePet().GetComponentInChildren<Animator>().transform;
        var facing = model.eulerAngles;
        Host.Click("Train");
        Host.Click("TrainJump");
        Host.Wait(1.1f);
        // Starting the jump game turns the model 90 degrees about the up axis.
        Assert.InRange(Quaternion.Angle(model.rotation, Quaternion.Euler(facing - Vector3.up * 90)), 0, 1);
        var handle = Find("Handle").transform;
        // Waits up to 300 frames for the handle's |x| to fall strictly inside (min, max), then
        // jumps and lets the jump finish.
        Action<float, float> jumpBetween = (min, max) =>
        {
            float x = Mathf.Abs(handle.localPosition.x);
            for (int i = 0; i < 300 && (x <= min || x >= max); i++)
            {
                Host.Frames(1);
                x = Mathf.Abs(handle.localPosition.x);
            }
            Host.Click("Jump/Jump");
            Host.Wait(2.2f);
        };
        // The scores show a centre jump earns 2 and a mid-range jump earns 1, so this run ends at
        // 3. Jumps with |x| above 0.7 are misses, and each miss removes a heart.
        jumpBetween(0, 0.1f);
        Host.Wait(2.3f);
        jumpBetween(0.3f, 0.4f);
        Host.Wait(2.3f);
        jumpBetween(0.7f, 2);
        Assert.Null(Find("Heart3"));
        Assert.NotNull(Find("Heart2"));
        Host.Wait(2.3f);
        jumpBetween(0.7f, 2);
        Host.Wait(2.3f);
        jumpBetween(0.7f, 2);
        Assert.Null(Find("Heart1"));
        // The continue countdown starts at 5, and Jump does nothing while its panel is up.
        Assert.Equal("5", Text("Panel_JumpContinue", "CountDown"));
        Host.Wait(2.2f);
        Printed();
        Host.Click("Jump/Jump");
        Assert.DoesNotContain("sound: Jump", Printed());

        Host.Click("Jump/Continue");
        Assert.Contains("ad: video rewardedVideoTalkingDragon Finished", Printed());
        Assert.Null(Find("Panel_JumpContinue"));
        Assert.NotNull(Find("Heart1"));

        Host.Wait(2.3f);
        jumpBetween(0.7f, 2);
        Assert.NotNull(Find("Panel_JumpContinue"));
        // Letting the countdown run out ends the run.
        Host.Wait(6.5f);
        Assert.Null(Find("Panel_JumpContinue"));
        Assert.Equal("3", Text("Panel_JumpEnd", "Score"));
        Assert.Equal("3", Text("Panel_JumpEnd", "Best"));
        Assert.Equal(3, PlayerPrefs.GetInt("PetTrainJump"));

        Host.Click("Jump/Restart");
        jumpBetween(0, 0.1f);
        for (int miss = 0; miss < 3; miss++)
        {
            Host.Wait(2.3f);
            jumpBetween(0.7f, 2);
        }
        // A skipped ad grants no continue, so the restart run ends at the centre jump's 2 while
        // the best stays 3.
        Advertisement.TestResult = ShowResult.Skipped;
        Host.Click("Jump/Continue");
        Assert.Equal("2", Text("Panel_JumpEnd", "Score"));
        Assert.Equal("3", Text("Panel_JumpEnd", "Best"));
    }

    [Fact]
    public void TheRestTimeShowsHoursAndMinutesOrMinutesAndSeconds()
    {
        PlacePet();
        PlayerPrefsKey.SetTrainTime();
        Host.Click("Train");
        // Times of an hour or more show hours and minutes, shorter ones minutes and seconds: 3725
        // s is 1 h 2 min 5 s, giving "01:02".
        foreach (var (left, shown) in new[] { (3725, "01:02"), (125, "02:05"), (5, "00:05") })
        {
            while (DateTime.Now.Millisecond > 700) Thread.Sleep(10);
            var now = DateTime.Now;
            int seconds = PlayerPrefsKey.timeChangeToSecond(now.Day, now.Hour, now.Minute, now.Second);
            // The stamp is month plus seconds; moving it back by the cooldown (minutes times 60)
            // from now plus left leaves left seconds of rest.
            PlayerPrefs.SetString("LastTrainTime", now.Month + "-" + (seconds + left - 60 * PlayerPrefsKey.TrainCDTime));
            Host.Wait(1.1f);
            Assert.Equal(shown, Text("Panel_Tired", "Tired/Time"));
        }
        // An empty stamp ends the rest, so the happy message replaces the tired view.
        PlayerPrefs.SetString("LastTrainTime", string.Empty);
        Host.Wait(1.1f);
        Assert.Null(Find("Tired"));
        Assert.Equal("Rex is happy", Text("Panel_Tired", "Happy/Message"));
    }

    /// <summary>
    /// Angle in degrees from atan2, taking the opposite side first.
    /// </summary>
    static float Degrees(double y, double x)
    {
        return (float)(Math.Atan2(y, x) * 180 / Math.PI);
    }
}

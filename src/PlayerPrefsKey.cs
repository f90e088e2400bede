/*
 * Static store for the pet game's saved data. Most properties read and write PlayerPrefs keys and
 * supply a default for a missing key, while the ad and UI counters live only in memory. Several
 * values are derived on read: the level is counted in days from the saved birth stamp and written
 * back, the training cooldown is compared against a saved month-and-seconds stamp, and each ad
 * check advances a pacing counter. Stamp setters and one-way flags ignore the assigned value, and
 * coin changes are broadcast through CoinChange.
 */
using UnityEngine;
using System;
public class PlayerPrefsKey : MonoBehaviour {
    public delegate void StateChange(int number);

    /// <summary>
    /// Invoked with the new balance after every AddGameCoins call, if anything has subscribed.
    /// </summary>
    public static StateChange CoinChange;

    /// <summary>
    /// Chooses the reward placement id from Application.identifier. Only one identifier gets its
    /// own id; every other case, unknown identifiers included, returns the same default.
    /// </summary>
    public static string UnityRewardID
    {
        get
        {
            if (Application.identifier.CompareTo("com.example.ar.dragon") == 0)
            {
                return "rewardedVideoTalkingDragon";
            }
            else if (Application.identifier.CompareTo("com.sample.ar.cat") == 0)
            {
                return "rewardedVideo";
            }
            else if (Application.identifier.CompareTo("com.example.ar.dogs") == 0)
            {
                return "rewardedVideo";
            }
            else if (Application.identifier.CompareTo("com.example.ar.cheetah") == 0)
            {
                return "rewardedVideo";
            }
            else
            {
                return "rewardedVideo";
            }
        }
    }

    public static float PetDeadDay = 10f;   //桌宠 死亡天数
    public static float PetUpgradeTime = 24f;
    public static int RevivalCoin = 10000;
    /// <summary>
    /// Training cooldown in minutes; both training checks multiply it by 60.
    /// </summary>
    public static int TrainCDTime = 10;
    public static bool grownUp = false; //用来判断升级了没
    public static bool isReward = true; //用来判断广告是否跳过了

    public static int[] PlayerLevelExp = new int[19] { 50,100,200,400,500,600,700,800,900,1000,1100,1200,1300,1400,1500,1600,1700,1800,1900 };//xp和等级对应值

    #region Coins
    /// <summary>
    /// Negative amounts spend coins, and the total is clamped at zero. Example: with 150 saved,
    /// adding -200 stores 0 and listeners receive 0.
    /// </summary>
    public static void AddGameCoins(int Coins)
    {
        int value = GetGameCoins() + Coins;

        if (value < 0)
            PlayerPrefs.SetInt("GameCoins", 0);
        else
            PlayerPrefs.SetInt("GameCoins", value);

        if (CoinChange != null)
        {
            CoinChange(GetGameCoins());
        }
    }

    public static int GetGameCoins()
    {
        // A player with no saved balance starts with 200 coins.
        return PlayerPrefs.GetInt("GameCoins", 200);
    }
    #endregion

    #region 宠物 升级
    /// <summary>
    /// Wraps the grownUp field, which the PlayerLevel getter sets when the computed level rises
    /// above the saved one.
    /// </summary>
    public static bool GrownUp
    {
        get { return grownUp; }
        set  { grownUp = value; }
    }
    public static int PlayerLevel
    {
        set
        {
            PlayerPrefs.SetInt("PlayerLevel",value);
        }
        get
        {
            // The level is the number of days since the saved birth stamp, recomputed on every
            // read with 365 days per year. Example: born on day 360 and read on day 5 of the next
            // year gives 0*365 + 5 + 5 = 10. On the birth day itself the saved level is kept, and
            // an empty stamp gives 0.
            int Level = 0;
            
            string[] timeStrSplit = PetBornTime.Split('-');
            if (timeStrSplit.Length<=1)
            {
                Level = 0;
            }
            else
            {
                int currentYear = int.Parse(timeStrSplit[0]);
                int currentDay = int.Parse(timeStrSplit[1]);

                int newYear = System.DateTime.Now.Year;
                int newDay = System.DateTime.Now.DayOfYear;

                if (currentYear != newYear)
                {
                    Level = (newYear - currentYear - 1) * 365 + newDay + (365 - currentDay);
                }
                else if (currentDay != newDay)
                {
                    Level = newDay - currentDay;
                }
                else//宠物在同一天出生，则沿用已存的等级
                {
                    Level = PlayerPrefs.GetInt("PlayerLevel", 0);
                }
            }

            // Reading has side effects: a changed level is saved, and a higher one sets grownUp.
            // GetPlayerLevel returns the saved value without recomputing.
            if (PlayerPrefs.GetInt("PlayerLevel", 0) != Level)
            {
                if (PlayerPrefs.GetInt("PlayerLevel", 0) < Level)
                {
                    grownUp = true;
                }
                PlayerLevel = Level;
            }
            return Level;
        }
    }

    /// <summary>
    /// 获取等级
    /// </summary>
    public static int GetPlayerLevel()
    {
        return PlayerPrefs.GetInt("PlayerLevel", 0);
    }

    /// <summary>
    /// 宠物当前经验
    /// </summary>
    public static int PlayerCurrentExp
    {
        set
        {
            PlayerPrefs.SetInt("PlayerCurrentExp", value);
        }
        get
        {
            return PlayerPrefs.GetInt("PlayerCurrentExp", 0);
        }
    }

    public static int PetType
    {
        set
        {
            PlayerPrefs.SetInt("PetType",value);
        }
        get
        {
            return PlayerPrefs.GetInt("PetType", 0);
        }
    }

    public static int BestTrainTime
    {
        set
        {
            PlayerPrefs.SetInt("BestTrainTime",value);
        }
        get
        {
            return PlayerPrefs.GetInt("BestTrainTime", 0);
        }
    }

    #endregion

    #region 宠物名字
    public static string PetName
    {
        set
        {
            PlayerPrefs.SetString("PetName", value);
        }
        get
        {
            return PlayerPrefs.GetString("PetName", "Pet");
        }
    }
    #endregion

    #region Music
    /// <summary>
    /// Both volume settings default to 1 when never saved.
    /// </summary>
    public static float MusicValue
    {
        set
        {
            PlayerPrefs.SetFloat("GameMusicValue",value);
        }
        get
        {
            return PlayerPrefs.GetFloat("GameMusicValue", 1);
        }
    }

    public static float SoundValue
    {
        set
        {
            PlayerPrefs.SetFloat("GameSoundValue", value);
        }
        get
        {
            return PlayerPrefs.GetFloat("GameSoundValue", 1);
        }
    }
    #endregion

    /// <summary>
    /// 存储载入的宠物路径
    /// </summary>
    public static string PetLoadPath
    {
        set {
            PlayerPrefs.SetString("PetLoad", value);
        }
        get {
            return PlayerPrefs.GetString("PetLoad", string.Empty);
        }
    }

    /// <summary>
    /// 是否配置过皮肤
    /// </summary>
    public static bool HaveSetPet
    {
        // Any assignment, true or false, stores 1, so this flag can only be turned on.
        set
        {
            PlayerPrefs.SetInt("HaveSetPet", 1);
        }
        get
        {
            if (PlayerPrefs.GetInt("HaveSetPet",0) == 0)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// 宠物出生的日子
    /// </summary>
    public static string PetBornTime
    {
        // The assigned value is ignored; the setter stamps the current local year, day of year and
        // hour as year-day-hour text, which the PlayerLevel getter splits on '-' and reads only
        // the first two parts of.
        set
        {
            int year = System.DateTime.Now.Year;
            int day = System.DateTime.Now.DayOfYear;
            int hour = System.DateTime.Now.Hour;
            string PetTime = year + "-" + day + "-" + hour;
            PlayerPrefs.SetString("PetBornDay", PetTime);
        }
        get
        {
            return PlayerPrefs.GetString("PetBornDay", string.Empty);
        }
    }

    /// <summary>
    /// 上一次进入游戏的日子
    /// </summary>
    public static string LastTimeEnterGame
    {
        // Also ignores the assigned value and stores the current year-day.
        set
        {
            int year = System.DateTime.Now.Year;
            int day = System.DateTime.Now.DayOfYear;
            string EnterTime = year + "-" + day;
            PlayerPrefs.SetString("LastTimeEnterGame", EnterTime);
        }
        get
        {
            return PlayerPrefs.GetString("LastTimeEnterGame", string.Empty);
        }
    }


    /// <summary>
    /// Example with the 10-minute cooldown: trained 4 minutes ago, GetTrainTime returns 600 - 240 =
    /// 360, which is above 0 and at most 600, so training is refused.
    /// </summary>
    public static bool IsCanTrain()
    {
        int time = GetTrainTime();
        Debug.Log("time == " + time);
        // Zero or below means the cooldown ended or no usable record exists; the > check also
        // covers clock changes.
        if (time > TrainCDTime*60 || time <= 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 记录本次训练时间
    /// </summary>
    public static void SetTrainTime()
    {
        // Saves month-seconds, with the seconds counted through the month by timeChangeToSecond;
        // GetTrainTime parses this back.
        string time = string.Empty;
        int month = System.DateTime.Now.Month;
        int day = System.DateTime.Now.Day;
        int hour = System.DateTime.Now.Hour;
        int minute = System.DateTime.Now.Minute;
        int second = System.DateTime.Now.Second;
        time = month + "-" + timeChangeToSecond(day,hour, minute, second);
        PlayerPrefs.SetString("LastTrainTime",time);
    }

    /// <summary>
    /// 获取训练时间剩余CD,如果负数就开始训练
    /// </summary>
    public static int GetTrainTime()
    {
        // Returns the seconds of cooldown left. A missing record or a stamp from another month
        // returns 0, which IsCanTrain treats as ready. Example: saved 100000 and now 100120 means
        // 120 s have passed, so 600 - 120 = 480 remain.
        int time = 0;
        int month = System.DateTime.Now.Month;
        int day = System.DateTime.Now.Day;
        int hour = System.DateTime.Now.Hour;
        int minute = System.DateTime.Now.Minute;
        int second = System.DateTime.Now.Second;
        int TrainTime = timeChangeToSecond(day,hour, minute, second);

        string LastTrainTime = PlayerPrefs.GetString("LastTrainTime", string.Empty);
        string[] str = LastTrainTime.Split('-');
        if (str.Length <= 1)
        {
            return 0;
        }
        int LastMonth = int.Parse(str[0]);
        int LastTime = int.Parse(str[1]);
        if (month !=LastMonth)
        {
            return 0;
        }
        time = TrainTime - LastTime;
        time = (60*TrainCDTime - time);
        return time;
    }

    public static int timeChangeToSecond(int day,int hour,int minute,int second)
    {
        // The largest input, day 31 at 23:59:59, gives 2,764,799, which fits an int.
        int time = (second + (minute * 60) + (hour * 3600) + (day * 24 * 3600));
        return time;
    }
    #region 首次加载
    public static bool IsFirstLoad
    {
        set
        {
            // Any assignment stores 1, so the getter returns true only until the first assignment.
            PlayerPrefs.SetInt("IsFirstLoad", 1);
        }
        get
        {
            if (PlayerPrefs.GetInt("IsFirstLoad", 0) == 0)
            {
                return true;
            }
            return false;
        }
    }
    #endregion

#region 新模型加载,用来存储XP
    /// <summary>
    /// Stored inverted: true writes 0 and false writes 1, and a missing key reads as true.
    /// </summary>
    public static bool IsNewPetLoad
    {
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("IsNewPetLoad", 0);
            }
            else
            {
                PlayerPrefs.SetInt("IsNewPetLoad", 1);
            }
        }
        get
        {
            if (PlayerPrefs.GetInt("IsNewPetLoad", 0) == 0)
            {
                return true;
            }
            return false;
        }
    }
    #endregion

    #region 广告
    /// <summary>
    /// Kept only in memory, so ad pacing restarts each launch; CanShowAds changes both on every
    /// read.
    /// </summary>
    public static int CurrentAdsNumber = 1;
    public static int ShowAdsNumber = 1;

    /// <summary>
    /// Each read advances the counters, so reads 1, 3, 6, 10 and so on return true and the gap
    /// grows by one each time. Trace: 1&gt;=1 is true and Current becomes 2; the next read has Show
    /// 1 &lt; 2, so false and Show becomes 2; then 2&gt;=2 is true and Current becomes 3.
    /// </summary>
    public static bool CanShowAds
    {
        get
        {
            if (ShowAdsNumber >= CurrentAdsNumber)
            {
                ShowAdsNumber = 1;
                CurrentAdsNumber++;
                return true;
            }
            else
            {
                ShowAdsNumber++;
                return false;
            }
        }
    }
    #endregion

    #region 最上层的ui触发不触发宠物动画
    public static float PreviousTime = 0;//上一次存储的时间
    /// <summary>
    /// True within 0.5 s of the time stored in PreviousTime, or while the first touch is over an
    /// EventSystem object. With no active touches, as with mouse input, only the time window
    /// applies.
    /// </summary>
    public static bool IsMouseOverUGUI
    {
        get
        {
            if (Time.time - PreviousTime<=0.5f)
            {
                return true;
            }
            if (UnityEngine.Input.touchCount > 0)
            {
                if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(UnityEngine.Input.GetTouch(0).fingerId))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
    #endregion

    #region 只关心游戏开始到结束的时间

    /// <summary>
    /// 玩游戏状态
    /// </summary>
    public static int GameState
    {
        // Negative values are stored as 0; a missing key reads as 100.
        set
        {
            PlayerPrefs.SetInt("GameState", value <0 ? 0 : value);
        }
        get
        {
            return PlayerPrefs.GetInt("GameState", 100);
        }
    }

    /// <summary>
    /// 喂食状态
    /// </summary>
    public static int FeedState
    {
        // Uses the same clamping and default of 100 as GameState.
        set
        {
            PlayerPrefs.SetInt("FeedState", value < 0 ? 0 : value);
        }
        get
        {
            return PlayerPrefs.GetInt("FeedState", 100);
        }
    }

    /// <summary>
    /// 喂食时间
    /// </summary>
    public static long FeedTime
    {
        set
        {
            // PlayerPrefs has no long type, so the value is kept as text and parsed back, reading
            // 0 when missing.
            PlayerPrefs.SetString("FeedTime", value.ToString());
        }
        get
        {
            return long.Parse(PlayerPrefs.GetString("FeedTime", "0"));
        }
    }

    /// <summary>
    /// 玩游戏开始时间
    /// </summary>
    public static long GameTime
    {
        set
        {
            PlayerPrefs.SetString("GameTime", value.ToString());
        }
        get
        {
            return long.Parse(PlayerPrefs.GetString("GameTime", "0"));
        }
    }

    public static float TimeTicksToScened(long ticks)
    {
        // .NET ticks are 100 ns, so 10,000,000 make a second: 25,000,000 ticks give 2.5. Negative
        // spans return 0.
        float Seconds = ticks / 10000000.0f;
        return Seconds >0 ? Seconds : 0;
    }
    public static float TimeTicksToMinute(long ticks)
    {
        // 600,000,000 ticks make a minute; negative spans return 0.
        float Minute = ticks / 600000000.0f;
        return Minute > 0 ? Minute : 0;
    }
    #endregion

    #region 宠物死亡--处理退出游戏长时间未玩儿就会死亡的问题
    /// <summary>
    /// 退出游戏时间
    /// </summary>
    public static long ApplicationQuitTime
    {
        set
        {
            // Kept as text under a key that differs from the property name.
            PlayerPrefs.SetString("ExitGameTime", value.ToString());
        }
        get
        {
            return long.Parse(PlayerPrefs.GetString("ExitGameTime", "0"));
        }
    }
    #endregion

}

/*
 * Drives the AR scene's screens: each button handler plays the click sound and swaps which panels
 * are active, and for shop, train, feed and game it also sets the pet's state on PlayerManager and
 * puts it back to Idle on close. Saved state lives in PlayerPrefsKey, which OnEnable reads to fill
 * the pet header and to choose, by days since the last visit, between the pet-left panel, the
 * summon guide and the AR controller. After plane search, EndSearchPlane opens the first-load
 * guide and then the grown-up notice or the login reward. The reward amount travels through text
 * fields into GetReward, DoubleReward and ConfirmReward, and coin shortfalls lead to a rewarded
 * video offer when an ad is ready, else to a notice with a banner.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using DeadMosquito.AndroidGoodies;
using UnityEngine.Networking;

public class ARSceneUI : MonoBehaviour {
    /// <summary>
    /// Set in Awake; FeedController reaches NoEnoughCoin through it without holding a reference.
    /// </summary>
    public static ARSceneUI main;

    public GameObject Panel_Main;

    public GameObject Panel_Shop;
    public GameObject Panel_Train;
    public GameObject Panel_Feed;
    public GameObject Panel_Game;
    public GameObject Panel_CameraList;

    public GameObject Panel_NoEnoughCoins;

    public GameObject Panel_VideoCoins;

    public GameObject Panel_Setting;

    public GameObject ButtonReset;


    public GameObject Panel_HideUI;


    public GameObject Panel_Left;
    public GameObject Panel_Tired;
    public GameObject Panel_GuideSummon;
    public GameObject Panel_GuideWelcome;
    public GameObject Panel_Welcome;
    public GameObject Panel_Earing;
    public GameObject Panel_Growing;
    public GameObject Panel_CareFor;
    public GameObject Panel_UnHappyTrain;


    public GameObject Panel_LoginReward;
    public GameObject Panel_RewardCollected;

    public GameObject Panel_WordTrain;
    public GameObject WordControl;

    [Header("MainPanel")]
    public Text playerNameTxt;
    public Image playerTypeImg;
    public Text playerTypeTxt;
    /// <summary>
    /// Indexed by PlayerPrefsKey.PetType, so it needs an entry for every type value, at least 0 to
    /// 2 as labelled in OnEnable.
    /// </summary>
    public Sprite[] typeSprite;
    public Text playerOldTxt;
    public Text playerLevelTxt;

    [Header("SettingPanel")]
    public Image soundBtnImg;
    /// <summary>
    /// Index 0 is shown when SoundValue becomes 1 and index 1 when it becomes 0.
    /// </summary>
    public Sprite[] soundButtonSprite;

    [Header("AudioClip")]
    public AudioClip ButtonClip;

    [Header("WelcomePanel")]
    public Text welcome_descript;

    [Header("LoginRewardPanel")]
    public Text loginReward_name;
    /// <summary>
    /// Holds the login reward as plain digits; GetReward and DoubleReward parse it back with
    /// int.Parse, so it must only ever hold an integer.
    /// </summary>
    public Text loginReward_reward;
    public Text RewardCollocted_name;
    /// <summary>
    /// Parsed again by ConfirmReward, so it too must hold an integer.
    /// </summary>
    public Text RewardCollocted_reward;



    #region  生命周期函数

    private void Awake()
    {
        main = this;
    }

    private void OnApplicationQuit()
    {
        // Stored as ticks so ShowLoginRewardPanel can measure the minutes away on the next launch;
        // a value of zero there means no quit was recorded.
        PlayerPrefsKey.ApplicationQuitTime = DateTime.Now.Ticks;
    }

    private void OnEnable()
    {
        // The AR instance may not exist yet, so its items are shown only when it does.
        if (DontDestroyAR.Instance) {
            DontDestroyAR.Instance.ShowArItem();
        }

        playerNameTxt.text = PlayerPrefsKey.PetName;
        playerTypeImg.sprite = typeSprite[PlayerPrefsKey.PetType];

        // A type outside 0 to 2 leaves the label with whatever text it already had.
        if(PlayerPrefsKey.PetType == 0) {
            playerTypeTxt.text = "Common";
        }
        else if(PlayerPrefsKey.PetType == 1) {
            playerTypeTxt.text = "Legend";
        }
        else if(PlayerPrefsKey.PetType == 2) {
            playerTypeTxt.text = "Epic";
        }

        // The level is shown as the pet's age in years, while the level text shows the current
        // experience.
        playerOldTxt.text = PlayerPrefsKey.PlayerLevel + " Years Old";
        playerLevelTxt.text = PlayerPrefsKey.PlayerCurrentExp.ToString();
        // Runs last so the header is filled before any guide or absence panel covers it.
        JugdePetState();
    }

    #endregion


    #region 新需求

    /// <summary>
    /// Works out whole days since the last visit from a stored year-dash-day-of-year string and
    /// picks the opening screen. A string without a dash means no earlier visit: a first load opens
    /// the summon guide, otherwise the AR controller starts. Every path ends by assigning to
    /// LastTimeEnterGame.
    /// </summary>
    private void JugdePetState() {

        string[] times = PlayerPrefsKey.LastTimeEnterGame.Split('-');

        if(times.Length <= 1) {
            if (PlayerPrefsKey.IsFirstLoad) {
                Panel_GuideSummon.SetActive(true);
            }
            else {
                DontDestroyAR.Instance.ShowARController();
            }
            PlayerPrefsKey.LastTimeEnterGame = "Time";
            return;
        }

        // int.Parse throws if either part is not a number.
        int yearLastTime = int.Parse(times[0]);
        int DayLastTime = int.Parse(times[1]);
        int yearNow = DateTime.Now.Year;
        int DayNow = DateTime.Now.DayOfYear;

        int passDay = 0;
        if(yearLastTime != yearNow) {
            // Adds the days left in the last visit's year, the full years between and the days
            // into this year; day 360 of one year to day 5 of the next gives 0 * 365 + 5 + (365 -
            // 360) = 10.
            passDay = (yearNow - yearLastTime - 1) * 365 + DayNow + (365 - DayLastTime);
        }
        else {
            passDay = DayNow - DayLastTime;
        }

        // Being away longer than PetDeadDay takes priority over the first-load guide.
        if (passDay > PlayerPrefsKey.PetDeadDay) {
            Panel_Left.SetActive(true);
        }
        else if (PlayerPrefsKey.IsFirstLoad) {
            Panel_GuideSummon.SetActive(true);
        }
        else {
            DontDestroyAR.Instance.ShowARController();
        }

        PlayerPrefsKey.LastTimeEnterGame = "Time";
    }



    #endregion


    #region 公用按钮方法

    public void ResetButton()
    {
        AudioManager.Instance.PlaySound(ButtonClip);

        DontDestroyAR.Instance.ARController.Reset();
    }
        
    #endregion

    #region 商店界面按钮

    public void ShowShop()
    {
        AudioManager.Instance.PlaySound(ButtonClip);

        Panel_Main.SetActive(false);
        Panel_Shop.SetActive(true);
    }

    public void HideShop()
    {
        AudioManager.Instance.PlaySound(ButtonClip);

        Panel_Main.SetActive(true);
        Panel_Shop.SetActive(false);

        // Closing the shop returns the pet to Idle, as the other close handlers do.
        PlayerManager.Instance.PetCurrentState = PlayerManager.PetState.Idle;
    }
        
    #endregion


    #region 引导界面按钮


    public void HideGuideSummon() {
        AudioManager.Instance.PlaySound(ButtonClip);

        Panel_GuideSummon.SetActive(false);
        // Starts the same AR controller that JugdePetState starts when no guide is needed.
        DontDestroyAR.Instance.ShowARController();
    }
     
    /// <summary>
    /// The welcome guide advances through the Earing, Growing and CareFor panels, each close
    /// opening the next.
    /// </summary>
    public void HideGuideWelcome() {
        AudioManager.Instance.PlaySound(ButtonClip);

        Panel_GuideWelcome.SetActive(false);
        Panel_Earing.SetActive(true);
    }

    public void HideGuideEaring() {
        AudioManager.Instance.PlaySound(ButtonClip);

        Panel_Earing.SetActive(false);
        Panel_Growing.SetActive(true);
    }

    public void HideGuideGrowing() {
        AudioManager.Instance.PlaySound(ButtonClip);

        Panel_Growing.SetActive(false);
        Panel_CareFor.SetActive(true);
    }

    public void HideGuideCareFor() {
        AudioManager.Instance.PlaySound(ButtonClip);

        Panel_CareFor.SetActive(false);

        // Only the last guide step clears the first-load flag, so quitting before it shows the
        // guides again on the next load.
        PlayerPrefsKey.IsFirstLoad = false;
    }



    #endregion


    #region 训练界面按钮

    /// <summary>
    /// Type 0, 1 and 2 pick fly, laser and jump training; any other value opens the panel without
    /// changing the pet state.
    /// </summary>
    public void ShowTrain(int type = 0)
    {
        AudioManager.Instance.PlaySound(ButtonClip);

        // A game state of 50 or less refuses training and shows the unhappy notice for three
        // seconds.
        if (PlayerPrefsKey.GameState <= 50) {
            Panel_UnHappyTrain.SetActive(true);
            // IsInvoking with no name checks for any pending invoke on this component; cancelling
            // first restarts the three-second timer on a repeated tap.
            if (IsInvoking()) CancelInvoke("HideUnhappyTrain");
            Invoke("HideUnhappyTrain", 3);
            return;
        }


        // When IsCanTrain is false the tired panel opens and the main panel stays visible.
        if (!PlayerPrefsKey.IsCanTrain()) {
            Panel_Tired.SetActive(true);
        }
        else {
            if(type == 0) {
                PlayerManager.Instance.PetCurrentState = PlayerManager.PetState.TrainFly;
            }
            else if(type == 1) {
                PlayerManager.Instance.PetCurrentState = PlayerManager.PetState.TrainLaser;
            }
            else if (type == 2) {
                PlayerManager.Instance.PetCurrentState = PlayerManager.PetState.TrainJump;
            }

            Panel_Main.SetActive(false);
            Panel_Train.SetActive(true);
        }
    }

    private void HideUnhappyTrain() {
        Panel_UnHappyTrain.SetActive(false);
    }

    public void HideTrain()
    {
        AudioManager.Instance.PlaySound(ButtonClip);

        Panel_Main.SetActive(true);
        Panel_Train.SetActive(false);

        PlayerManager.Instance.PetCurrentState = PlayerManager.PetState.Idle;
    }


    #endregion


    #region 单词界面按钮

    public void ShowWordTrain() {
        AudioManager.Instance.PlaySound(ButtonClip);

        WordControl.SetActive(true);

        Panel_WordTrain.SetActive(true);
    }

    #endregion


    #region 喂食界面按钮

    public void ShowFeed()
    {
        AudioManager.Instance.PlaySound(ButtonClip);

        PlayerManager.Instance.PetCurrentState = PlayerManager.PetState.Feed;
        Panel_Main.SetActive(false);
        Panel_Feed.SetActive(true);
    }

    public void HideFeed()
    {
        AudioManager.Instance.PlaySound(ButtonClip);

        Panel_Main.SetActive(true);
        Panel_Feed.SetActive(false);

        PlayerManager.Instance.PetCurrentState = PlayerManager.PetState.Idle;
    }
        
    #endregion


    #region 游戏界面按钮

    public void ShowGame()
    {
        AudioManager.Instance.PlaySound(ButtonClip);

        PlayerManager.Instance.PetCurrentState = PlayerManager.PetState.Game;
        Panel_Main.SetActive(false);
        Panel_Game.SetActive(true);
    }

    public void HideGame()
    {
        AudioManager.Instance.PlaySound(ButtonClip);

        Panel_Main.SetActive(true);
        Panel_Game.SetActive(false);

        PlayerManager.Instance.PetCurrentState = PlayerManager.PetState.Idle;
    }

    #endregion


    #region 钻石获取界面

    public void NoEnoughCoin()
    {

        // A ready rewarded video means coins can be offered for watching; otherwise the plain
        // notice opens.
        if (Advertisement.IsReady(PlayerPrefsKey.UnityRewardID))
            ShowVideoCoins();
        else
            ShowNoEnoughCoins();

    }


    private void ShowNoEnoughCoins()
    {
        Panel_NoEnoughCoins.SetActive(true);
        // The banner stays up until HideNoEnoughCoins closes the panel.
        Singleton<AdsManager>.Instance.ShowBanner();
    }

    public void HideNoEnoughCoins()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_NoEnoughCoins.SetActive(false);
        Singleton<AdsManager>.Instance.HideBanner();
    }

    public void ShowVideoCoins()
    {
        Panel_VideoCoins.SetActive(true);
        Singleton<AdsManager>.Instance.ShowBanner();
    }

    public void HideVideoCoins()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_VideoCoins.SetActive(false);
        Singleton<AdsManager>.Instance.HideBanner();
    }

    public void PlayVideo()
    {
        AudioManager.Instance.PlaySound(ButtonClip);

        // Only a finished view closes the offer and grants 200 coins; a skipped or failed view
        // leaves the panel open and gives nothing.
        Advertisement.Show(PlayerPrefsKey.UnityRewardID, new ShowOptions()
        {
            resultCallback = result =>
            {
                if (result == ShowResult.Finished)
                {
                    HideVideoCoins();
                    PlayerPrefsKey.AddGameCoins(200);
                }
            }
        });
    }

    #endregion


    #region 照相界面

    public void CameraButtonClick()
    {
        AudioManager.Instance.PlaySound(ButtonClip);

        if (Panel_CameraList.activeSelf)
            HideCameraButtonList();
        else
            ShowCameraButtonList();
    }

    public void ShowCameraButtonList()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_CameraList.SetActive(true);
    }

    public void HideCameraButtonList()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_CameraList.SetActive(false);
    }


    public void CameraForwardClick()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        DontDestroyAR.Instance.HideArItem();
        SceneManager.LoadScene("PhotoForward");
    }

    public void CameraBehindClick()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        // The photo is taken in this scene through the camera script's shared instance.
        CamerControl.instance.Photo();
    }

    #endregion


    #region 设置界面

    public void ShowSetting()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_Main.SetActive(false);
        Panel_Setting.SetActive(true);
        // The banner shown with settings is removed by HideSetting.
        Singleton<AdsManager>.Instance.ShowBanner();
    }

    public void HideSetting()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_Main.SetActive(true);
        Panel_Setting.SetActive(false);
        Singleton<AdsManager>.Instance.HideBanner();
    }

    public void SoundButtonClick()
    {
        AudioManager.Instance.PlaySound(ButtonClip);

        // Toggles SoundValue between 0 and 1 and swaps the sprite before AudioManager applies the
        // new value.
        if (PlayerPrefsKey.SoundValue == 0)
        {
            PlayerPrefsKey.SoundValue = 1;
            soundBtnImg.sprite = soundButtonSprite[0];
        }
        else {
            PlayerPrefsKey.SoundValue = 0;
            soundBtnImg.sprite = soundButtonSprite[1];
        }
        AudioManager.Instance.SetSoundValue();
    }

    public void RateButtonClick()
    {
        // Opens the app's store page, built from the running application's identifier.
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }

    public void ShareButtonClick()
    {
        // Shares a text invite with the same store link built from the application identifier.
        AGShare.ShareText("Share to Friends", "I found a AR Game,the link is https://play.google.com/store/apps/details?id=" + Application.identifier +" . Wish play with you.Come join me!", true, "Share via...");
    }


    #endregion


    #region 检测平台开关


    /// <summary>
    /// Hides the main panel and reset button while planes are searched; EndSearchPlane brings both
    /// back.
    /// </summary>
    public void StartSearchPlane() {
        Panel_Main.SetActive(false);
        ButtonReset.SetActive(false);
    }

    public void EndSearchPlane() {
        Panel_Main.SetActive(true);
        ButtonReset.SetActive(true);

        // The first-load welcome guide and the grown-up or reward panel can open together here.
        if (PlayerPrefsKey.IsFirstLoad) {
            Panel_GuideWelcome.SetActive(true);
        }
 
        // A pending grown-up notice comes before the login reward; HideWelcomePanel then opens the
        // reward if it is still pending.
        if (PlayerPrefsKey.GrownUp) {
            ShowWelcomePanel();
        }
        else if (PlayerPrefsKey.isReward) {
            ShowLoginRewardPanel();
        }
    }


    #endregion


    #region Growing UP 界面

    public void ShowWelcomePanel() {

        if (PlayerPrefsKey.GrownUp) {
            // Cleared on show so each growth is announced once, with the age taken from
            // PlayerLevel.
            PlayerPrefsKey.GrownUp = false;

            Panel_Welcome.SetActive(true);

            welcome_descript.text = PlayerPrefsKey.PetName + " IS " + PlayerPrefsKey.PlayerLevel + " YEARS OLD";
        }
    }

    public void HideWelcomePanel() {
        Panel_Welcome.SetActive(false);
        if (PlayerPrefsKey.isReward) {
            ShowLoginRewardPanel();
        }
    }

    #endregion

    #region 登陆奖励界面

    public void ShowLoginRewardPanel() {

        // Cleared before any early return, so the prompt is offered at most once even when nothing
        // is shown. The minutes since the recorded quit become the reward, capped at 600: 45
        // minutes shows 45, 900 shows 600, and under a minute shows nothing.
        PlayerPrefsKey.isReward = false;

        if (PlayerPrefsKey.ApplicationQuitTime.Equals(long.Parse("0"))) {
            return;
        }

        loginReward_name.text = PlayerPrefsKey.PetName;

        int minute = (int)PlayerPrefsKey.TimeTicksToMinute(DateTime.Now.Ticks - PlayerPrefsKey.ApplicationQuitTime);


        if (minute == 0) {
            return;
        }

        minute = minute > 600 ? 600 : minute;

        loginReward_reward.text = minute.ToString();
        Panel_LoginReward.SetActive(true);
    }

    public void HideLoginRewardPanel() {
        Panel_LoginReward.SetActive(false);
    }

    public void GetReward() {
        // The amount is read back from the shown text that ShowLoginRewardPanel filled with the
        // minute count.
        PlayerPrefsKey.AddGameCoins(int.Parse(loginReward_reward.text));
        HideLoginRewardPanel();

        RewardCollocted_reward.text = loginReward_reward.text;
        ShowRewardCollected();
    }

    public void DoubleReward() {
        // Doubles only after a finished rewarded video; a shown 45 becomes 90 coins and 90 in the
        // collected panel.
        Advertisement.Show(PlayerPrefsKey.UnityRewardID, new ShowOptions()
        {
            resultCallback = result =>
            {
                if (result == ShowResult.Finished)
                {
                    PlayerPrefsKey.AddGameCoins(int.Parse(loginReward_reward.text) * 2);
                    HideLoginRewardPanel();
                    RewardCollocted_reward.text = (int.Parse(loginReward_reward.text) * 2).ToString();

                    ShowRewardCollected();

                }
            }
        });
    }


    public void ConfirmReward() {
        int reward = int.Parse(RewardCollocted_reward.text);

        // The second argument is the reward capped at 3: 45 gives (45, 3) and 2 gives (2, 2).
        DropCrystal.main.RewardDropCrystal(reward, reward > 3 ? 3 : reward);

        Panel_RewardCollected.SetActive(false);
    }

    public void ShowRewardCollected() {
        RewardCollocted_name.text = PlayerPrefsKey.PetName;
        Panel_RewardCollected.SetActive(true);
    }


    #endregion


    #region 隐藏界面，显示界面

    public void HideUI() {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_Main.SetActive(false);
        // Swaps the main panel for the hide panel; ShowUI reverses it.
        Panel_HideUI.SetActive(true);
    }

    public void ShowUI() {
        AudioManager.Instance.PlaySound(ButtonClip);
        Panel_Main.SetActive(true);
        Panel_HideUI.SetActive(false);
    }

    #endregion


    #region ReRoll 和退扦检测宠物按钮

    public void ReRoll() {
        AudioManager.Instance.PlaySound(ButtonClip);
        // Resets the level to 0 and hides AR items before BornScene loads.
        PlayerPrefsKey.PlayerLevel = 0;
        DontDestroyAR.Instance.HideArItem();
        UnityEngine.SceneManagement.SceneManager.LoadScene("BornScene");
    }

    public void BringPetBack() {
        // Having enough coins revives the pet for the revival price and restarts its birth time.
        if (PlayerPrefsKey.GetGameCoins() >= PlayerPrefsKey.RevivalCoin) {
            PlayerPrefsKey.AddGameCoins(-PlayerPrefsKey.RevivalCoin);
            PlayerPrefsKey.PetBornTime = "Time";
            DontDestroyAR.Instance.ShowARController();
            Panel_Left.SetActive(false);
        }
        else {
            // This path opens the plain notice directly, without checking for a video offer.
            ShowNoEnoughCoins();
        }
    }

    #endregion
}

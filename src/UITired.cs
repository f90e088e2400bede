/*
 * Shows how long the pet must rest before it can train again, polling PlayerPrefsKey.GetTrainTime
 * once a second while the panel is enabled. When the remaining time reaches zero, the panel swaps
 * to its happy content and stops polling. A finished rewarded ad clears the stored LastTrainTime
 * and goes straight to training through ARSceneUI.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class UITired : MonoBehaviour
{

    public GameObject TiredContent;
    public GameObject HappyContent;
    public Text TiredText;
    public Text HappyText;
    public Text TimeText;
    public AudioClip ButtonClip;
    private int number ;
    /// <summary>
    /// These hold the left and right halves of the displayed time. SetTime fills them as
    /// hours:minutes or as minutes:seconds, depending on how much time is left.
    /// </summary>
    private string heart_time_fen="00"; 
    private string heart_time_miao="00";

	private void OnEnable()
	{
	    TiredContent.SetActive(true);
	    HappyContent.SetActive(false);
	    TiredText.text = PlayerPrefsKey.PetName + " is tired";
        // Runs SetTime at once and then every second. Close cancels it, and SetTime cancels it
        // itself once the time reaches zero.
        InvokeRepeating("SetTime",0,1);
	}

    void SetTime()
    {
        number = PlayerPrefsKey.GetTrainTime();
        if(number <= 0)
        {
            TiredContent.SetActive(false);
            HappyContent.SetActive(true);
            HappyText.text = PlayerPrefsKey.PetName + " is happy";
            CancelInvoke();
            return;
        }
        // Example: 3725 seconds gives "01" for the hours, and the remainder of 125 seconds gives 2
        // minutes, so the text is "01:02". An amount of 125 seconds gives "02:05" as minutes and
        // seconds, and 45 gives "00:45". A day or more matches no branch, so the previous text
        // parts are shown again.
        if (number >= 60 * 60 && number < 60 * 60 * 24)
        {
            if (number / (60 * 60) >= 10)
            {
                heart_time_fen = (number / (60 * 60) / 10).ToString() + (number / (60 * 60) % 10).ToString();
            }
            else
            {
                heart_time_fen = "0" + (number / (60 * 60)).ToString();
            }
            number = number % (60 * 60);
            number = number / 60;
            if (number >= 10)
            {
                heart_time_miao = (number / 10).ToString() + (number % 10).ToString();
            }
            else
            {
                heart_time_miao = "0" + number.ToString();
            }

        }
        else if (number >= 60 && number < 60 * 60 )
        {
            if (number / 60 >= 10)
            {
                heart_time_fen = (number / 60 / 10).ToString() + (number / 60 % 10).ToString();
            }
            else
            {
                heart_time_fen = "0" + (number / 60 ).ToString();
            }
            number = number % 60;
            if (number >= 10)
            {
                heart_time_miao = (number / 10).ToString() + (number % 10).ToString();
            }
            else
            {
                heart_time_miao = "0" + (number % 60).ToString();
            }

        }
        else if (number >= 0 && number < 60 )
        {
            heart_time_fen = "00";
            if (number >= 10)
            {
                heart_time_miao = (number / 10).ToString() + (number % 10).ToString();
            }
            else
            {
                heart_time_miao = "0" + number.ToString();
            }
        }
        TimeText.text = heart_time_fen + ":" + heart_time_miao;
    }

    public void WatchAds()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        if (Advertisement.IsReady(PlayerPrefsKey.UnityRewardID))
        {
            var options = new ShowOptions { resultCallback = result =>
            {
                if (result == ShowResult.Finished)
                {
                    // The stored last train time is cleared before StartTrain hides this panel and
                    // opens training.
                    PlayerPrefs.SetString("LastTrainTime", string.Empty);
                    StartTrain();
                }
            }};
            Advertisement.Show(PlayerPrefsKey.UnityRewardID,options);
        }
    }

    public void Close()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        CancelInvoke();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides this panel and opens training through ARSceneUI with the argument 0.
    /// </summary>
    public void StartTrain()
    {
        this.gameObject.SetActive(false);
        ARSceneUI.main.ShowTrain(0);
    }
}

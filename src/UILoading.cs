/*
 * Shows the loading screen: starts an analytics session, loads the next scene in the background,
 * and switches to it only after the progress bar has filled. The next scene is ARScene once a pet
 * has been set, and BornScene otherwise. Update eases the bar toward the load progress and shows
 * one interstitial ad once the bar passes 0.2.
 */
using Analytics;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UILoading : MonoBehaviour
{
    //真正的异步加载场景操作
    AsyncOperation _asyncOperation;
    private float _fillTarget;
    public Image ProgressImage;

    //广告
    bool HaveShowAd = false;

    float ProgressBarSpeed = 0.5f;

    [SerializeField, Header("Flurry")]
    private string _iosApiKey = string.Empty;
    [SerializeField]
    private string _androidApiKey = string.Empty;
    private void OnEnable()
    {
        Singleton<AdsManager>.Instance.RequestInterstitial();
    }

    void Start()
    {
        var flurry = MonoSingleton<Flurry>.Instance;
        // The Android key is chosen by the application identifier; an unknown identifier gets the
        // same key as the first branch.
        if (Application.identifier.CompareTo("com.example.ar.dragon") == 0)
        {
            _androidApiKey = "YOUR_FLURRY_ANDROID_KEY_DRAGON";
        }
        else if (Application.identifier.CompareTo("com.sample.ar.cat") == 0)
        {
            _androidApiKey = "YOUR_FLURRY_ANDROID_KEY_CAT";
        }
        else if (Application.identifier.CompareTo("com.example.ar.dogs") == 0)
        {
            _androidApiKey = "YOUR_FLURRY_ANDROID_KEY_DOGS";
        }
        else if (Application.identifier.CompareTo("com.example.ar.cheetah") == 0)
        {
            _androidApiKey = "YOUR_FLURRY_ANDROID_KEY_CHEETAH";
        }else
        {
            _androidApiKey = "YOUR_FLURRY_ANDROID_KEY_DRAGON";
        }
        flurry.SetLogLevel(LogLevel.All);
        flurry.StartSession(_iosApiKey, _androidApiKey);

        StartCoroutine(LoadAsynchronously());
    }

#region realized
    protected virtual void LoadingSetup()
    {
        ProgressImage.fillAmount = 0;
    }

    /// <summary>
    /// 须知协成的启动方式;
    /// </summary>
    /// <returns></returns>
    protected virtual IEnumerator LoadAsynchronously()
    {
        LoadingSetup();
        //这里指定过一个我们要进入的目标场景，而我们的loading场景也只是一个缓冲的过场场景
        if (PlayerPrefsKey.HaveSetPet)
        {
			_asyncOperation = SceneManager.LoadSceneAsync("ARScene"); //如果PlayerPrefsKey.haveSetPet已经装配了宠物了 ，就装在AR场景
		}
        else
        {
			_asyncOperation = SceneManager.LoadSceneAsync("BornScene"); //如果还没有宠物，就进入出生场景
		}
        //禁止场景激活，等进度条走完再切换场景

        _asyncOperation.allowSceneActivation = false; //关键代码：禁止激活时progress最多到0.9
		// With activation held, progress stops at 0.9, so this loop waits for that point while the
		// bar target follows progress up to it.
		while (_asyncOperation.progress < 0.9f)
        {
            _fillTarget = _asyncOperation.progress;
            yield return null;
        }
        //加载完成
        _fillTarget = 1f;
        // Ends because Approach returns the target exactly once a step would overshoot it.
        while (ProgressImage.fillAmount!=_fillTarget  )
        {
                yield return null;
        }
		_asyncOperation.allowSceneActivation = true;
      	
    }

    protected virtual void Update()
    {
        // At 0.5 per second, filling the bar from 0 to 1 takes at least two seconds, however fast
        // the scene loads.
        ProgressImage.fillAmount = Approach(ProgressImage.fillAmount, _fillTarget, Time.deltaTime * ProgressBarSpeed);

        // HaveShowAd limits this to one interstitial per loading screen; if no ad is ready, the
        // check repeats each frame.
        if (!HaveShowAd && ProgressImage.fillAmount > 0.2f && Singleton<AdsManager>.Instance.IsInterstitialReady)
        {
            HaveShowAd = true;
            Singleton<AdsManager>.Instance.ShowInterstitial(); //进度条超过0.2时展示插屏广告
        }
    }



    /// <summary>
    /// Moves from toward to by amount and snaps to to instead of passing it; e.g. 0.5 toward 1 by
    /// 0.01 gives 0.51, and 0.995 gives 1. When from equals to, the else branch subtracts, then
    /// returns to.
    /// </summary>
    public static float Approach(float from, float to, float amount)
    {
        if (from < to)
        {
            from = from + amount;
            if (from > to)
            {
                return to;
            }
        }
        else
        {
            from = from - amount;
            if (from < to)
            {
                return to;
            }
        }
        return from;
    }
#endregion

}

/*
 * Runs the pet-hatching scene. Three taps on the egg collider step its Animator through Click,
 * Click2 and Click3. The third tap also plays the burst, and two seconds later HitEggEnd hides the
 * common panel, plays the splash and starts ShowPet. ShowPet picks one random index that chooses
 * the pet prefab, its skin key, its scale and its rarity from Pets, then SetUIState shows the
 * rarity and opens the reroll panel. Rerolls re-enter HitEggEnd, free three times and then behind
 * a rewarded ad. Confirm leads to naming, through a tips panel for Common pets, and EndNameEdit
 * saves the pet into PlayerPrefsKey and loads ARScene.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 出生场景：设置出生相关的ui；
/// 有三次点击机会，每次点击都会有不同的动画播放；点击完毕后会出现宠物；
/// 出生场景的特点：一点击动画； 两个阴影bornShadow; bornlight 光球； 随机产生三种不同级别的宠物
/// Date：2018年9月17日
/// </summary>
public class UIBorn : MonoBehaviour
{
    
    [Header("GameObject =========")]
    public GameObject Panel_Common;
    public GameObject Panel_Guide;
    public GameObject Panel_ReRoll;
    public GameObject Panel_Name;
    public GameObject Panel_Tips;
    public GameObject Light;
    public GameObject BornObj;
    public Transform BornPos;
    public GameObject PlayerShadow;
    public GameObject EggShadow;

    [Header("Animation =========")]
    public Animator Panel_Splash_Ani;
    /// <summary>
    /// Animator on BornObj, fetched in Start; it receives the Click, Click2, Click3 and Born
    /// triggers in that order.
    /// </summary>
    Animator BornAni;
    [Header("Sprite =========")]
    public Image ReRollImage;
    public Image ReButtonImage;
    public Sprite SpritePurple;
    public Sprite SpriteAds;
    public Image PetTypeImage;//显示当前宠物的显示；
    public Text PetTypeText; //文本：宠物类型；
    public Sprite SpriteCommon;
    public Sprite SpriteLegend;
    public Sprite SpriteEpic;
    public SpriteRenderer BGRender; //宠物出生场景BgRender
    [Header("Variable =========")]
    public Vector3 BornRotation; //出生场景宠物旋转角度
    public Vector3 BornScale;  //出生场景默认的缩放数组
    public Vector3[] BornScaleArray; //出生场景宠物缩放数组
    public enum PetType  //宠物的类型
    {
        Common = 0,
        Legend = 1,
        Epic = 2
    }
    /// <summary>
    /// Taken from Pets at the same random index that picks the prefab; read by SetUIState and
    /// Confirm.
    /// </summary>
    PetType CurrrentType;  //当前的宠物类型
    public InputField NameInput; //输入宠物名字
    [Header("Color =========")]   //宠物类型的fx
    public Color ColorGrey;
    public Color ColorBlue;
    public Color ColorYellow;
    public Color ColorPurple;
    [Header("Clips")] //声音
    public AudioClip EggSound;
    public AudioClip ButtonSound;
    public AudioClip BornBeginSound;
    public AudioClip BornSound;
    [Header("Particle")] //宠物fx
    public ParticleSystem ClickParticle;
    public ParticleSystem BombParticle;
    public ParticleSystem ShapeParticle;
    



	/// <summary>
	/// Position in the list is the prefab number: entry i is the rarity of Resources prefab
	/// BornBaby/BornBaby_i, so the order must match the prefab numbering.
	/// </summary>
	public List<PetType> Pets = new List<PetType>(); //宠物列表


    public int PetBornAniNumber = 0;   //宠物出生动画的种类数

    /// <summary>
    /// Counts accepted taps on the egg; once it reaches 3, Update ignores further taps for the rest
    /// of the scene.
    /// </summary>
    int HitNumber = 0;   //点击次数
    string PetLoadPath = string.Empty; //宠物加载路劲:Resource文件夹的路劲
    /// <summary>
    /// Rerolls done so far; from 3 on, each further reroll needs a finished rewarded ad.
    /// </summary>
    int ReRollNumber = 0;
    /// <summary>
    /// Cleared after the first pet appears, so only rerolled pets play BornSound; the first hatch
    /// already had BornBeginSound on the third tap.
    /// </summary>
    bool IsFirst = true;
    public string PetDefaultSkin = "Skin/DragonSkin_"; //设置宠物的皮肤
    void Start()
    {
        Singleton<AdsManager>.Instance.RequestBanner();
        Panel_Guide.SetActive(true); //设置可见
        
        BornAni = BornObj.GetComponent<Animator>(); //获取bornObj宠物的animator
        if (ShapeParticle != null)
        {
            ShapeParticle.Play(); //播放shapeParticle动画
		}
    }

    void Update()
    {
        // Taps that land on UI are skipped so button presses do not also count as egg hits.
        if (PlayerPrefsKey.IsMouseOverUGUI) return; 
//判断点击信息：鼠标左键点击时候，输入宠物容器,判断鼠标点击的射线打到了宠物上面；
        if (Input.GetMouseButtonDown(0) && HitNumber < 3)
        {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			// Only a hit within 800 units on the Default layer, on a collider named BornObj,
			// counts.
			if (Physics.Raycast(ray, out hit, 800, 1 << LayerMask.NameToLayer("Default")) && hit.collider.name.CompareTo ("BornObj") ==0)
            {
                if (ClickParticle != null)
                {
                    ClickParticle.Play();//点击特效
				}
                HitNumber++;

                if (HitNumber >= 3)  //点击次数大于3： 播放开始出生的声音，三次点击完之后，
                {
                    AudioManager.Instance.PlaySound(BornBeginSound,true,false); 
                    BornAni.SetTrigger("Click3");
                    ShowBombEffect(); //展示出生光球效果
				}
                else
                {
                    AudioManager.Instance.PlaySound(EggSound,true,false);
                    if (HitNumber == 1)
                    {
                        BornAni.SetTrigger("Click"); //点击一次触发动画
					}
                    else
                    {
                        BornAni.SetTrigger("Click2"); //点击两次触发动画
					}
                    
                }
                
            }
        }
    }
    /// <summary>
    /// 展示出生光球效果
    /// </summary>
    void ShowBombEffect()
    {
        if (ShapeParticle != null)
        {
            ShapeParticle.gameObject.SetActive(false); //光影设置为false 
		}

        BombParticle.Play();//爆炸播放
        // Two seconds lets the burst play before the splash and the pet appear.
        Invoke("HitEggEnd", 2.0f);
    }
    /// <summary>
    /// Shared by the first hatch and by every reroll through ReRollCall, so it is the single path
    /// to showing a new pet.
    /// </summary>
    void HitEggEnd()
    {
        Panel_Common.SetActive(false);
        Panel_Splash_Ani.SetTrigger("Show");//出现效果面板播放show动画
		StartCoroutine(ShowPet());
    }
    /// <summary>
    /// 出现宠物
    /// </summary>
    IEnumerator ShowPet()
    {
        yield return new WaitForSeconds(0.3f);
        // A HideEgg still pending from the previous pet's SetUIState would otherwise hide BornObj
        // in the middle of this new birth animation.
        if (IsInvoking("HideEgg"))
        {
            CancelInvoke("HideEgg");
        }
        BornObj.SetActive(true); //启动出生容器，动画，阴影等
        BornAni.SetTrigger("Born"); //播放出生动画born
        yield return new WaitForSeconds(0.5f);

        // Random.Range with ints excludes the upper bound, so rand runs 0..Pets.Count-1. E.g. with
        // 3 pets, rand 1 loads BornBaby_1, stores skin Skin/DragonSkin_1 under the default prefix,
        // and takes Pets[1] as the rarity.
        int rand = Random.Range(0, Pets.Count); //从宠物列表中随机选取宠物
        PetLoadPath = "BornBaby/BornBaby_" + rand; 
        PlayerPrefs.SetString ("PetDefaultSkin", PetDefaultSkin + rand);
		//实例化宠物预制体
		GameObject pet = Instantiate(Resources.Load(PetLoadPath, typeof(GameObject))) as GameObject;
        pet.transform.parent = BornPos; //设置父对象：宠物容器
        pet.transform.rotation = Quaternion.Euler(BornRotation);
        pet.transform.localPosition = Vector3.zero;
        // When filled, the array is indexed by the same rand, so it needs at least Pets.Count
        // entries; an empty array falls back to the single BornScale.
        if (BornScaleArray.Length > 0)
        {
            pet.transform.localScale = BornScaleArray[rand];
        }
        else
        {
            pet.transform.localScale = BornScale;
        }
        PlayerShadow.SetActive(true); //宠物阴影启动
        if (!IsFirst)
        {
            AudioManager.Instance.PlaySound(BornSound,true,false); //不是第一次出生的宠物：播放出生声音；
		}

        IsFirst = false;

        // Sets a random BornType in 0..PetBornAniNumber-1 on the pet's Animator; at 0 the
        // parameter is left unset.
        if (PetBornAniNumber != 0)
        {
            int petAniPlay = Random.Range(0, PetBornAniNumber);
            pet.GetComponent<Animator>().SetInteger("BornType", petAniPlay);
        }


        CurrrentType = Pets[rand]; //当前宠物的类型赋给宠物类型
        SetUIState(); //设置UI的状态
 

    }

    /// <summary>
    /// 设置UI的状态
    /// </summary>
    void SetUIState()
    {
        switch (CurrrentType) //根据宠物的类型切换宠物的fx
        {
            case PetType.Common:
                PetTypeImage.sprite = SpriteCommon;
                PetTypeText.text = "Common";
                BGRender.color = ColorBlue;
                PlayerPrefsKey.PetType = 0;
                break;
            case PetType.Legend:
                PetTypeImage.sprite = SpriteLegend;
                PetTypeText.text = "Legend";
                BGRender.color = ColorYellow;
                PlayerPrefsKey.PetType = 1;
                break;
            case PetType.Epic:
                PetTypeImage.sprite = SpriteEpic;
                PetTypeText.text = "Epic";
                BGRender.color = ColorPurple;
                PlayerPrefsKey.PetType = 2;
                break;
        }
        // The reroll panel opens with the result; the egg is then hidden at 2.5 s and the light at
        // 3.5 s by timers that ReRoll and ShowPet cancel when needed.
        Panel_ReRoll.SetActive(true);

        Light.SetActive(true);
        Invoke("HideEgg", 2.5f);
        Invoke("HideLight", 3.5f);
    }

    void HideEgg()
    {
        BornObj.SetActive(false);
        EggShadow.SetActive(false);
    }
    void HideLight()
    {
        Light.SetActive(false);
    }
    // 隐藏出生场景的引导界面，并且记录游戏开始时间；
    public void HidePanelGuide()
    {
        AudioManager.Instance.PlaySound(ButtonSound,false,false);
        Panel_Guide.SetActive(false);
        PlayerPrefsKey.PreviousTime = Time.time;
    }
    /// <summary>
    /// 更换宠物
    /// </summary>
    public void ReRoll()
    {
        AudioManager.Instance.PlaySound(ButtonSound,true,false); //播放按键声音
		// Stopping the light and its pending HideLight keeps an old timer from hiding the next
		// pet's light early.
		if (Light.activeSelf) //光球活跃：隐藏了它，停止了它；
        {
            Light.SetActive(false);
            CancelInvoke("HideLight");
        }

        // After three free rerolls, a reroll runs only if a rewarded ad is ready and ends with
        // Finished. A skipped or failed ad, or no ad ready, leaves the current pet in place.
        if (ReRollNumber >= 3) //ReRollNumber同意刷新宠物的次数大于3，就会展示广告，额外获得刷新宠物的机会；
        {
            if (Advertisement.IsReady(PlayerPrefsKey.UnityRewardID))
            {
                Advertisement.Show(PlayerPrefsKey.UnityRewardID, new ShowOptions()
                {
                    resultCallback = (result) => 
                    {
                        if (result == ShowResult.Finished)
                        {
                            ReRollCall(); //两个方法：刷新宠物
						}
                        

                    }
                });
            }
        }
        else  //次数未用完，直接刷新宠物
        {
            ReRollCall();
        }
    }
    /// <summary>
    /// Clears the pet under BornPos, then replays the splash and ShowPet through HitEggEnd.
    /// </summary>
    void ReRollCall()
    {
        for (int i = 0; i < BornPos.childCount; i++)//刷新宠物--》首先要销毁之前的宠物，所以有child(0)
        {
            Destroy(BornPos.GetChild(0).gameObject);
        }

        Panel_ReRoll.SetActive(false);
        HitEggEnd(); //刷新第一次完了之后，播放剩下的面板逻辑：回走出生动画；

        // Counted after the reroll: e.g. the third free reroll raises it to 3 and swaps the button
        // to the ad look, so the next press goes through the ad.
        ReRollNumber++;
        if (ReRollNumber >= 3)
        {
            ReRollImage.sprite = SpriteAds;  //刷新按钮面板变:广告图片
            ReButtonImage.sprite = SpritePurple; //reroll按钮面板变：紫色fx
		}
    }

    public void Confirm()
    {
        AudioManager.Instance.PlaySound(ButtonSound,false,false);
        if (CurrrentType == PetType.Common) //是通用宠物的时候：需要！弹出弹窗！！！，第二次按钮是填写宠物名字
        {
            Panel_Tips.SetActive(true);
        }
        else
        {
            TipsComfirm();
        }
    }

    /// <summary>
    /// Reached straight from Confirm for Legend and Epic pets, or from the tips panel for Common
    /// ones; it swaps the reroll panel for naming.
    /// </summary>
    public void TipsComfirm()
    {
        AudioManager.Instance.PlaySound(ButtonSound,false,false);
        Panel_Tips.SetActive(false);
        Panel_ReRoll.SetActive(false);
        Panel_Name.SetActive(true);
    }

    /// <summary>
    /// Closes the Common-pet tips panel without going on to naming, and stores Time.time in
    /// PlayerPrefsKey.PreviousTime as HidePanelGuide does.
    /// </summary>
    public void HideTiptPanel()
    {
        AudioManager.Instance.PlaySound(ButtonSound,false,false);
        PlayerPrefsKey.PreviousTime = Time.time;
        Panel_Tips.SetActive(false);
    }
    /// <summary>
    /// 命名宠物的名字;
    /// </summary>
    public void EndNameEdit()
    {
        AudioManager.Instance.PlaySound (ButtonSound, false, false);
		// An empty name is ignored, and the naming panel stays open.
		if (!string.IsNullOrEmpty(NameInput.text))
        {
            PlayerPrefsKey.PetName = NameInput.text; //宠物的名字，宠物的加载路劲，已经设置宠物了；
            PlayerPrefsKey.PetLoadPath = PetLoadPath;

            // HaveSetPet is the flag UILoading checks to go to ARScene instead of BornScene.
            PlayerPrefsKey.HaveSetPet = true;
            PlayerPrefsKey.IsNewPetLoad = true;
            PlayerPrefsKey.PetBornTime = "Time";
            SceneManager.LoadScene("ARScene"); //加载AR场景
		}

       
    }
}

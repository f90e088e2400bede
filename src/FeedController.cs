/*
 * Runs the feeding screen: a food button charges its price, spawns a food prefab at the feed point
 * and throws it at the pet along a parabola stepped in FixedUpdate. When the food reaches the pet
 * along z, Eat plays the eat animation and DestoryFood adds the food's experience to the feed
 * level shown on the slider. Food still flying after eight seconds, or replaced by a new throw, is
 * destroyed with no reward. IsMove, isEat and currentFood are the shared state that decides which
 * outcome DestoryFood takes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public enum UnlockFoodType {
    Trophy,
    Level
}


public class FeedController : MonoBehaviour
{
    public static FeedController main;

    public Transform MoveBG;
    public Vector3 MoveBGStartPos;

    /// <summary>
    /// Captured on the first enable while its y is still 0, then used as the resting height for the
    /// bounce-in.
    /// </summary>
    Vector3 MoveDefaultPos = Vector3.zero;

    public Transform foodStartPos;
    public Transform playerTrans;
    public Animator playerAnim;
    public Transform[] foodStartTrans;

    public GameObject currentFood;

    [Header("State")]
    public Slider foodSlider;

    public GameObject selectArrow;

    public int currentSelectFoodId;
    public int currentExp;

    [Header("Move")]
    public float jumpOffset = 2f;
    public float time = 3f;
    /// <summary>
    /// Overwritten by LoadFood from the throw distance before each throw.
    /// </summary>
    public float g = -10f;


    private bool IsMove;
    private Vector3 speed;
    private Vector3 Gravity;
    private float dTime;


    [Header("Unlock")]
    public GameObject UnlockPanel;
    public Text unlockNumTxt;

    [Header("AudioClip")]
    public AudioClip ButtonClip;
    public AudioClip EatClip;






    #region  游戏生命周期方法

    private void Awake()
    {
        main = this;
    }

    private void OnEnable()
    {
        // Unassigned references are filled from the AR and player singletons.
        if(foodStartPos == null) {
            foodStartPos = DontDestroyAR.Instance.FeedPoint;
        }

        if(playerTrans == null) {
            playerTrans = PlayerManager.Instance.Player.transform.Find("FoodEndPos");
        }

        if(playerAnim == null) {
            playerAnim = PlayerManager.Instance.Player.GetComponentInChildren<Animator>();
        }

        PlayerManager.Instance.Player.GetComponentInChildren<PetDressControl>().SetTargetEnd();
        // Kills running tweens on the pet and stops its turn animation before any food is thrown.
        PlayerManager.Instance.Player.transform.DOKill();
        playerAnim.SetBool("Turn", false);

        if (MoveDefaultPos.y == 0) {
            MoveDefaultPos = MoveBG.transform.localPosition;
        }
        
        MoveBG.transform.localPosition = MoveBGStartPos;
        // The panel restarts from MoveBGStartPos each time and bounces to its rest height in half
        // a second.
        MoveBG.transform.DOLocalMoveY(MoveDefaultPos.y, 0.5f).SetEase(Ease.OutBounce);
    }

    bool isEat;


    private void FixedUpdate()
    {
        if (IsMove)
        {
            // The falling speed grows linearly, g times elapsed time, on top of the constant
            // launch speed; both moves use Translate's default local space.
            Gravity.y = g * (dTime += Time.fixedDeltaTime);
            currentFood.transform.Translate(speed * Time.fixedDeltaTime);
            currentFood.transform.Translate(Gravity * Time.fixedDeltaTime);


            // Which side of the feed point the pet stands on sets the direction of travel, and
            // eating starts once the food is within jumpOffset of the pet in z. If both z values
            // are equal, neither branch runs.
            if (playerTrans.position.z < foodStartPos.position.z) {
                if (currentFood.transform.position.z - jumpOffset <= playerTrans.position.z) {
                    Eat();
                }
            }
            else if(playerTrans.position.z > foodStartPos.position.z) {
                if (currentFood.transform.position.z + jumpOffset >= playerTrans.position.z) {
                    Eat();
                }
            }
            
        }
    }

    private void Eat() {
        // isEat stops the Eat trigger from firing on every physics step while the food closes in.
        if (!isEat) {
            isEat = true;
            playerAnim.SetTrigger("Eat");
        }

        if (playerTrans.position.z < foodStartPos.position.z) {

            if (currentFood.transform.position.z <= playerTrans.position.z) {
                // IsMove is cleared before DestoryFood so that it takes the eaten branch and gives
                // the reward.
                IsMove = false;
                isEat = false;
                DestoryFood();
            }
        }
        else if(playerTrans.position.z > foodStartPos.position.z) {
            if (currentFood.transform.position.z >= playerTrans.position.z) {
                IsMove = false;
                isEat = false;
                DestoryFood();
            }
        }
    }

    #endregion

    #region 选择食物

    private void SetArrowPos() {
        AudioManager.Instance.PlaySound(ButtonClip);
        // Reparents the arrow under the selected slot and takes that slot's x, keeping the arrow's
        // own y and a z of 0.
        selectArrow.transform.parent = foodStartTrans[currentSelectFoodId].transform;
        selectArrow.transform.position = new Vector3(foodStartTrans[currentSelectFoodId].transform.position.x, selectArrow.transform.position.y,0);
    }


    #region Click

    public void FoodClick(int _foodId,int _price,int _exp) {
        currentSelectFoodId = _foodId;
        UnlockPanel.SetActive(false);
        if (PlayerPrefsKey.GetGameCoins() >= _price) {

            currentExp = _exp;
            PlayerPrefsKey.AddGameCoins(-_price);
            LoadFood(_foodId);
            AutoFeed();
        }
        else {
            ARSceneUI.main.NoEnoughCoin();
        }

        // The arrow moves to the slot whether or not the purchase succeeded.
        SetArrowPos();
    }
        
    #endregion

    #region Drag Food  暂时放弃

    public void FoodBeginDrag(int _foodId, int _price) {
        if (PlayerPrefsKey.GetGameCoins() >= _price) {
            PlayerPrefsKey.AddGameCoins(-_price);
            LoadFood(_foodId);

        }
    }


    public void FoodDrag() {
    }

    public void FoodEndDrag(int _foodId) {
    }
        
    #endregion

    #region 根据食物ID加载食物

    private void LoadFood(int _foodId) {
        if (currentFood != null) {
            DestoryFood();
        }


        Vector3 clickPos = foodStartTrans[_foodId].position;
        // Treats the slot's position as a screen point at the feed point's depth; only the x of
        // the resulting world point is kept.
        clickPos.z = Camera.main.WorldToScreenPoint(foodStartPos.position).z;
        Vector3 targetPos = Camera.main.ScreenToWorldPoint(clickPos);


        // Loaded from Resources as Food/Food plus the id, so each id needs a matching prefab.
        currentFood = Instantiate(Resources.Load("Food/Food" + _foodId) as GameObject).gameObject;
        Vector3 temp = foodStartPos.position;
        temp.x = targetPos.x;
        currentFood.transform.position = temp;

        float range = Vector3.Distance(temp, playerTrans.position);

        // Longer throws get stronger gravity: a distance of 3 gives g = -1 - 6 = -7.
        g = -1f  - range * 2;
    }
    #endregion

    #region 食物直接投掷至宠物

    void AutoFeed() {
        Vector3 a = currentFood.transform.position;
        Vector3 b = playerTrans.position;

        IsMove = true;
        // Horizontal and depth speeds cover the gap in time seconds, and the vertical speed adds
        // -0.5 * g * time against gravity; time 3, g -7 and no height gap give 10.5.
        speed = new Vector3((b.x - a.x) / time, (b.y - a.y) / (time * 2) - 0.5f * g * time, (b.z - a.z) / time);
        dTime = 0f;
        Gravity = Vector3.zero;
        IsMove = true;

        // Restarts the eight-second timeout; if the food is still flying then, DestoryFood removes
        // it with no reward.
        CancelInvoke("DestoryFood");
        Invoke("DestoryFood", 8);
    }

    #endregion

    #region 销毁所有无用食物 同时变化食物 播放排程

    private void DestoryFood() {
        // A flying food is destroyed at once and gives no experience. A landed one gives
        // experience, plays the eat sound and hands its removal to its own DestoryFood component's
        // particle effect.
        if (IsMove) {
            IsMove = false;
            isEat = false;

            DestroyImmediate(currentFood);

            currentFood = null;
        }
        else {
            if(currentFood != null) {
                UpdateFeedSlider();
                AudioManager.Instance.PlaySound(EatClip);
                currentFood.GetComponent<DestoryFood>().ShowDestoryParticle();
                currentFood = null;
            }
        }
    }
    #endregion

    #region 更新食物滑动条以及食物是否解锁

    private void UpdateFeedSlider() {
        int level = PlayerPrefsKey.FeedState + currentExp;
        // The feed level is capped at 100 and shown on the 0 to 1 slider; 90 plus 20 experience
        // stores 100 and shows 1.
        PlayerPrefsKey.FeedState = level > 100 ? 100 : level;

        foodSlider.value = PlayerPrefsKey.FeedState * 0.01f;
    }

    #endregion


    #region 食物未解锁弹框

    /// <summary>
    /// Shows the required amount for a locked food and moves the arrow to that food.
    /// </summary>
    public void ShowLockedPanel(int _id, UnlockFoodType  _type, int _num) {
        currentSelectFoodId = _id;

        unlockNumTxt.text = _num.ToString();

        UnlockPanel.SetActive(true);
        SetArrowPos();
    }

    #endregion

    #region 食物已解锁点击触发函数

    /// <summary>
    /// The argument is the id of an unlocked food; only the arrow moves.
    /// </summary>
    public void ShowCanUnlockPanel(int _num) {
        currentSelectFoodId = _num;
        SetArrowPos();
    }
        
    #endregion

    #endregion
}

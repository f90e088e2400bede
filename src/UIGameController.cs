/*
 * Runs the toy-catching minigame in the AR scene. ToyClick selects a toy, places the selection
 * arrow and calls LoadToy. LoadToy ends any running round, spawns the toy at toyStartPos and
 * launches it in a computed arc at the pet; on arrival the pet jumps, and Back sends the toy back
 * while a progress ring shrinks. A tap noted in Update and handled in FixedUpdate during the
 * return either counts a hit and throws the toy forward again, if the ring is below 0.75, or drops
 * the toy. Missing the return or the ring finishing calls GameEnd, and each round pays clickNum
 * times currentReward in crystals; the lock panel methods unlock toys or buy them with coins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIGameController : MonoBehaviour
{

    /// <summary>
    /// Set in Awake so other scripts can reach the controller; the most recently awakened instance
    /// wins.
    /// </summary>
    public static UIGameController main;

    #region MoveBG
    public Transform MoveBG; //移动背景：可见
    public Vector3 MoveBGStartPos; //移动背景的开始位置
    /// <summary>
    /// Captured from MoveBG on the first OnEnable; a y of 0 is read as not yet captured.
    /// </summary>
    Vector3 MoveDefaultPos = Vector3.zero; //开始的默认位置
    #endregion

    #region Toy


    public Transform toyStartPos;//玩具的起始位置 =DontDestroyAR.Instance.GamePoint--》AR场景生成的随机地点
    public Transform Player; //玩家动作
    public Transform playerTrans; //玩家动作的起始位置
    public Animator playerAnim; //玩家动画
    public GameObject currentToy; //获取当前的玩具，给这个选中的玩具赋值了。
    private int currentToyPrice;//玩具的价格；
    public Transform[] toyItemTrans; //玩具条目的数组

    #region DropCrytal
    [Header("Down")]
    public GameObject downObj; //下落的游戏，可见
    public GameObject crystalObj; //下落的水晶物体，可见

    /// <summary>
    /// Flight time of every arc, in seconds; also the duration of the ring's shrink in Back.
    /// </summary>
    public float time = 3f; //运动的时间

    #endregion

    public GameObject ballPrograssObj;

    public Transform ballPrograssCircle; //玩具进度Slider
    public GameObject clickOk; //运动到玩家之后，点击时候产生的框框，通过transform的运动改变大小从而影响运动的状态。
	#endregion

	private GameObject dingqiuFx;

	#region toyState
	[Header("State")]
	public Slider gameSlider; //游戏状态的slider简称
    public GameObject selectArrow; //选中的玩具的箭头 
    public int currentSelectToyId;
    public int currentExp;
    public int currentReward;

    #region UnlockPanel
    [Header("Unlock")]
    public GameObject UnlockPanel;
    public GameObject descriptTxt;
    public GameObject unlockBtn;
    public GameObject buyBtn;
    public Text unlockNumTxt;

    public Text priceTxt;

    public delegate void ToyBuy();
    /// <summary>
    /// Raised by BuyToy after coins are spent; with no subscribers the call is skipped.
    /// </summary>
    public static ToyBuy ToyStateChange;
    #endregion
    #endregion
    #region ToyMove
    [Header("ToyMove")]
    private Transform toyTrans;
    private Vector3 SetPos; //单个玩具移动的起始位置
    private bool IsMove;  
    /// <summary>
    /// True while the toy is flying from the pet back toward toyStartPos, the only phase in which a
    /// tap counts.
    /// </summary>
    private bool IsBack; //判断是否达到玩家的位置
    private bool IsJump; //玩家会跳跃
    private bool IsBackIdle; //判断玩具返回 :游戏外点击，游戏结束，使玩具的运动退到idle中。
    private bool IsClick; //Update中记下的点击，留给下一次FixedUpdate
    private Vector3 speed; //正抛运动的速度vector3
    private Vector3 Gravity; //重力加速度
    /// <summary>
    /// Seconds since the current arc began, advanced each physics step.
    /// </summary>
    private float dTime;
    private DG.Tweening.DOTweenAnimation ToyRotate;
    #endregion

    public Color Color1;
    public Color Color2;
    public Color Color3;

    private int clickNum = 0; //进度条灵动次数
    public Text clickNumTxt; //点击次数的文本框
    private GameObject Circle; //专指运动中的玩具 

    Color SetColor;
    [Header("AudioClip")]
    public AudioClip ButtonClip;
    public AudioClip ClickBallChip;

    Vector3 pointA;
    Vector3 pointB;

    /// <summary>
    /// Vertical acceleration, in units per second squared, used by every arc.
    /// </summary>
    public float g = -10.0f;


    private void Awake()
    {
        main = this;
    }


    void OnEnable()
    {
        // Scene references are filled from the AR singletons the first time the controller is
        // enabled and kept afterwards.
        if (toyStartPos == null)
        {
            toyStartPos = DontDestroyAR.Instance.GamePoint;
        }
        if (Player == null)
        {
            Player = PlayerManager.Instance.Player.transform;
            playerTrans = Player.Find("ToyEndPos");
            dingqiuFx = playerTrans.GetChild(0).gameObject;
        }
        if (playerAnim == null)
        {
            playerAnim = PlayerManager.Instance.Player.GetComponentInChildren<Animator>();
        }
        // Stops the pet's own movement tweens and turning so it stays in place as the catch
        // target.
        PlayerManager.Instance.Player.GetComponentInChildren<PetDressControl>().SetTargetEnd();
        Player.DOKill();
        playerAnim.SetBool("Turn", false);

        if (MoveDefaultPos.y == 0)
        {
            MoveDefaultPos = MoveBG.transform.localPosition;
        }
        MoveBG.transform.localPosition = MoveBGStartPos;
        // Each enable drops the background in from MoveBGStartPos to its resting y, with a bounce
        // over 0.5 s.
        MoveBG.transform.DOLocalMoveY(MoveDefaultPos.y, 0.5f).SetEase(Ease.OutBounce);
    }

    void UpdateGameSlider()
    {
        // Adds this toy's exp and caps the total at 100; e.g. 95 + 10 stores 100 and sets the
        // slider to 1.0.
        int temp = PlayerPrefsKey.GameState + currentExp;
        PlayerPrefsKey.GameState = temp > 100 ? 100 : temp;
        gameSlider.value = PlayerPrefsKey.GameState * 0.01f;
    }
    /// <summary>
    /// 加载玩具对象:实例化
    /// </summary>
    /// <param name="_toyId"></param>
    void LoadToy(int _toyId)
    {
        //上一个玩具还在运动时：停下它的进度环，结束它这一局（GameEnd只处理还在的玩具）
        ballPrograssCircle.DOKill();
        GameEnd();
        downObj.SetActive(false);
        crystalObj.SetActive(false);
        ballPrograssObj.SetActive(true);//可见

        clickNum = 0;
        // Prefab Toy/Toy<id> must contain a child named Cirle, found next, and a DOTweenAnimation,
        // used by StartMove.
        currentToy = Instantiate(Resources.Load("Toy/Toy" + _toyId) as GameObject); //加载其中一个玩具

        currentToy.transform.position = toyStartPos.position; //加载toy的得到starPos的位置
        toyTrans = currentToy.transform;
        Circle = currentToy.transform.Find("Cirle").gameObject;

        StartMove(); //开始运动
    }
	void StartMove()
	{
		ToyRotate = currentToy.GetComponentInChildren<DOTweenAnimation>();
		ToyRotate.enabled = true;
		Circle.SetActive(false); //cicrle不可见

		pointA = playerTrans.position; //玩家对象
		pointB = toyTrans.position; //玩具对象
		// Velocity for an arc that lands on pointA after time seconds. The x and z parts cover the
		// distance evenly, and the y part adds -0.5*g*time to cancel the drop. E.g. with time 3, g
		// -10 and equal heights, vy = 15, so the toy rises for 1.5 s and is back at the same
		// height at 3 s.
		speed = new Vector3((pointA.x - pointB.x) / time, (pointA.y - pointB.y) / time - 0.5f * g * time, (pointA.z - pointB.z) / time);
		dTime = 0;
		Gravity = Vector3.zero;
		IsMove = true;
		IsBackIdle = false;


	}
/// <summary>
/// A tap is noted in Update, so a frame with no physics step does not lose it.
/// </summary>
void Update()
{
	if (Input.GetMouseButtonDown(0))
	{
		IsClick = true;
	}
}
void FixedUpdate()
{
	// The tap is consumed on every physics step, so taps made while no toy is moving are dropped
	// rather than carried into the next round.
	bool click = IsClick;
	IsClick = false;
	if (!IsMove)
	{
		return;
	}

	if (IsBackIdle) //返回状态，返回，又开始testFixedupdate
	{
		return;
	}

	//进度条局域调整之后：背景灵动圆环的大小等于Player之后，触发点击事件；
	if (click && IsBack)
	{
		//玩具到达玩家位置    //在过程中，点击，要是目标点的scale大小1.5f之前,    

		//toy真正到达玩家位置后，灵动scale收缩到0.5之前：统一为游戏结束；
		//toy运动过程中，运动环环境尺度尚未达到OD，统一为游戏结束，都需要三研一返回一解构。
		if (ballPrograssCircle.localScale.x < 0.75f)
		{
			ShowClickOk(); //选中时刻：闪现出clickOK
			IsMove = false;
			IsBack = false;
			Forward();
		}
		else
		{
			StartCoroutine(BallFallGround());
			return;
		}
	}

	// Gravity is added step by step: dTime grows first, then the toy moves by speed*dt plus
	// g*dTime*dt. Over time seconds this sums to about 0.5*g*time², which cancels the lift built
	// into speed.
	Gravity.y = g * (dTime += Time.fixedDeltaTime);
	currentToy.transform.Translate(speed * Time.fixedDeltaTime);
	currentToy.transform.Translate(Gravity * Time.fixedDeltaTime);

	// On the return, a toy that reaches start height and passes start z in its travel direction
	// ends the round without a tap.
	if (IsBack)
	{
		//抛球返回到达当前初始位置，返回修改球的大小，显示灵动进度条，
		if (toyTrans.position.y <= pointA.y)
		{
			// The sign of pointB.z - pointA.z tells which way along z the toy travels, so each
			// branch checks for passing pointA from its own side.
			if (pointB.z < pointA.z)
			{
				if (toyTrans.position.z >= pointA.z)
				{
					GameEnd();
				}
			}
			if (pointB.z > pointA.z)
			{
				if (toyTrans.position.z <= pointA.z)
				{
					GameEnd();
				}
			}
		}

	}
	else
	{
		#region 修改过的优化的代码
		// The pet jumps once per flight as the toy comes within 0.1 in z of it; IsJump blocks
		// repeats until Back clears it.
		if (pointB.z < pointA.z)
		{
			if (toyTrans.position.z + 0.1f >= pointA.z && !IsJump)
			{
				IsJump = true;
				playerAnim.SetTrigger("Jump");
			}
		}

		if (pointB.z > pointA.z)
		{
			if (toyTrans.position.z - 0.1f <= pointA.z && !IsJump)
			{
				IsJump = true;
				playerAnim.SetTrigger("Jump");
			}
		}

		// Once the toy is also at or below the pet's height, the forward flight is over and Back
		// starts the return.
		if (pointB.z < pointA.z)
		{
			if (toyTrans.position.y <= pointA.y)
			{
				if (toyTrans.position.z + 0.1f >= pointA.z)
				{
					IsMove = false;
					IsBack = true;
					Back();
					return;
				}
			}
		}

		if (pointB.z > pointA.z)
		{
			if (toyTrans.position.y <= pointA.y)
			{
				if (toyTrans.position.z - 0.1f <= pointA.z)
				{
					IsMove = false;
					IsBack = true;
					Back();
				}
			}
		}
		#endregion

	}
}
/// <summary>
/// 关闭灵动环，点击次数+1；更新了gameSlider的进度条；
/// </summary>
void ShowClickOk()
{
	AudioManager.Instance.PlaySound(ClickBallChip, true, false); //点击声音
	UpdateGameSlider(); //更新slider
	ballPrograssCircle.DOKill(); //执行运动环的kill操作，因为要是点击click ok了，就会反向运动
	ballPrograssCircle.localScale = Vector3.one; 
	ballPrograssCircle.gameObject.SetActive(false); //关闭circle
	clickOk.SetActive(true); 
	// clickNum counts this round's hits and later multiplies currentReward in GameEnd or
	// BallFallGround.
	clickNum++;
	clickNumTxt.text = clickNum.ToString();
	clickNumTxt.gameObject.SetActive(true);
	// The hit marker and the count hide again after one second.
	Invoke("HideClickOk", 1);
	}

void HideClickOk()
{
	clickOk.SetActive(false);
	clickNumTxt.gameObject.SetActive(false); //点击数字隐藏；
}

	void HideEffect()
	{
		dingqiuFx.SetActive(false);
	}


	/// <summary>
	/// Turns the toy around at the pet. It aims a new arc from the toy's current position back to
	/// toyStartPos and starts the ring shrink; if the ring reaches 0.5 before a hit, its completion
	/// calls GameEnd.
	/// </summary>
	void Back()
	{
		AudioManager.Instance.PlaySound(ClickBallChip,true,false);
        dingqiuFx.SetActive(true);
        Invoke("HideEffect", 1);

        //1.灵动进度条结束动作；2.灵动进度条显示；
		ballPrograssCircle.DOKill();
        pointB = toyTrans.position;
        pointA = toyStartPos.position;
        ballPrograssCircle.gameObject.SetActive(true);
        speed = new Vector3((pointA.x - pointB.x) / time, (pointA.y - pointB.y) / time - 0.5f * g * time, (pointA.z - pointB.z) / time);
        Gravity = Vector3.zero;
        dTime = 0;

        IsMove = true;
        // Cleared so the next forward flight can trigger the pet's jump again.
        IsJump = false;
        ballPrograssCircle.DOScale(Vector3.one * 0.5f, time).OnComplete(GameEnd).SetAutoKill(true);
        

    }

	/// <summary>
	/// 正抛运动：速度是（-10，10）（-5，5）（-10，10）
	///重力加速度，执行fixeupdate中的translate方法时候（重力*fixedTime, 0,重力*fixedTime）
	/// </summary>
	void Forward()
	{
		// Relaunches from wherever the toy was hit toward the pet, with the same arc formula as
		// StartMove.
		if (Circle.activeSelf)
		{
			Circle.SetActive(false);
		}
		pointA = playerTrans.position;
		pointB = toyTrans.position;
		speed = new Vector3((pointA.x - pointB.x) / time, (pointA.y - pointB.y) / time - 0.5f * g * time, (pointA.z - pointB.z) / time);
		dTime = 0;
		Gravity = Vector3.zero;
		IsMove = true;


	}
/// <summary>
/// Ending for a tap that came too early. The toy drops to the pet's height at 2 units per second
/// with its rotation paused. Crystals are shown and paid after 1 s, and the toy is destroyed 2 s
/// later.
/// </summary>
IEnumerator BallFallGround()
{
        ballPrograssCircle.localScale = Vector3.one;
        ballPrograssCircle.gameObject.SetActive(false);
        ballPrograssObj.SetActive(false);
        IsMove = false;
        IsBack = false;
        IsBackIdle = true;
        
        GameObject fallBall = currentToy;
        // currentToy is cleared first, so GameEnd, which the ring tween's completion can still
        // call, finds no toy and does not pay a second time.
        currentToy = null;
        fallBall.transform.DOMoveY(Player.position.y, 2f).SetSpeedBased(true);
        fallBall.GetComponentInChildren<DOTweenAnimation>().DOPause();
        yield return new WaitForSeconds(1);
        downObj.SetActive(true);
        crystalObj.SetActive(true);
        if (clickNum > 0)
        {
            DropCrystal.main.RewardDropCrystal(clickNum * currentReward, 3);
        }

        yield return new WaitForSeconds(2f);
        DestroyImmediate(fallBall);
    }

	/// <summary>
	/// 玩具运动结束之后
	/// </summary>
	void GameEnd()
	{
		// Runs only while a toy exists, so calls from the ring tween, the return check and LoadToy
		// end a round just once.
		if (currentToy != null)
		{
			ballPrograssCircle.localScale = Vector3.one;
			ballPrograssCircle.gameObject.SetActive(false);
			downObj.SetActive(true);
			crystalObj.SetActive(true);
			ballPrograssObj.SetActive(false);
			DestroyImmediate(currentToy);

			currentToy = null;
			IsMove = false;
			IsBack = false;
			IsBackIdle = true;

			//reward --clickNum*currentReward

			if (clickNum > 0)
			{
				DropCrystal.main.RewardDropCrystal(clickNum * currentReward, 3);
			}
		}
	}

	/// <summary>
	/// Entry point from a toy button: stores the toy's exp and reward for the round, then starts
	/// it.
	/// </summary>
	public void ToyClick(int _toyId, int _exp, int _reward)
	{
		UnlockPanel.SetActive(false);
		currentSelectToyId = _toyId;
		currentExp = _exp;
		currentReward = _reward;
		SetArrowPos();
		LoadToy(_toyId);
	}

	/// <summary>
	/// 购买Toy
	/// </summary>
	public void BuyToy()
	{
		AudioManager.Instance.PlaySound(ButtonClip,true,false);
        // currentToyPrice is set only by ShowBuyButton, so this must follow it for the same toy.
        if (PlayerPrefsKey.GetGameCoins() >= currentToyPrice)
        {
			PlayerPrefsKey.AddGameCoins (-currentToyPrice);
			// Marks the toy unlocked in PlayerPrefs under GameLocked plus its id.
			PlayerPrefs.SetInt("GameLocked" + currentSelectToyId, 1);
			UnlockPanel.SetActive(false);
            ToyStateChange?.Invoke();
        }
        else
        {
            ARSceneUI.main.NoEnoughCoin();
        }
    }
   /// <summary>
   /// 设置箭头位置：返回onEnable
   /// </summary>
	void SetArrowPos()
	{
		AudioManager.Instance.PlaySound(ButtonClip,true,false);
        // The arrow becomes a child of the chosen item, takes its x, keeps its own y and gets z 0.
        // currentSelectToyId must be a valid index into toyItemTrans.
        selectArrow.transform.parent = toyItemTrans[currentSelectToyId].transform;
		selectArrow.transform.position = new Vector3(toyItemTrans[currentSelectToyId].transform.position.x, selectArrow.transform.position.y, 0);
	}

	/// <summary>
	/// 展示购买我们要是没解锁的道具的时候：解锁额购买，  只有道具解锁了，展示解锁的锁才不完全关闭！
    ///解锁 登场 隐藏  解锁容器 解锁文本
	/// </summary>
	/// <param name="_id"></param>
	/// <param name="_num"></param>
public void ShowLockedPanel(int _id, int _num)
{
	UnlockPanel.SetActive(true);
	currentSelectToyId = _id;
	// Shows the unlock requirement _num with the unlock button, and hides the buy button.
	unlockNumTxt.text = _num.ToString();
	descriptTxt.SetActive(true);
	unlockBtn.SetActive(true);
	buyBtn.SetActive(false);
	SetArrowPos(); //设置箭头位置
}

	/// <summary>
	/// 解锁之后的道具：需要购买，解锁购买
	/// </summary>
	/// <param name="_id"></param>
	/// <param name="_price"></param>
	public void ShowBuyButton(int _id, int _price)
	{
		UnlockPanel.SetActive(true);
		currentSelectToyId = _id;
		// Stores the price that BuyToy will charge.
		currentToyPrice = _price;
		priceTxt.text = _price.ToString();
		descriptTxt.SetActive(false);
		unlockBtn.SetActive(false);
		buyBtn.SetActive(true);
		SetArrowPos();
	}

}

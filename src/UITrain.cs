/*
 * Runs a timed target-shooting training round. On enable it resets the counters, lifts the pet
 * into a flying pose and spawns the first target near the pet. A click that is not over UI fires
 * the pet's PetFire toward the mouse, and the first shot starts a one-second timer. DestroyTarget
 * is public and not called within this class; it counts destroyed targets up to 20, spawns a new
 * batch when the current one is cleared, and at 20 calls TrainEnd, which compares the elapsed
 * seconds with the stored best time. ExitTrain removes the targets and tweens the pet back to its
 * starting pose.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UITrain : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points to the most recently awakened instance.
    /// </summary>
    public static UITrain Instace;
    public GameObject Panel_Main;
    public GameObject Panel_TrainTips;
    public GameObject Panel_Common;
    public GameObject Panel_End;
    public Text TargetNumberText;
    public Text TimeText;
    public Text TrainTimeText;
    public Text BestTimeText;
    public GameObject NewRecord;
    public Transform TargetParent;
    Transform Player;
    Transform PlayerTrans;
    Quaternion StartRotate;
    Animator PlayerAni;
    PetFire PlayerFire;
    Transform CameraTrans;
    /// <summary>
    /// Count of destroyed targets this round, from 0 to 20; ReLoadTarget also uses it to pick the
    /// next prefab.
    /// </summary>
    int TargetNumber;
    public int CurrentTime;
    /// <summary>
    /// Makes sure the repeating SetTime timer starts only once per round.
    /// </summary>
    bool IsStart;

    float m_Radius = 2f;
    public float m_Radius_Small = 2.2f;
    public float m_Radius_Big = 3.5f;
    float m_YOffset = 0.5f;
    public float m_YOffset_Small = 1.6f;
    public float m_YOffset_Big = 3f;
    private Vector3 TargetPos = Vector3.zero;
    /// <summary>
    /// Targets still standing in the current batch; ReLoadTarget sets it to 1 or 2 and
    /// DestroyTarget counts it down.
    /// </summary>
    int CurrentTargetNumber;
    Transform Target;
    void Awake()
    {
        Instace = this;
    }
    void OnEnable()
    {
        // The player references are looked up on the first enable only and reused on later
        // enables.
        if (Player == null)
        {
            Player = PlayerManager.Instance.Player.transform;
            PlayerTrans = Player.Find("Parent");
            StartRotate = PlayerTrans.localRotation;
            PlayerAni = Player.GetComponentInChildren<Animator>();
            PlayerFire = Player.GetComponentInChildren<PetFire>();
            CameraTrans = Camera.main.transform;
        }

        // Stops tweens left on this transform, such as ExitTrain's return tweens, before the new
        // lift tween starts.
        PlayerTrans.DOKill();
        PlayerAni.SetBool("Turn", false);
        Panel_Common.SetActive(true);
        TargetNumber = 0;
        TargetNumberText.text = "0/20";
        CurrentTime = 0;
        // Stops a timer still running from an earlier round, so CurrentTime restarts from zero.
        CancelInvoke("SetTime");
        IsStart = false;
        TimeText.text = "0";
        PlayerAni.SetBool("Fly", true);
        PlayerTrans.DOLocalMoveY(0.5f, 1f).SetAutoKill(true);

        SetTargetRadio();
        ReLoadTarget();
    }

    /// <summary>
    /// Interpolates linearly over player levels 0 to 30. With the default fields, level 15 gives
    /// radius 2.2 + 1.3*15/30 = 2.85 and height offset 1.6 + 1.4*15/30 = 2.3. Nothing clamps the
    /// level.
    /// </summary>
    void SetTargetRadio()
    {
        int level = PlayerPrefsKey.GetPlayerLevel();
        m_Radius = m_Radius_Small + (m_Radius_Big - m_Radius_Small) * level / (float)30;
        m_YOffset = m_YOffset_Small + (m_YOffset_Big - m_YOffset_Small) * level / (float)30;
    }

    void Update()
    {
        //鼠标输入
        if(Input.GetMouseButtonDown(0) && PlayerPrefsKey.IsMouseOverUGUI)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0) && Target != null)
        {
            float distance = Vector3.Distance(Camera.main.transform.position, Target.position);
            PlayerFire.Fire(Input.mousePosition,distance);
            if (!IsStart)
            {
                IsStart = true;
                // The clock starts with the first shot, and the first SetTime tick comes one
                // second later.
                InvokeRepeating("SetTime", 1, 1);
            }
        }
    }

    void SetTime()
    {
        CurrentTime++;
        TimeText.text = CurrentTime.ToString();
    }
    
    /// <summary>
    /// Prefab choice by destroyed count: 0–2 use Target1; 3–7 and 19 use Target2 or Target3 (the
    /// int Random.Range excludes its upper bound); the rest use Target2 to Target5. Target4 and
    /// Target5 set the batch to two, so DestroyTarget must run twice before the next spawn.
    /// </summary>
    void ReLoadTarget()
    {
        CurrentTargetNumber = 1;
        if (TargetNumber <= 2)
        {
            Target = Instantiate(Resources.Load("Target/Target1") as GameObject).transform;
        }
        else if (TargetNumber <= 7)
        {
            int index = Random.Range(2, 4);
            Target = Instantiate(Resources.Load("Target/Target" + index) as GameObject).transform;
        }
        else if (TargetNumber == 19) 
        {
            int index = Random.Range(2, 4);
            Target = Instantiate(Resources.Load("Target/Target" + index) as GameObject).transform;
        }
        else
        {
            int index = Random.Range(2, 6);
            if(index >= 4)
            {
                CurrentTargetNumber = 2;
            }
            Target = Instantiate(Resources.Load("Target/Target" + index) as GameObject).transform;
        }
        Target.SetParent(TargetParent);
        Target.position = GetTargetPos();
        // The target turns to face the camera horizontally, and the pet turns over one second to
        // face the target at the pet's own height.
        Target.LookAt(new Vector3(CameraTrans.position.x, Target.position.y, CameraTrans.position.z));
        PlayerTrans.DOLookAt(new Vector3(Target.position.x, Player.position.y, Target.position.z), 1).SetAutoKill(true);
    }

    /// <summary>
    /// Picks an angle from 0 to 3 radians, just under half a circle, and places the target on a
    /// circle of radius m_Radius around the player, m_YOffset above it. The local named z holds the
    /// X offset and the local named y holds the Z offset; an angle of 0 gives player + (m_Radius,
    /// m_YOffset, 0).
    /// </summary>
    Vector3 GetTargetPos()
    {
        float x = Random.Range(0f, 3f);
        float z = m_Radius * Mathf.Cos(x);
        float y = m_Radius * Mathf.Sin(x);

        TargetPos.Set(z + Player.position.x, m_YOffset + Player.position.y, y + Player.position.z);
        return TargetPos;
    }

    public void DestroyTarget()
    {
        TargetNumber++;
        TargetNumberText.text = TargetNumber.ToString() + "/20";

        // The 20th destroyed target ends the round before any respawn, so no new target appears.
        if(TargetNumber >= 20)
        {
            TrainEnd();
            return;
        }
        CurrentTargetNumber--;
        if(CurrentTargetNumber == 0)
            ReLoadTarget();
    }

    void TrainEnd()
    {
        CancelInvoke("SetTime");
        Panel_End.SetActive(true);
        Panel_Main.SetActive(true);
        Panel_Common.SetActive(false);

        // A stored best of 0 means no record yet. A lower time is better, and a tie keeps the old
        // record.
        if(PlayerPrefsKey.BestTrainTime == 0 || CurrentTime < PlayerPrefsKey.BestTrainTime)
        {
            NewRecord.SetActive(true);
            PlayerPrefsKey.BestTrainTime = CurrentTime;
            BestTimeText.text = CurrentTime.ToString();
            TrainTimeText.text = CurrentTime.ToString();
        }
        else
        {
            NewRecord.SetActive(false);
            BestTimeText.text = PlayerPrefsKey.BestTrainTime.ToString();
            TrainTimeText.text = CurrentTime.ToString();
        }
    }

    public void HideTrainTip()
    {
        Panel_TrainTips.SetActive(false);
    }

    public void ExitTrain()
    {
        // Destroy takes effect at the end of the frame, so childCount stays fixed and the index
        // loop reaches every child.
        for (int i = 0; i < TargetParent.childCount; i++)
        {
            Destroy(TargetParent.GetChild(i).gameObject);
        }

        PlayerAni.SetBool("Fly", false);
        PlayerTrans.DOLocalRotateQuaternion(StartRotate, 0.5f).SetAutoKill(true);
        PlayerTrans.DOLocalMoveY(0, 0.5f).SetAutoKill(true);
        PlayerPrefsKey.SetTrainTime();
        PlayerPrefsKey.PreviousTime = Time.time;
    }
}

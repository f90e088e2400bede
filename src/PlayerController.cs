/*
 * Handles pointer input on the pet while PlayerManager reports Idle. A quick tap on a named body
 * collider plays a touch animation and sound. A press on the pet held longer than half a second
 * starts a drag if the pointer has stayed near its start point. Otherwise it shows a heart
 * particle effect whose rate follows pointer speed. Update runs this as a per-frame state machine
 * over isDrag, isCanClick, TouchTime and EmiCount, and when no button event happens it turns the
 * pet's grandparent transform back toward the camera.
 */
using UnityEngine;
using DG.Tweening;
public class PlayerController : MonoBehaviour {

    /// <summary>
    /// Grandparent of this object; the transform that dragging moves and that turns to face the
    /// camera. Assigned in OnEnable and again in Start.
    /// </summary>
    public Transform parentTrans;
    public Animator PlayerAni;

    /// <summary>
    /// Indexed by touch type minus one in ClickPartsAni, so types 7 and 8 need at least eight
    /// clips.
    /// </summary>
    public AudioClip[] ActionClips;

    public RepeatStateMachine repeatSet;

    /// <summary>
    /// Screen position where the current press began; drag offsets and slip distances are measured
    /// from it.
    /// </summary>
    private Vector3 TouchBegin;

    /// <summary>
    /// Sibling object named Heart, found in Start; its active flag also serves as the marker that
    /// the slip effect is running.
    /// </summary>
    public GameObject SlipBodyEffect;
    public ParticleSystem SlipBodyPar;

    /// <summary>
    /// Current emission rate of the heart particles, stepped by one per SetParticleEmission call
    /// and kept within 0 to 10; reset to 3 whenever the effect starts.
    /// </summary>
    private int EmiCount=3;
    private float MaxTouchTime = 0.5f;//按住多久触发拖拽功能

    /// <summary>
    /// Time of the previous held frame, not of the press start: Update overwrites it every frame,
    /// so the speed division uses one frame's duration.
    /// </summary>
    private float BeginTime;
    private Vector3 LookAtPos;
    /// <summary>
    /// Seconds the button has been held in the current press, reset on each button down.
    /// </summary>
    private float TouchTime;
    private bool isDrag;
    private bool isTouch;//是否触摸
    /// <summary>
    /// Cleared when the pointer is over UI or after a tap hits a Player-layer collider, so one
    /// press gives at most one body-part reaction.
    /// </summary>
    private bool isCanClick=true;//是否可以触摸点击

    private Transform CameraTrans;

    /// <summary>
    /// Puts the attached RepeatStateMachine, if there is one, into PlayAction before any frame
    /// runs.
    /// </summary>
    void Awake()
    {
        repeatSet = this.gameObject.GetComponent<RepeatStateMachine>();
        if (repeatSet != null)
        {
            repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;
        }
    }
    void Start () {
        parentTrans = this.transform.parent.parent;
        SlipBodyEffect = this.transform.parent.Find("Heart").gameObject;
        SlipBodyPar = SlipBodyEffect.GetComponent<ParticleSystem>();
    }


    /// <summary>
    /// Unity calls OnEnable before Start, so setting parentTrans here gives Update a valid
    /// transform on the first frame and refreshes it on every re-enable. This method only sets the
    /// Fly flag and does not clear it.
    /// </summary>
    private void OnEnable()
    {
        if (PlayerManager.Instance.PetCurrentState == PlayerManager.PetState.TrainFly)
        {
            PlayerAni.SetBool("Fly", true);
        }
        parentTrans = this.transform.parent.parent;
        if (CameraTrans == null)
        {
            CameraTrans = Camera.main.transform;
        }
    }
    /// <summary>
    /// Buffer for the dragged local position, and the pet's local position captured on button down,
    /// which drag offsets are added to.
    /// </summary>
    private Vector3 snap_position = Vector3.zero;
    private Vector3 begin_pet_positon = Vector3.zero;
    void Update () {
        // Starts false each frame; any button down, hold or up sets it, and the pet turns toward
        // the camera only when it stays false. The early returns below skip the turn as well.
        isTouch = false;
        if (PlayerPrefsKey.IsMouseOverUGUI)
        {
            isCanClick = false;
            return;
        }

        // Input is ignored entirely while the pet is in any state other than Idle.
        if (PlayerManager.Instance.PetCurrentState != PlayerManager.PetState.Idle)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
        {
            if (PlayerPrefsKey.IsMouseOverUGUI)
            {
                isCanClick = false;
                return;
            }
        }
        if (Input.GetMouseButtonDown(0))
        {
            isTouch = true;
            begin_pet_positon = parentTrans.transform.localPosition; 
            TouchBegin = Input.mousePosition;
            isCanClick = true;
            TouchTime = 0;
            BeginTime = Time.time;
        }
        if (Input.GetMouseButton(0))
        {
            isTouch = true;
             if (isDrag)
            {
                TouchMove(Input.mousePosition);
                return;
            }
            // Speed is the summed absolute mouse axis movement divided by the time since the
            // previous held frame; it feeds SetParticleEmission.
            float mouseMove = Mathf.Abs(Input.GetAxis("Mouse X")) + Mathf.Abs(Input.GetAxis("Mouse Y"));
            float time = Time.time - BeginTime;
            BeginTime = Time.time;
            float speed = mouseMove / time;
            TouchTime += Time.deltaTime;
            // For the first 0.5 s of a press only the speed bookkeeping runs; after that, each
            // frame raycasts up to 800 units against the Player layer only.
            if (TouchTime > MaxTouchTime)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hitInfo;
                if (Physics.Raycast(ray, out hitInfo, 800f, 1 << LayerMask.NameToLayer("Player")))
                {
                    float distance = Vector2.Distance(Input.mousePosition, TouchBegin);
                    // A pointer still within 10 pixels per 480 of screen width of its start (22.5
                    // px on a 1080-wide screen) starts a drag, unless the heart effect is already
                    // showing. From then on the isDrag branch above handles each frame.
                    if (distance < 10 * (Screen.width / 480f) && SlipBodyEffect != null && !SlipBodyEffect.activeSelf)
                    {
                        isDrag = true;
                        PlayerAni.SetBool("Drag", true);
                        TouchMove(Input.mousePosition);
                    }
                    else
                    {
                        // 0.00625 of the width (6.75 px at 1080) is the travel needed before the
                        // heart effect starts; the rate is reset to 3 so each slip begins from the
                        // same value.
                        float value = 0.00625f * Screen.width;
                        if (SlipBodyEffect != null)
                        {
                            if (distance > value && !SlipBodyEffect.activeSelf)
                            {
                                SlipBodyEffect.SetActive(true);
                                PlayerAni.SetBool("Slip", true);
                                var par_emission = SlipBodyPar.emission;
                                var partmin = par_emission.rateOverTime;
                                partmin.constantMin = 3;
                                partmin.constantMax = 3;
                                par_emission.rateOverTime = partmin;
                                EmiCount = 3;
                            }
                            SetParticleEmission(speed);
                        }
                    }
                }
                else
                {
                    // When the pointer slides off the pet while the effect runs, passing 0 makes
                    // the rate decay by one per frame instead of stopping at once.
                    if (SlipBodyEffect != null && SlipBodyEffect.activeSelf)
                    {
                        SetParticleEmission(0);
                    }
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            isTouch = true;
            // Releasing a drag only clears the Drag animation flag; the pet keeps the position it
            // was moved to.
            if (isDrag)
            {
                isDrag = false;
                MoveEnd();
                return;
            }
            // Releasing after a slip only hides the effect, so that press never counts as a tap.
            if (SlipBodyEffect != null && SlipBodyEffect.activeSelf)
            {
                SlipBodyEffect.SetActive(false);
                PlayerAni.SetBool("Slip", false);
            }
            else//鼠标抬起事件
            {
                // A tap counts only if isCanClick was not cleared during the press.
                if (Camera.main && isCanClick)
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hitInfo;
                    if (Physics.Raycast(ray, out hitInfo, 800f, 1 << LayerMask.NameToLayer("Player")))
                    {
                        // Collider names map to touch types 1 to 4, 7 and 8. A hit on any other
                        // Player-layer collider plays nothing but still uses up the click below.
                        if (hitInfo.collider.name =="Head")//头部
                        {
                            ClickPartsAni(1);
                        }
                        else if (hitInfo.collider.name == "Belly")
                        {
                            ClickPartsAni(2);
                        }
                        else if (hitInfo.collider.name == "LeftFeet")
                        {
                            ClickPartsAni(3);
                        }
                        else if (hitInfo.collider.name == "RightFeet")
                        {
                            ClickPartsAni(4);
                        }

                        else if (hitInfo.collider.name == "Head2")
                        {
                            ClickPartsAni(7);
                        }
                        else if (hitInfo.collider.name == "Belly2")
                        {
                            ClickPartsAni(8);
                        }
                        isCanClick = false;
                    }
                }
            }
        }

        if (!isTouch)
        {
            if (CameraTrans == null)
            {
                CameraTrans = Camera.main.transform;
            }
            // LookAtPos is the camera position lowered to the pet's height, so turning stays
            // horizontal. The vector from it to the pet points away from the camera, so a pet
            // facing the camera has its forward at 180 degrees to it. Being more than 10 degrees
            // off that starts a turn.
            LookAtPos.Set(CameraTrans.position.x, parentTrans.position.y, CameraTrans.position.z);
            Vector3 to = parentTrans.position - LookAtPos;
            float angle = Vector3.Angle(to, parentTrans.forward);
            if (angle - 180 < -10 || angle - 180 > 10)
            {
                PlayerAni.SetBool("Turn", true);
                LookAtPos.Set(CameraTrans.position.x, parentTrans.position.y, CameraTrans.position.z);
                // Rotates with a speed-based DOTween look-at at speed 5 and keeps Turn set until
                // the angle is back within 10 degrees.
                parentTrans.DOLookAt(LookAtPos,5,AxisConstraint.None).SetSpeedBased().SetAutoKill();
            }
            else
            {
                PlayerAni.SetBool("Turn", false);
            }
        }
    }

    /// <summary>
    /// 点击身体部位触发动画
    /// </summary>
    public void ClickPartsAni(int type)
    {
        // Puts the repeat state machine into PlayAction, sets TouchType, fires EnterTouch, then
        // plays the matching clip. It is public, so other scripts can trigger a body-part reaction
        // directly.
        if (repeatSet != null)
        {
            repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;
        }
        PlayerAni.SetInteger("TouchType", type);
        PlayerAni.SetTrigger("EnterTouch");
        AudioManager.Instance.PlaySound(ActionClips[type-1], false, true);//一定要加载type-1，因为从0开始，加载时为1开始，会重第二个开始取值
    }
    /// <summary>
    /// 设置特效释放
    /// </summary>
    private void SetParticleEmission(float distance)
    {
        // rateOverTime returns a MinMaxCurve copy, so the edited curve has to be assigned back to
        // take effect.
        var par_emission = SlipBodyPar.emission;
       var partmin = par_emission.rateOverTime;
        // The parameter receives the speed from Update. On a 1080-wide screen, a speed above 45
        // raises the rate one step per call toward 10, and anything slower lowers it toward 0.
        if (distance > 0.041666668f * Screen.width)
        {
            EmiCount++;
            if (EmiCount > 10)
            {
                EmiCount = 10;
            }
        }
        else
        {
            EmiCount--;
            if (EmiCount < 0)
            {
                EmiCount = 0;
            }
        }
        partmin.constantMin = EmiCount;
        partmin.constantMax = EmiCount;
        par_emission.rateOverTime = partmin;
    }

    private void TouchMove(Vector3 position)
    {
        if (repeatSet != null)
        {
            repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;
        }
        MovePet(position);
    }

    public void SetAnimalsStatesAction()
    {
        if (repeatSet != null)
        {
            repeatSet.currentState = RepeatStateMachine.AnimalsStates.PlayAction;
        }
    }

    private void MovePet(Vector3 position)
    {
        // The screen-pixel offset from the press start, scaled by 0.005, moves the pet on local X
        // and Z, with screen Y mapped to depth; height stays at the start value. Example: 200 px
        // right and 100 px up moves it 1 unit in X and 0.5 in Z.
        snap_position.Set((position.x - TouchBegin.x) * 0.005f + begin_pet_positon.x, begin_pet_positon.y, (position.y - TouchBegin.y) * 0.005f + begin_pet_positon.z);
       parentTrans.transform.localPosition = snap_position;
    }

    private void MoveEnd()
    {
        PlayerAni.SetBool("Drag",false);
    }

    /// <summary>
    /// 说话动画
    /// </summary>
    public void SetSpeakState(bool IsTalk)
    {
        PlayerAni.SetBool("Speak", IsTalk);
    }

    /// <summary>
    /// 开始录音动画
    /// </summary>
    public void SetListenState(bool IsListen)
    {
        PlayerAni.SetBool("Listen", IsListen);
    }

    /// <summary>
    /// 能否说话
    /// </summary>
    public bool IsCanSpeak()
    {
        // Speaking needs the pet to be Idle, no sound playing through AudioManager, and the base
        // animator layer's current state tagged Idle or Talk.
        if (PlayerManager.Instance.PetCurrentState!=PlayerManager.PetState.Idle)
        {
            return false;
        }
        if (AudioManager.Instance.isPlaying())
        {
            return false;
        }
        if (PlayerAni.GetCurrentAnimatorStateInfo(0).IsTag("Idle") || PlayerAni.GetCurrentAnimatorStateInfo(0).IsTag("Talk"))
        {
            return true;
        }
        return false;
    }
}

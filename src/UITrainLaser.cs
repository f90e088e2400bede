/*
 * Lets the player steer the pet with a laser pointer. On enable it shows the laser line, the
 * shadow panel and the hint point, and puts the laser dot at the pet's feet. Each frame the
 * emitter eases toward a position from DontDestroyAR and aims at the last hit point, or at the pet
 * if there is none. While the pointer is held away from UI, a raycast moves the line end and the
 * dot and sets a target level with the pet. MovePlayer then moves the pet there until it is within
 * 0.1 units. Close hides everything and sets the pet state to Idle.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UITrainLaser : MonoBehaviour
{
    public LineRenderer LineLaser;
    public Transform LaserParent;
    public Transform LaserChild;
    public Transform LaserParentPos;
    /// <summary>
    /// The last laser hit point; zero means no hit yet, and then the emitter aims at the pet.
    /// </summary>
    private Vector3 LaserPos = Vector3.zero;
    public Transform LaserPoint;
    public Transform LaserStartPos;
    public Transform ShadowPanel;
    public Transform DefaultLaserPos;
    public GameObject Point;
    Transform Player;
    Animator PlayerAnimator;
    Vector3 SetVec;
    /// <summary>
    /// The hit point moved to the pet's height, so the pet travels only horizontally.
    /// </summary>
    Vector3 TargetPos;
    Vector3 Velocity;
    /// <summary>
    /// Set while the pet is moving, so the cat sound plays only after a real trip, not when a click
    /// lands within the arrival distance.
    /// </summary>
    bool HaveMove;
    bool CanMove;
    public AudioClip CatSound;
    private void OnEnable()
    {
        if(!Point.activeSelf)
        {
            Point.SetActive(true);
        }
        if(Player == null)
        {
            Player = PlayerManager.Instance.Player.transform;
            PlayerAnimator = Player.GetComponentInChildren<Animator>();
        }
        LaserPos = Vector3.zero;
        // Taken from DontDestroyAR on every enable, which replaces any value set in the inspector.
        LaserParentPos = DontDestroyAR.Instance.LaserPos;
        ShadowPanel.gameObject.SetActive(true);
        // Setup runs only while the line is inactive; Close deactivates it, so every enable after
        // Close sets the laser up again.
        if (!LineLaser.gameObject.activeSelf)
        {
            LaserParent.gameObject.SetActive(true);
            LaserParent.position = LaserParentPos.position;
            // Raised 0.01 so the dot sits just above the surface under the pet.
            SetVec.Set(Player.position.x, Player.position.y + 0.01f, Player.position.z);
            LaserPoint.position = SetVec;
            LineLaser.gameObject.SetActive(true);
            LineLaser.SetPosition(0, LaserStartPos.position);
            LineLaser.SetPosition(1, Player.position);
            LaserChild.LookAt(Player.position);
        }
    }
    private void Update()
    {
        // A Slerp step with t = Time.deltaTime covers only part of the gap each frame, so the
        // emitter trails the camera-driven position instead of snapping to it.
        LaserParent.position = Vector3.Slerp(LaserParent.position, LaserParentPos.position, Time.deltaTime);//攝影機移動更新鐳射位置
        if(LaserPos!=Vector3.zero)
            LaserChild.LookAt(LaserPos);
        else
            LaserChild.LookAt(Player.position);
        LineLaser.SetPosition(0, LaserStartPos.position);//更新鐳射發射口位置
        // This check comes after the visual updates, so the laser keeps following while UI is
        // pressed.
        if (PlayerPrefsKey.IsMouseOverUGUI)
            return;
        //設置鐳射碰撞
        if (Input.GetMouseButton(0))
        {
            if (Point.activeSelf)
                Point.SetActive(false);
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Shift binds tighter than |, so the mask holds both the Laser and Player layer bits;
            // hits are searched up to 800 units.
            if (Physics.Raycast(ray, out RaycastHit hitInfo, 800, 1 << LayerMask.NameToLayer("Laser") | 1 << LayerMask.NameToLayer("Player")))
            {
                LaserPos = hitInfo.point;
                LineLaser.SetPosition(1, hitInfo.point);
                TargetPos.Set(hitInfo.point.x, Player.position.y, hitInfo.point.z);
                if (!LaserPoint.gameObject.activeSelf)
                {
                    LaserPoint.gameObject.SetActive(true);//如果鐳射開關關閉，鐳射光點打開
                }
                SetVec.Set(hitInfo.point.x, hitInfo.point.y + 0.01f, hitInfo.point.z);
                LaserPoint.position = SetVec;//設置鐳射光點位置
                CanMove = true;
            }
        }
        //巡線移動
        if (CanMove)
        {
            PlayerAnimator.SetBool("Run", true);
            MovePlayer();
        }
    }

    void MovePlayer()//移动玩宠

    {
        Player.LookAt(TargetPos); //面向目标
        if (Vector3.Distance(Player.position, TargetPos) < 0.1f)//到达点位
        {
            CanMove = false;
            PlayerAnimator.SetBool("Run", false);
            PlayerAnimator.SetTrigger("LaserEnd");
            if (HaveMove)
            {
                HaveMove = false;
                AudioManager.Instance.PlaySound(CatSound);
            }
        }
        else
        {
            HaveMove = true;
            // SmoothDamp with a smooth time of 1 second and a top speed of 1 unit per second;
            // Velocity lives in a field so the damping carries over from frame to frame.
            Player.position = Vector3.SmoothDamp(Player.position, TargetPos, ref Velocity, 1, 1);
        }
    }

    public void Close()
    {
        PlayerAnimator.SetBool("Run", false);
        // Reparents the emitter under DefaultLaserPos before hiding it.
        LaserParent.SetParent(DefaultLaserPos);
        LaserParent.gameObject.SetActive(false);
        LineLaser.gameObject.SetActive(false);
        LaserPoint.gameObject.SetActive(false);
        ShadowPanel.gameObject.SetActive(false);
        PlayerManager.Instance.PetCurrentState = PlayerManager.PetState.Idle;
    }
}

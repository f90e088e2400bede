/*
 * Switches the UI between portrait and landscape layouts using the gyroscope's gravity vector
 * rather than Screen.orientation. Update compares CheckOrientation with the last applied state.
 * Only on a change does it set the canvas reference resolution, the photo board's scale and the
 * background sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScreenOrientation : MonoBehaviour
{
    public CanvasScaler UICanvas;
    public Transform PhotoBoard;
    public Vector3 BoardScale;
    public Image ImageBG;
    public Sprite SpriteLandscape;
    public Sprite SpritePortrait;
    Vector2 ResolutionLandscape = new Vector2(800, 480);
    Vector2 ResolutionPortrait = new Vector2(480, 800);

    /// <summary>
    /// Starts false, so a device held in portrait at launch keeps the inspector's canvas settings
    /// until the first switch.
    /// </summary>
    bool IsLandscape;

    void Start()
    {
        // The gyroscope must be enabled for Input.gyro.gravity to be read in CheckOrientation.
        Input.gyro.enabled = true;
        Debug.Log("Start Screen.orientation == " + Screen.orientation);
    }
    void Update()
    {
        //手机由横屏转为竖屏时，将referenceResolution设置为竖屏resolution
        if (IsLandscape && !CheckOrientation())
        {
            IsLandscape = false;
            UICanvas.referenceResolution = ResolutionPortrait;
            if (PhotoBoard != null)
            {
                PhotoBoard.localScale = Vector3.one;
            }
            if (ImageBG)
            {
                ImageBG.sprite = SpritePortrait;
            }
            Debug.Log("Screen.orientation == ResolutionPortrait");
        }
        //否则设置为横屏resultion
        else if (!IsLandscape && CheckOrientation())
        {
            IsLandscape = true;
            UICanvas.referenceResolution = ResolutionLandscape;
            if (PhotoBoard != null)
            {
                PhotoBoard.localScale = BoardScale;
            }
            if (ImageBG)
            {
                ImageBG.sprite = SpriteLandscape;
            }
            Debug.Log("Screen.orientation == ResolutionLandscape");
        }
    }
    /// <summary>
    /// 判断手机是横屏的还是竖屏的
    /// </summary>
    /// <returns></returns>
    bool CheckOrientation()
    {
        // Lying flat, with more than 0.9 of gravity along z, counts as portrait. Otherwise
        // landscape means gravity is stronger along x than along y, whatever its sign: (0.95,
        // -0.1, 0.2) is landscape and (0.1, -0.98, 0.1) is portrait.
        if (Mathf.Abs(Input.gyro.gravity.z) > 0.9)
        {
            return false;
        }
        else
        {
            if (Mathf.Abs(Input.gyro.gravity.x) > Mathf.Abs(Input.gyro.gravity.y))
            {
                if (Input.gyro.gravity.x > 0)
                {
                    //此时gyro负值在左边，图片应该是Landscape
                    return true;
                }
                else
                {
                    //此时gyro正值在左边，图片应该是Landscape
                    return true;
                }
            }
            else
            {
                if (Input.gyro.gravity.y > 0)
                {
                    //此时gyro正值在上边，图片应该是Portrait
                    return false;
                }
                else
                {
                    //此时gyro负值在上边，图片应该是Portrait
                    return false;
                }
            }
        }
    }
}

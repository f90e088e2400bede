/*
 * Keeps one AR root alive across scene loads and toggles the AR controller, its items and a
 * canvas.
 */
using UnityEngine;
using GoogleARCore.Examples.HelloAR;
public class DontDestroyAR : MonoBehaviour
{
    public static DontDestroyAR Instance;
    public GameObject ArItem;
    public HelloARController ARController;
    public GameObject HideCanvas;
    public Transform FeedPoint;
    public Transform GamePoint;
    public Transform LaserPos;


    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // Every copy marks itself persistent first, so a duplicate that arrives with a later scene
        // finds the surviving copy and destroys itself before it can take over Instance.
        if (FindObjectsOfType(GetType()).Length > 1)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    public void HideArItem()
    {
        // The controller's items are hidden only while it is active, and ShowARController is
        // needed to bring it back.
        if(ARController.gameObject.activeSelf)
        {
            ARController.HideItem();
            ARController.gameObject.SetActive(false);
        }
        ArItem.SetActive(false);
    }

    public void ShowArItem()
    {
        ArItem.SetActive(true);
        if(!HideCanvas.activeSelf)
        {
            HideCanvas.SetActive(true);
        }
    }

    public void ShowARController()
    {
        ARController.gameObject.SetActive(true);
        ARController.CanUpdate = true;
    }
}

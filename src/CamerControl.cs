/*
 * Runs the device camera feed for the photo scene and turns a screen capture into a photo the
 * player can view, save or share. Start opens textures for the front and rear devices, and
 * ExchangeCamera switches between them while the info toggle is off. Photo hides the main UI,
 * starts a coroutine and pauses the feed; a second later, at the end of a frame, the coroutine
 * reads the whole screen into a texture and sprite that it shows in the photo panel. CloseObjMain
 * and Deleat free that texture and resume the feed, and SaveImageToGalalry writes it to the
 * gallery on Android only.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using DeadMosquito.AndroidGoodies;


public class CamerControl : MonoBehaviour
{
    private WebCamTexture frontWebcamTexture;
    private WebCamTexture rearWebcamTexture;
    private WebCamDevice[] devices;


    [HideInInspector]
    public WebCamTexture activeCam;

    /// <summary>
    /// Set in Awake; ARSceneUI calls Photo through it.
    /// </summary>
    public static CamerControl instance;

    public AudioClip ButtonClip;

    public bool isForward;

    /// <summary>
    /// While true, Photo and ExchangeCamera return at once; Info flips it.
    /// </summary>
    public bool info_is_visible;

    public GameObject ObjMain;
    public GameObject ObjPhoto;

    public Image texture_pothto;

    Texture2D t;
    Sprite sp;

    public Vector2 cutoutPosition;
    
    public Vector2 cutoutSize;
    /// <summary>
    /// Centres the cutout on the screen and sizes it to 93.75% of the width and 79.375% of the
    /// height.
    /// </summary>
    void Awake()
    {
        instance = this;

        cutoutPosition.x = Screen.width / 2f;
        cutoutPosition.y = Screen.height / 2f;

        cutoutSize.x = 0.9375f * Screen.width;
        cutoutSize.y = 0.79375f * Screen.height;
    }




    /// <summary>
    /// Makes a feed for the front and for the rear camera (an empty name where the device has
    /// none) and plays the front one when isForward, else the rear one.
    /// </summary>
    void Start()
    {
        devices = WebCamTexture.devices;
        string frontName = string.Empty;
        string rearName = string.Empty;
        // If several devices face the same way, the last one listed is used.
        for (int i = 0; i < devices.Length; i++)
        {
            if (devices[i].isFrontFacing)
                frontName = devices[i].name;
            else
                rearName = devices[i].name;
        }
        frontWebcamTexture = new WebCamTexture(frontName);
        rearWebcamTexture = new WebCamTexture(rearName);
        activeCam = isForward ? frontWebcamTexture : rearWebcamTexture;
        PlayCamera();
    }

    void PlayCamera()
    {
        if (activeCam != null)
            activeCam.Play();
    }

    void PauseCamera()
    {
        if (activeCam != null)
            activeCam.Pause();
    }

    private bool HasFrontCamera()
    {
        // The editor always reports no front camera, so ExchangeCamera does nothing there.
        if (Application.isEditor)
            return false;
        return frontWebcamTexture.deviceName != string.Empty;
    }


    public void ExchangeCamera()
    {
        if (info_is_visible == true)
        {
            return;
        }
        if (activeCam == null)
            return;
        if (!HasFrontCamera())
            return;


        if (activeCam != null)
        {
            // Stops the current feed before playing the other, so only one device runs at a time.
            activeCam.Stop();
            if (activeCam == frontWebcamTexture)
            {
                activeCam = rearWebcamTexture;
            }
            else
                activeCam = frontWebcamTexture;

            activeCam.Play();
        }

 
    }



    public void Info()
    {
        if (info_is_visible == true)
        {
            info_is_visible = false;
        }
        else
        {
            info_is_visible = true;
        }
    }


    public void Photo()
    {
        if (info_is_visible == true)
        {
            return;
        }

        if (ObjMain!=null) {
            ObjMain.SetActive(false);
        }

        SaveImage();

        // The capture only happens after the coroutine's waits, so the feed is already paused when
        // the screen is read.
        PauseCamera();
        
    }



    void WaitSaveImage()
    {
        if (ObjPhoto!=null)
        {
            ObjPhoto.SetActive(true);
        }

        if (t!=null)
        {
            texture_pothto.sprite = sp;
        }
    }

    public void CloseObjMain() {
        if (ObjMain!=null)
        {
            ObjMain.SetActive(true);
        }

        if (ObjPhoto!=null)
        {
            ObjPhoto.SetActive(false);
        }

        if (t!=null)
        {
            // Each capture allocates a new screen-sized texture, so the old one is destroyed here.
            Destroy(t);
        }

        PlayCamera();

    }

    public void Deleat() {
        if (t != null) Destroy(t);


        CloseObjMain();
     }


    public void Share() {
        AudioManager.Instance.PlaySound(ButtonClip);
        if (t != null)
        {
            AGShare.ShareText("Share to Friends", "I found a AR Game,the link is https://play.google.com/store/apps/details?id=" + Application.identifier + " . Wish play with you.Come join me!", (t!=null), "Share via...");
        }

    }



    public void SaveImage()
    {
        StartCoroutine(getTexture2d());
    }

    IEnumerator getTexture2d()
    {
        yield return new WaitForSeconds(1.0F);
        // ReadPixels must run after rendering finishes, which WaitForEndOfFrame ensures; the
        // capture happens about a second after Photo.
        yield return new WaitForEndOfFrame();
        t = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        t.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        t.Apply();

        // The sprite covers the whole texture, with its pivot at the bottom-left corner.
        sp = Sprite.Create(t, new Rect(0, 0, Screen.width, Screen.height), new Vector2(0, 0));
        WaitSaveImage();
    }

    void OnDestroy()
    {
        print("Script was destroyed");

        if (frontWebcamTexture != null)
        {
            frontWebcamTexture.Stop();
            frontWebcamTexture = null;
        }
        if (rearWebcamTexture != null)
        {
            rearWebcamTexture.Stop();
            rearWebcamTexture = null;
        }
        activeCam = null;
    }



    public void Save()
    {
        AudioManager.Instance.PlaySound(ButtonClip);

        // Saves whichever texture the last capture produced.
        SaveImageToGalalry(t);
    }

    public void SaveImageToGalalry(Texture2D image)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                // The timestamp uses a 24-hour clock, so shots of one day differ by the second.
                string filename = "Screenshot-" + System.DateTime.Now.ToString("yy-MM-dd-HH-mm-ss");
                AGGallery.SaveImageToGallery(image, filename, "Goodies", ImageFormat.PNG);
                break;
            default:
                break;
        }

    }


}

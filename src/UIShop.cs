/*
 * Runs the pet shop panel, where the player previews, buys, ad-unlocks, equips and removes pet
 * skins and hats. Ownership, ad-watch counts and equipped items are kept in PlayerPrefs under keys
 * built from each item's SaveName. SetSkinState and SetHatState redraw the lock icons and the
 * equipped check mark from those keys. Selecting an item previews it on the pet and shows one
 * action button through SetButtonState; switching pages or calling Close reapplies the saved skin
 * and hat. Skins apply either as a material or by reloading the pet prefab, depending on loadType,
 * and a reload fetches the hat and glasses anchors again.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class UIShop : MonoBehaviour
{
    public enum ShopState
    {
        BuySkin=0,
        BuyHat,
        BuyCoins
    }

    /// <summary>
    /// Each value except None selects one entry of StateButtons in SetButtonState, from BuyButton
    /// at index 0 to UnEquipButton at index 4; None hides them all.
    /// </summary>
    private enum ButtonState
    {
        None,
        BuyButton,
        WatchButton,
        UnLockButton,
        EquipButton,
        UnEquipButton
    }

    /// <summary>
    /// Decides whether BuyClick, WatchAds, Equip and UnEquip act on Skin and SkinIndex or on Hat
    /// and HatIndex; on the coin page none of them do anything.
    /// </summary>
    public ShopState CurrentState;

 
    /// <summary>
    /// Skin[i] pairs with SkinLock[i] by index. SkinLock is filled in Start from the children of
    /// SkinButtons, so those children must be in the same order as this list.
    /// </summary>
    public List<DressControl> Skin;
    public List<GameObject> SkinLock;

    /// <summary>
    /// Hat[i] pairs by index with HatLock, HatImage and HatSpritesBG, which are filled in Start
    /// from the children of HatButtons. It also pairs with HatSprites and HatLockSprites, which
    /// must be set up in the same order.
    /// </summary>
    public List<DressControl> Hat;
    public List<Image> HatImage;
    public List<GameObject> HatLock;
    public List<Image> HatSpritesBG;
    public List<Sprite> HatSprites;
    public List<Sprite> HatLockSprites;
    public Sprite HatUnlockBg;

    [Header("Objs")] 
    public Transform MoveBG;
    public Vector3 MoveBGStartPos;
    /// <summary>
    /// Resting local position of MoveBG. It is captured on the first OnEnable while its y is still
    /// zero, then used as the target of the drop-in tween.
    /// </summary>
    private Vector3 MoveDefaultPos = Vector3.zero;
    public GameObject ScrollSkin;
    public GameObject ScrollHat;
    public GameObject ScrollCoin;
    public Transform SkinButtons;
    public Transform HatButtons;
    public Text BuyPriceText;
    public Text WatchText;
    public Text UnLockText;
    public GameObject[] StateButtons;

    public Transform SelectCheck;
    public Vector3 SelectCheckPos;
    public Transform SelectArrow;
    public Vector3 SelectArrowPos;
    [Header("AudioClip")]
    public AudioClip ButtonClip;
    public AudioClip BuyClip;
    /// <summary>
    /// True until Start ends. On the first activation Unity calls OnEnable before Start, so this
    /// flag stops OnEnable from building a page before the lock lists exist; Start opens the skin
    /// page itself.
    /// </summary>
    private bool IsFirstShow = true;

    public PetLoadType loadType;
    public ReLoadPetObject reLoadPetScript;

    private SkinnedMeshRenderer PetSkin;
    private PetDressControl PetDress;
    private Transform PetHatPos;
    private Transform PetGlassesPos;
    /// <summary>
    /// Index of the skin or hat last selected; BuyClick, WatchAds, Equip and LoadHat(false) act on
    /// it.
    /// </summary>
    private int SkinIndex;
    private int HatIndex;

    private void Start ()
    {
        // In Prefab mode a skin change replaces the whole pet, so the reload script is located
        // here for LoadPetObject.
        if (loadType == PetLoadType.Prefab)
        {
            reLoadPetScript = FindObjectOfType<ReLoadPetObject>();
        }
        CurrentState = ShopState.BuySkin;
        // The lock lists must be filled before GoSkinState runs, because its SetSkinState indexes
        // SkinLock.
        InitSkinState();
        InitHatState();
        GoSkinState();
        IsFirstShow = false;
    }

    private void OnEnable()
    {
        // Pet references are looked up once here and refreshed by LoadPetObject after a reload.
        // PetSkin is only needed when skins are materials. PetGlassesPos stays null for pets
        // without a glasses anchor, and LoadHat and UnEquip check for that.
        if (PetDress == null)
        {
            GameObject Pet = PlayerManager.Instance.Player;
            PetDress = Pet.GetComponentInChildren<PetDressControl>();
            if (loadType == PetLoadType.Material)
            {
                PetSkin = Pet.GetComponentInChildren<SkinnedMeshRenderer>();
            }
            PetHatPos = PetDress.HatPos;
            if (PetDress.IsHasGlassPos)
            {
                PetGlassesPos = PetDress.GlassPos;
            }
        }
        // On later openings the current page is rebuilt, so the lock icons, check mark and pet
        // look match the saved state. The coin page has no case here and is left as it was.
        if (!IsFirstShow)
        {
            switch (CurrentState)
            {
                case ShopState.BuySkin:
                    GoSkinState();
                    break;
                case ShopState.BuyHat:
                    GoHatState();
                    break;
            }
        }
        
        if (MoveDefaultPos.y == 0)
        {
            MoveDefaultPos = MoveBG.transform.localPosition;
        }

        // The panel is placed at MoveBGStartPos, then tweened on the y axis only back to its
        // recorded resting y over 0.5 seconds with a bounce ease.
        MoveBG.transform.localPosition = MoveBGStartPos;
        MoveBG.transform.DOLocalMoveY(MoveDefaultPos.y, 0.5f).SetEase(Ease.OutBounce);
    }   

    private void InitSkinState()
    {
        // Each button child must have a child named Lock; its entries are appended in child order.
        for (int i = 0; i < SkinButtons.childCount; i++)
        {
            SkinLock.Add(SkinButtons.GetChild(i).Find("Lock").gameObject);
        }
    }

    private void SetSkinState()
    {
        // Both markers are hidden first. Only an owned item whose SaveName equals the saved
        // PetSkin name gets the check mark back, so the arrow stays hidden until the next
        // selection.
        SelectArrow.gameObject.SetActive(false);
        SelectCheck.gameObject.SetActive(false);
        string currentSkinSaveName = PlayerPrefs.GetString("PetSkin", string.Empty);
        for (int i = 0; i < Skin.Count; i++)
        {
            // An item counts as owned when its HaveBuy key holds a non-zero value. The activeSelf
            // checks only call SetActive when the state actually changes.
            if (PlayerPrefs.GetInt("HaveBuy" + Skin[i].SaveName, 0) == 0)
            {
                if (!SkinLock[i].activeSelf)
                {
                    SkinLock[i].SetActive(true);
                }
            }
            else
            {
                if (SkinLock[i].activeSelf)
                {
                    SkinLock[i].SetActive(false);
                }
                if (currentSkinSaveName.CompareTo(Skin[i].SaveName)==0)
                {
                    SetSelectCheck(i);
                }
            }
        }
    }

    private void InitHatState()
    {
        for (int i = 0; i < HatButtons.childCount; i++)
        {
            HatLock.Add(HatButtons.GetChild(i).Find("Lock").gameObject);
            // The child named Image holds the item picture. The button's own Image is its
            // background, which is swapped to HatUnlockBg once the hat is owned.
            HatImage.Add(HatButtons.GetChild(i).Find("Image").GetComponent<Image>());
            HatSpritesBG.Add(HatButtons.GetChild(i).GetComponent<Image>());
        }
    }

    private void SetHatState()
    {
        SelectArrow.gameObject.SetActive(false);
        SelectCheck.gameObject.SetActive(false);
        string currentHatSaveName = PlayerPrefs.GetString("PetHat", string.Empty);
        for (int i = 0; i < Hat.Count; i++)
        {
            if (PlayerPrefs.GetInt("HaveBuy" + Hat[i].SaveName, 0) == 0)
            {
                if (!HatLock[i].activeSelf)
                {
                    HatLock[i].SetActive(true);
                }
                // Sprites are compared by name and reassigned only when they differ. Locked hats
                // show HatLockSprites[i]; owned hats show HatSprites[i] on the HatUnlockBg
                // background.
                if (HatImage[i].sprite.name.CompareTo(HatLockSprites[i].name)!=0)
                {
                    HatImage[i].sprite = HatLockSprites[i];
                }
                
            }
            else
            {
                if (HatLock[i].activeSelf)
                {
                    HatLock[i].SetActive(false);
                }
                if (HatImage[i].sprite.name.CompareTo(HatSprites[i].name)!=0)
                {
                    HatImage[i].sprite = HatSprites[i];
                }

                if (HatSpritesBG[i].sprite.name.CompareTo(HatUnlockBg.name)!=0)
                {
                    HatSpritesBG[i].sprite = HatUnlockBg;
                }
                
                if (currentHatSaveName.CompareTo(Hat[i].SaveName)==0)
                {
                    SetSelectCheck(i);
                }
            }
        }
    }

    #region OnClick
    /// <summary>
    /// Called by a skin button with that item's SaveName. If no entry matches, SkinIndex keeps the
    /// previous selection.
    /// </summary>
    public void SelectSkin(string Savename)
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        for (int i = 0; i < Skin.Count; i++)
        {
            if (Savename.CompareTo(Skin[i].SaveName)==0)
            {
                SkinIndex = i;
                break;
            }
        }

        // The checks run in this order. A level lock wins over everything else. Unowned items then
        // show the ad button when the price is 0, or the buy button otherwise. Owned items show
        // UnEquip when they are the saved PetSkin and Equip otherwise.
        if (Skin[SkinIndex].LockLevel> PlayerPrefsKey.PlayerLevel)
        {
            SetButtonState(ButtonState.UnLockButton);
            UnLockText.text = "Your pet must be " + Skin[SkinIndex].LockLevel + " years old";
        }
        else
        {
            if (PlayerPrefs.GetInt("HaveBuy" + Skin[SkinIndex].SaveName, 0) == 0)
            {
                if (Skin[SkinIndex].Price == 0)
                {
                    SetButtonState(ButtonState.WatchButton);
                    int WatchTimes = PlayerPrefs.GetInt("WatchAdTimes" + Skin[SkinIndex].SaveName, 0);
                    // Remaining ads are the required count minus the views already recorded. For
                    // example, WatchAdsTimes 3 with 1 recorded view shows "You must watch 2 ads to
                    // unlock".
                    WatchTimes = Skin[SkinIndex].WatchAdsTimes - WatchTimes;
                    WatchText.text = "You must watch " + WatchTimes + " ads to unlock";
                }
                else
                {
                    SetButtonState(ButtonState.BuyButton);
                    BuyPriceText.text = Skin[SkinIndex].Price.ToString();
                }
            }
            else
            {
                string currentSkinSaveName = PlayerPrefs.GetString("PetSkin", string.Empty);
                if (Skin[SkinIndex].SaveName.CompareTo(currentSkinSaveName)==0)
                {
                    SetButtonState(ButtonState.UnEquipButton);
                }
                else
                {
                    SetButtonState(ButtonState.EquipButton);
                }
                
            }
        }

        // The skin is previewed on the pet whether or not it is owned; GoHatState, GoCoinState and
        // Close put the saved skin back.
        SetSelectArrow();
        if (loadType == PetLoadType.Material)
        {
            PetSkin.material = Resources.Load(Skin[SkinIndex].PathName, typeof(Material)) as Material;
        }
        else if (loadType == PetLoadType.Prefab)
        {
            LoadPetObject(Skin[SkinIndex].PathName);
        }
    }

    /// <summary>
    /// Mirrors SelectSkin for hats; HatIndex keeps its previous value if the name matches nothing.
    /// </summary>
    public void SelectHat(string Savename)
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        for (int i = 0; i < Hat.Count; i++)
        {
            if (Savename.CompareTo(Hat[i].SaveName)==0)
            {
                HatIndex = i;
                break;
            }
        }
        if (Hat[HatIndex].LockLevel > PlayerPrefsKey.PlayerLevel)
        {
            SetButtonState(ButtonState.UnLockButton);
            UnLockText.text = "Your pet must be " + Hat[HatIndex].LockLevel + " years old";
        }
        else
        {
            if (PlayerPrefs.GetInt("HaveBuy" + Hat[HatIndex].SaveName, 0) == 0)
            {
                if (Hat[HatIndex].Price == 0)
                {
                    SetButtonState(ButtonState.WatchButton);
                    int WatchTimes = PlayerPrefs.GetInt("WatchAdTimes" + Hat[HatIndex].SaveName, 0);
                    WatchTimes = Hat[HatIndex].WatchAdsTimes - WatchTimes;
                    WatchText.text = "You must watch " + WatchTimes + " ads to unlock";
                }
                else
                {
                    SetButtonState(ButtonState.BuyButton);
                    BuyPriceText.text = Hat[HatIndex].Price.ToString();
                }
            }
            else
            {
                string currentHatSaveName = PlayerPrefs.GetString("PetHat", string.Empty);
                if (Hat[HatIndex].SaveName.CompareTo(currentHatSaveName)==0)
                {
                    SetButtonState(ButtonState.UnEquipButton);
                }
                else
                {
                    SetButtonState(ButtonState.EquipButton);
                }
                
            }
        }
        SetSelectArrow();
        // LoadHat(false) shows the selected hat as a preview in place of the saved one.
        LoadHat(false);
    }

    /// <summary>
    /// Buys the selected item on the current page when its price is at most the coin balance; for
    /// example, price 100 with 120 coins leaves 20. Ownership is written but nothing is equipped,
    /// so the Equip button is shown next.
    /// </summary>
    public void BuyClick()
    {
        if (CurrentState==ShopState.BuySkin)
        {
            if (Skin[SkinIndex].Price <= PlayerPrefsKey.GetGameCoins())
            {
                AudioManager.Instance.PlaySound(BuyClip);
                PlayerPrefs.SetInt("HaveBuy" + Skin[SkinIndex].SaveName, 1);
                PlayerPrefsKey.AddGameCoins(-Skin[SkinIndex].Price);
                SetButtonState(ButtonState.EquipButton);
                if (SkinLock[SkinIndex].activeSelf)
                {
                    SkinLock[SkinIndex].SetActive(false);
                }
            }
            else
            {
                AudioManager.Instance.PlaySound(ButtonClip);
                ARSceneUI.main.NoEnoughCoin();
            }
        }
        else if(CurrentState==ShopState.BuyHat)
        {
            if (Hat[HatIndex].Price <= PlayerPrefsKey.GetGameCoins())
            {
                AudioManager.Instance.PlaySound(BuyClip);
                PlayerPrefs.SetInt("HaveBuy" + Hat[HatIndex].SaveName, 1);
                PlayerPrefsKey.AddGameCoins(-Hat[HatIndex].Price);
                SetButtonState(ButtonState.EquipButton);
                if (HatLock[HatIndex].activeSelf)
                {
                    HatLock[HatIndex].SetActive(false);
                }
            }
            else
            {
                AudioManager.Instance.PlaySound(ButtonClip);
                ARSceneUI.main.NoEnoughCoin();
            }
        }
    }

    public void WatchAds()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        // An ad is shown only when the rewarded placement is ready; otherwise the click just plays
        // the sound.
        if (Advertisement.IsReady(PlayerPrefsKey.UnityRewardID))
        {
            var options = new ShowOptions { resultCallback = result =>
            {
                // Skipped or failed ads record nothing. The callback reads CurrentState and the
                // indices at the moment it runs, so it acts on the page and selection current at
                // that time.
                if (result == ShowResult.Finished)
                {
                    if (CurrentState == ShopState.BuySkin)
                    {
                        int WatchTimes = PlayerPrefs.GetInt("WatchAdTimes" + Skin[SkinIndex].SaveName, 0);
                        WatchTimes += 1;
                        PlayerPrefs.SetInt("WatchAdTimes" + Skin[SkinIndex].SaveName, WatchTimes);
                    
                        // Example: with WatchAdsTimes 3, after the third finished ad the count is
                        // 3, so the item is marked owned and its lock is hidden. After the second
                        // ad the text reads 1 ad left.
                        if (WatchTimes>= Skin[SkinIndex].WatchAdsTimes)
                        {
                            PlayerPrefs.SetInt("HaveBuy" + Skin[SkinIndex].SaveName, 1);
                            SetButtonState(ButtonState.EquipButton);
                            if (SkinLock[SkinIndex].activeSelf)
                            {
                                SkinLock[SkinIndex].SetActive(false);
                            }
                        }
                        else
                        {
                            WatchTimes = Skin[SkinIndex].WatchAdsTimes - WatchTimes;
                            WatchText.text = "You must watch " + WatchTimes + " ads to unlock";
                        }
                    }
                    else if (CurrentState == ShopState.BuyHat)
                    {
                        int WatchTimes = PlayerPrefs.GetInt("WatchAdTimes" + Hat[HatIndex].SaveName, 0);
                        WatchTimes += 1;
                        PlayerPrefs.SetInt("WatchAdTimes" + Hat[HatIndex].SaveName, WatchTimes);
                    
                        if (WatchTimes>= Hat[HatIndex].WatchAdsTimes)
                        {
                            PlayerPrefs.SetInt("HaveBuy" + Hat[HatIndex].SaveName, 1);
                            SetButtonState(ButtonState.EquipButton);
                            if (HatLock[HatIndex].activeSelf)
                            {
                                HatLock[HatIndex].SetActive(false);
                            }
                        }
                        else
                        {
                            WatchTimes = Hat[HatIndex].WatchAdsTimes - WatchTimes;
                            WatchText.text = "You must watch " + WatchTimes + " ads to unlock";
                        }

                    }   
                }
            }};
            Advertisement.Show(PlayerPrefsKey.UnityRewardID,options);
        }
    }

    /// <summary>
    /// Saves the selection's SaveName, which places the check mark, and its PathName, which
    /// restores the look on later page switches and on Close. It then redraws the page state.
    /// </summary>
    public void Equip()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        if (CurrentState ==ShopState.BuySkin)
        {
            PlayerPrefs.SetString("PetSkin", Skin[SkinIndex].SaveName);
            PlayerPrefs.SetString("PetSkinPath",Skin[SkinIndex].PathName);
            SetSkinState();
            SetButtonState(ButtonState.UnEquipButton);
            if (loadType == PetLoadType.Material)
            {
                PetSkin.material = Resources.Load(Skin[SkinIndex].PathName,typeof(Material)) as Material;
            }
            else if (loadType == PetLoadType.Prefab)
            {
                LoadPetObject(Skin[SkinIndex].PathName);
            }
        }
        else if (CurrentState == ShopState.BuyHat)
        {
            PlayerPrefs.SetString("PetHat", Hat[HatIndex].SaveName);
            PlayerPrefs.SetString("PetHatPath", Hat[HatIndex].PathName);
            SetHatState();
            SetButtonState(ButtonState.UnEquipButton);
            // LoadHat(false) places Hat[HatIndex], which has the same path that was just saved.
            LoadHat(false);
        }
    }

    public void UnEquip()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        if (CurrentState == ShopState.BuySkin)
        {
            // The default path comes from PetDefaultSkin, falling back to a path that depends on
            // loadType. The skin name is then saved as Default and the path as the default that
            // was used.
            string defaultTexturePath = string.Empty;
            if (loadType == PetLoadType.Material)
            {
                defaultTexturePath = PlayerPrefs.GetString("PetDefaultSkin", "Skin/DefaultAR");
                PetSkin.material = Resources.Load(defaultTexturePath, typeof(Material)) as Material;
            }
            else if (loadType == PetLoadType.Prefab)
            {
                defaultTexturePath = PlayerPrefs.GetString("PetDefaultSkin", "ARPet/DefaultAR");
                LoadPetObject(defaultTexturePath);
            }
            PlayerPrefs.SetString("PetSkin", "Default");
            PlayerPrefs.SetString("PetSkinPath", defaultTexturePath);
            SetSkinState();
            SetButtonState(ButtonState.EquipButton); 
        }
        else if (CurrentState == ShopState.BuyHat)
        {
            PlayerPrefs.SetString("PetHat", string.Empty);
            PlayerPrefs.SetString("PetHatPath", string.Empty);
            // Destroy takes effect at the end of the frame, so childCount stays the same while
            // this loop removes every worn hat and glasses object.
            for (int i = 0; i < PetHatPos.childCount; i++)
            {
                Destroy(PetHatPos.GetChild(i).gameObject);
            }

            if (PetGlassesPos != null)
            {
                for (int i = 0; i < PetGlassesPos.childCount; i++)
                {
                    Destroy(PetGlassesPos.GetChild(i).gameObject);
                }
            }
            SetHatState();
            SetButtonState(ButtonState.EquipButton);
        } 
    }
    #endregion

    #region SetButton
    /// <summary>
    /// The check mark marks the equipped item. It is reparented to the button that owns the lock
    /// object at that index and set to SelectCheckPos, so it keeps the same offset on every button.
    /// Any page other than BuySkin uses the hat lists.
    /// </summary>
    private void SetSelectCheck(int index)
    {
        if (CurrentState == ShopState.BuySkin)
        {
            if (!SelectCheck.gameObject.activeSelf)
            {
                SelectCheck.gameObject.SetActive(true);
            }
            SelectCheck.SetParent(SkinLock[index].transform.parent);
            SelectCheck.localPosition = SelectCheckPos;
        }
        else
        {
            if (!SelectCheck.gameObject.activeSelf)
            {
                SelectCheck.gameObject.SetActive(true);
            }
            SelectCheck.SetParent(HatLock[index].transform.parent);
            SelectCheck.localPosition = SelectCheckPos;
        }
    }

    /// <summary>
    /// The arrow marks the item being previewed, using SkinIndex or HatIndex; on the coin page it
    /// is left untouched.
    /// </summary>
    private void SetSelectArrow()
    {
        if (CurrentState == ShopState.BuySkin)
        {
            if (!SelectArrow.gameObject.activeSelf)
            {
                SelectArrow.gameObject.SetActive(true);
            }
            SelectArrow.SetParent(SkinLock[SkinIndex].transform.parent);
            SelectArrow.localPosition = SelectArrowPos;
        }
        else if(CurrentState == ShopState.BuyHat)
        {
            if (!SelectArrow.gameObject.activeSelf)
            {
                SelectArrow.gameObject.SetActive(true);
            }
            SelectArrow.SetParent(HatLock[HatIndex].transform.parent);
            SelectArrow.localPosition = SelectArrowPos;
        }
    }

   

    public void GoSkinState()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        // None hides every action button until an item is picked.
        SetButtonState(ButtonState.None);
        ScrollSkin.SetActive(true);
        ScrollHat.SetActive(false);
        ScrollCoin.SetActive(false);
        CurrentState = ShopState.BuySkin;
        SetSkinState();
        // LoadHat() with its default argument restores the saved hat, dropping any hat preview
        // left over from the hat page.
        LoadHat();
    }

    public void GoHatState()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        SetButtonState(ButtonState.None);
        ScrollSkin.SetActive(false);
        ScrollHat.SetActive(true);
        ScrollCoin.SetActive(false);
        // With no saved PetSkinPath the pet keeps its current look, including any skin preview.
        string texPath = PlayerPrefs.GetString("PetSkinPath", string.Empty);
        // The saved skin is put back, as a material or as a reloaded pet.
        if (!string.IsNullOrEmpty(texPath))
        {
            if (loadType == PetLoadType.Material)
            {
                PetSkin.material = Resources.Load<Material>(texPath);
            }
            else if (loadType == PetLoadType.Prefab)
            {
                LoadPetObject(texPath);
            }
            
        }
        // The state is set only after the reload, and SetHatState then redraws the locks and the
        // check mark for the hat list.
        CurrentState = ShopState.BuyHat;
        SetHatState();
    }
    
    public void GoCoinState()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        SetButtonState(ButtonState.None);
        ScrollSkin.SetActive(false);
        ScrollHat.SetActive(false);
        ScrollCoin.SetActive(true);
        string texPath = PlayerPrefs.GetString("PetSkinPath", string.Empty);
        if (!string.IsNullOrEmpty(texPath)  )
        {
            if (loadType == PetLoadType.Material)
            {
                PetSkin.material = Resources.Load<Material>(texPath);
            }
            else if (loadType == PetLoadType.Prefab)
            {
                LoadPetObject(texPath);
            }
        }
        // Both the saved skin and the saved hat are restored before the page switches to coins.
        LoadHat();
        CurrentState = ShopState.BuyCoins;
    }

    void SetButtonState(ButtonState State)
    {
        // Example: EquipButton maps to 3, so only StateButtons[3] is active. None keeps -1, which
        // matches no index and hides every button. StateButtons must be ordered buy, watch,
        // unlock, equip, unequip.
        int index = -1;
        switch (State)
        {
            case ButtonState.None:
                index = -1;
                break;
            case ButtonState.BuyButton:
                index = 0;
                break;
            case ButtonState.WatchButton:
                index = 1;
                break;
            case ButtonState.UnLockButton:
                index = 2;
                break;
            case ButtonState.EquipButton:
                index = 3;
                break;
            case ButtonState.UnEquipButton:
                index = 4;
                break;
        }
        
        for (int i = 0; i < StateButtons.Length; i++)
        {
            if (i==index)
            {
                if (!StateButtons[i].activeSelf)
                {
                    StateButtons[i].SetActive(true);
                }
            }
            else
            {
                if (StateButtons[i].activeSelf)
                {
                    StateButtons[i].SetActive(false);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Reverts any preview before the shop is left. It applies the saved skin path, or else the
    /// PetDefaultSkin path if one is stored, or else nothing, and then reloads the saved hat.
    /// </summary>
    public void Close()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        string texPath = PlayerPrefs.GetString("PetSkinPath", string.Empty);
        if (!string.IsNullOrEmpty(texPath))
        {
            if (loadType == PetLoadType.Material)
            {
                PetSkin.material = Resources.Load<Material>(texPath);
            }
            else if (loadType == PetLoadType.Prefab)
            {
                LoadPetObject(texPath);
            }
        }
        else
        {
            string defaultPath = PlayerPrefs.GetString("PetDefaultSkin", string.Empty);
            if (!string.IsNullOrEmpty(defaultPath))
            {
                if (loadType == PetLoadType.Material)
                {
                    PetSkin.material = Resources.Load<Material>(defaultPath);
                }
                else if (loadType == PetLoadType.Prefab)
                {
                    LoadPetObject(defaultPath);
                }
            }
        }
        LoadHat();
    }

    /// <summary>
    /// Clears both anchors, then instantiates either the saved hat path (when IsDefault is true) or
    /// the selected Hat entry. An empty path leaves the pet bare.
    /// </summary>
    void LoadHat(bool IsDefault = true)
    {
        for (int i = 0; i < PetHatPos.childCount; i++)
        {
            Destroy(PetHatPos.GetChild(i).gameObject);
        }

        if (PetGlassesPos != null)
        {
            for (int i = 0; i < PetGlassesPos.childCount; i++)
            {
                Destroy(PetGlassesPos.GetChild(i).gameObject);
            }
        }
        
        string HatPath = string.Empty;
        if (IsDefault)
        {
            HatPath = PlayerPrefs.GetString("PetHatPath", string.Empty);    
        }
        else
        {
            HatPath = Hat[HatIndex].PathName;
        }
        
        if (!string.IsNullOrEmpty(HatPath))
        {
            // Resources.Load is given only the path, so the resource must be a GameObject prefab
            // for the cast to produce an object.
            GameObject hatObj = Instantiate(Resources.Load(HatPath)) as GameObject;
                
            // A prefab whose instance name contains Glass goes on the glasses anchor when the pet
            // has one. Every other item, including glasses on a pet without that anchor, goes on
            // the hat anchor.
            if (PetGlassesPos != null && PetDress.IsHasGlassPos && hatObj.name.Contains("Glass"))
            {
                hatObj.transform.SetParent(PetGlassesPos);
            }
            else
            {
                hatObj.transform.SetParent(PetHatPos);   
            }
            
            // The local transform is reset so each item sits at its anchor's origin and takes on
            // the anchor's rotation and scale.
            hatObj.transform.localPosition = Vector3.zero;
            hatObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            hatObj.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Has effect only in Prefab mode; callers in Material mode set PetSkin.material themselves.
    /// </summary>
    private void LoadPetObject(string path)
    {
        if (loadType == PetLoadType.Prefab)
        {
            // Reloading replaces the pet object, so the dress references are fetched again.
            reLoadPetScript.ReLoadPet(path);
            GameObject Pet = PlayerManager.Instance.Player;
            PetDress = Pet.GetComponentInChildren<PetDressControl>();
            PetHatPos = PetDress.HatPos;
            PetGlassesPos = PetDress.IsHasGlassPos ? PetDress.GlassPos : null;
        }
    }
}

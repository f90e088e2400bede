// The game's four scenes, built as the Unity scenes held them: the objects, the components and the
// field values the scripts expect, and each UI button bound to what its OnClick calls.
using System.Collections.Generic;
using DG.Tweening;
using GoogleARCore.Examples.HelloAR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Host;

/// <summary>
/// Registers the four scenes by name with their builders, so a SceneManager.LoadScene of a name
/// runs the matching method; Host.Start loads Loading first. Each builder makes the scene's objects
/// with Host's helpers, sets the fields its scripts read, and binds every UI button to script
/// methods that Host.Click then calls. ARScene passes its shop, feed, game, training and tired
/// panels to helper methods, each of which returns the panel it built. Photo builds a photo panel
/// and its CamerControl for both ARScene and PhotoForward. Most panels start hidden, since
/// Host.Panel defaults to inactive.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        SceneManager.Register("Loading", Loading);
        SceneManager.Register("BornScene", BornScene);
        SceneManager.Register("ARScene", ARScene);
        SceneManager.Register("PhotoForward", PhotoForward);
    }

    static Camera SceneCamera(Transform parent, Vector3 position, Vector3 euler, bool active = true)
    {
        // The name depends on the parent: a root camera is named Main Camera, and one under the AR
        // object is named ARCamera. Both carry the MainCamera tag.
        var cam = Node<Camera>(parent == null ? "Main Camera" : "ARCamera", parent, active, position);
        // The rotation is set after Node has placed the camera, as a world rotation from these
        // Euler angles in degrees.
        cam.transform.rotation = Quaternion.Euler(euler);
        cam.tag = "MainCamera";
        return cam;
    }

    static AudioManager Audio()
    {
        var go = Node("AudioManager", null);
        // The object stays inactive while the AudioManager and its two sources are added, and
        // becomes active only once MusicSource and SoundSource are both assigned.
        go.SetActive(false);
        var audio = go.AddComponent<AudioManager>();
        audio.MusicSource = go.AddComponent<AudioSource>();
        audio.SoundSource = go.AddComponent<AudioSource>();
        go.SetActive(true);
        return audio;
    }

    static Transform Canvas()
    {
        // The canvas is a plain node, not a panel, so buttons placed straight on it show up as
        // loose in Host.Show.
        Node<EventSystem>("EventSystem", null);
        return Node("Canvas", null).transform;
    }

    /// <summary>The first scene: the loading bar, and the AR session kept for the whole run.</summary>
    static void Loading()
    {
        SceneCamera(null, Vector3.zero, Vector3.zero);
        var canvas = Canvas();
        // The loading panel is the only panel here and is shown from the start; its ProgressBar
        // image is what Show prints as a percent.
        var loading = Panel("Panel_Loading", canvas, true).AddComponent<UILoading>();
        loading.ProgressImage = Image("ProgressBar", loading.transform);

        // The AR object holds the AR camera and the AR controller; DontDestroyAR receives the
        // camera and its anchors as fields.
        var ar = Node("AR", null).AddComponent<DontDestroyAR>();
        // The AR camera starts inactive, 1.2 up and 1.5 back, pitched 30 degrees down.
        var arCamera = SceneCamera(ar.transform, new Vector3(0, 1.2f, -1.5f), new Vector3(30, 0, 0), false);
        ar.ArItem = arCamera.gameObject;
        // The feed, game and laser anchors are children of the AR camera, placed below and ahead
        // of it, so they follow the camera's pose.
        ar.FeedPoint = Node("FeedPoint", arCamera.transform, true, new Vector3(0, -0.2f, 0.3f)).transform;
        ar.GamePoint = Node("GamePoint", arCamera.transform, true, new Vector3(0, -0.2f, 0.4f)).transform;
        ar.LaserPos = Node("LaserPos", arCamera.transform, true, new Vector3(0.1f, -0.2f, 0.2f)).transform;
        // The controller starts disabled and is given the ARPet prefab.
        ar.ARController = Node<HelloARController>("HelloAR", ar.transform, false);
        ar.ARController.PetPrefab = Prefabs.ARPet;
        // HideCanvas starts inactive.
        ar.HideCanvas = Node("HideCanvas", ar.transform, false);
    }

    /// <summary>The egg to hatch, the reroll and naming panels.</summary>
    static void BornScene()
    {
        // A root camera 1 up and 3 back, tilted 11 degrees down.
        SceneCamera(null, new Vector3(0, 1, -3), new Vector3(11, 0, 0));
        Audio();
        var canvas = Canvas();
        var ui = Node("UIBorn", null).AddComponent<UIBorn>();
        // The egg box is 0.8 high. Raising its centre to 0.4 puts its bottom at y 0 and its top at
        // 0.8, above the egg's origin.
        ui.BornObj = Box("BornObj", null, Vector3.zero, new Vector3(0.6f, 0.8f, 0.6f), "Default").gameObject;
        ui.BornObj.GetComponent<BoxCollider>().center = new Vector3(0, 0.4f, 0);
        ui.BornObj.AddComponent<Animator>();
        // The anchors and effects are root objects; PlayerShadow and the light start off, and the
        // egg shadow starts on.
        ui.BornPos = Node("BornPos", null).transform;
        ui.PlayerShadow = Node("PlayerShadow", null, false);
        ui.EggShadow = Node("EggShadow", null);
        ui.Light = Node("BornLight", null, false);
        ui.BGRender = Node<SpriteRenderer>("BG", null);
        ui.ClickParticle = Node<ParticleSystem>("ClickParticle", null);
        ui.BombParticle = Node<ParticleSystem>("BombParticle", null);
        ui.ShapeParticle = Node<ParticleSystem>("ShapeParticle", null);
        // The three pet types in this order: Common, Legend, Epic, the same order as the type
        // sprites in ARScene.
        ui.Pets = new List<UIBorn.PetType> { UIBorn.PetType.Common, UIBorn.PetType.Legend, UIBorn.PetType.Epic };
        ui.BornRotation = new Vector3(0, 180, 0);
        ui.BornScale = Vector3.one;
        // An empty array rather than null.
        ui.BornScaleArray = new Vector3[0];
        // Grey, blue, yellow and purple, as RGB values from 0 to 1.
        ui.ColorGrey = new Color(0.5f, 0.5f, 0.5f);
        ui.ColorBlue = new Color(0.2f, 0.4f, 1);
        ui.ColorYellow = new Color(1, 0.85f, 0.2f);
        ui.ColorPurple = new Color(0.6f, 0.2f, 0.9f);
        ui.EggSound = Clip("EggCrack");
        ui.ButtonSound = Clip("ButtonClick");
        ui.BornBeginSound = Clip("BornBegin");
        ui.BornSound = Clip("Born");
        ui.SpritePurple = Sprite("ButtonPurple");
        ui.SpriteAds = Sprite("RerollAd");
        ui.SpriteCommon = Sprite("TypeCommon");
        ui.SpriteLegend = Sprite("TypeLegend");
        ui.SpriteEpic = Sprite("TypeEpic");

        // Panel_Common is the only panel here that is shown from the start.
        ui.Panel_Common = Panel("Panel_Common", canvas, true);
        Text("Hint", ui.Panel_Common.transform, "Tap the egg");
        ui.Panel_Guide = Panel("Panel_Guide", canvas);
        Text("Guide", ui.Panel_Guide.transform, "Tap the egg three times to hatch your pet");
        // Button names carry a panel prefix such as Guide/ or Tips/ because Click finds buttons by
        // name alone.
        Button("Guide/OK", ui.Panel_Guide.transform, ui.HidePanelGuide);
        // The splash is an Animator node, not a registered panel, so Show does not print it.
        ui.Panel_Splash_Ani = Node<Animator>("Panel_Splash", canvas);
        ui.Panel_ReRoll = Panel("Panel_ReRoll", canvas);
        ui.PetTypeImage = Image("PetTypeImage", ui.Panel_ReRoll.transform);
        ui.PetTypeText = Text("PetType", ui.Panel_ReRoll.transform);
        // The ReRoll button also gets an Image, kept as ReButtonImage, with the ReRollIcon image
        // as its child.
        ui.ReButtonImage = Button("ReRoll", ui.Panel_ReRoll.transform, ui.ReRoll).AddComponent<Image>();
        ui.ReRollImage = Image("ReRollIcon", ui.ReButtonImage.transform);
        Button("Confirm", ui.Panel_ReRoll.transform, ui.Confirm);
        ui.Panel_Tips = Panel("Panel_Tips", canvas);
        Text("Tips", ui.Panel_Tips.transform, "This is a common pet. Keep it?");
        Button("Tips/OK", ui.Panel_Tips.transform, ui.TipsComfirm);
        Button("Tips/Back", ui.Panel_Tips.transform, ui.HideTiptPanel);
        ui.Panel_Name = Panel("Panel_Name", canvas);
        // Host.Type fills this field through the name NameInput; Name/OK then calls EndNameEdit.
        ui.NameInput = Node<InputField>("NameInput", ui.Panel_Name.transform);
        Button("Name/OK", ui.Panel_Name.transform, ui.EndNameEdit);
    }

    /// <summary>Everything on the AR floor: the pet's panels, its trainings, the shop and the coins.</summary>
    static void ARScene()
    {
        Audio();
        // Host.Show reads the pet through PlayerManager.Instance.
        Node("PlayerManager", null).AddComponent<PlayerManager>();
        var canvas = Canvas();
        // ARSceneUI sits on the canvas object itself.
        var ui = canvas.gameObject.AddComponent<ARSceneUI>();
        ui.ButtonClip = Clip("ButtonClick");
        ui.typeSprite = new[] { Sprite("TypeCommon"), Sprite("TypeLegend"), Sprite("TypeEpic") };
        ui.soundButtonSprite = new[] { Sprite("SoundOn"), Sprite("SoundOff") };
        // The background image goes straight on the canvas and is later given to
        // UIScreenOrientation along with a portrait and a landscape sprite.
        var background = Image("Background", canvas, Sprite("BackgroundPortrait"));

        var main = ui.Panel_Main = Panel("Panel_Main", canvas);
        ui.playerNameTxt = Text("Name", main.transform);
        ui.playerTypeImg = Image("TypeImage", main.transform);
        ui.playerTypeTxt = Text("Type", main.transform);
        ui.playerOldTxt = Text("Age", main.transform);
        ui.playerLevelTxt = Text("Exp", main.transform);
        // CrystalText is given the CoinText text that sits beside it in Panel_Main.
        Node<CrystalText>("Coins", main.transform).crystalTxt = Text("CoinText", main.transform);
        Button("Shop", main.transform, ui.ShowShop);
        // Called with no argument here; the chooser buttons in Train call ShowTrain with 1 and 2.
        Button("Train", main.transform, () => ui.ShowTrain());
        Button("Feed", main.transform, ui.ShowFeed);
        Button("Game", main.transform, ui.ShowGame);
        Button("Camera", main.transform, ui.CameraButtonClick);
        Button("Setting", main.transform, ui.ShowSetting);
        Button("HideUI", main.transform, ui.HideUI);
        Button("Word", main.transform, ui.ShowWordTrain);
        // A panel nested in Panel_Main, so Show prints it on a line of its own.
        ui.Panel_CameraList = Panel("Panel_CameraList", main.transform);
        Button("CameraForward", ui.Panel_CameraList.transform, ui.CameraForwardClick);
        Button("CameraBehind", ui.Panel_CameraList.transform, ui.CameraBehindClick);
        // Reset lies on the canvas outside every panel and starts hidden; when it is active, Show
        // lists it among the loose buttons.
        ui.ButtonReset = Button("Reset", canvas, ui.ResetButton);
        ui.ButtonReset.SetActive(false);

        ui.Panel_HideUI = Panel("Panel_HideUI", canvas);
        Button("ShowUI", ui.Panel_HideUI.transform, ui.ShowUI);
        ui.Panel_NoEnoughCoins = Panel("Panel_NoEnoughCoins", canvas);
        // Several texts share the name Message across panels; Show tells them apart by the panel
        // line they appear on.
        Text("Message", ui.Panel_NoEnoughCoins.transform, "Not enough coins");
        Button("NoCoins/Close", ui.Panel_NoEnoughCoins.transform, ui.HideNoEnoughCoins);
        ui.Panel_VideoCoins = Panel("Panel_VideoCoins", canvas);
        Text("Message", ui.Panel_VideoCoins.transform, "Watch a video for 200 coins");
        Button("VideoCoins/Play", ui.Panel_VideoCoins.transform, ui.PlayVideo);
        Button("VideoCoins/Close", ui.Panel_VideoCoins.transform, ui.HideVideoCoins);
        ui.Panel_Setting = Panel("Panel_Setting", canvas);
        ui.soundBtnImg = Button("Setting/Sound", ui.Panel_Setting.transform, ui.SoundButtonClick).AddComponent<Image>();
        ui.soundBtnImg.sprite = ui.soundButtonSprite[0];
        Button("Setting/Rate", ui.Panel_Setting.transform, ui.RateButtonClick);
        Button("Setting/Share", ui.Panel_Setting.transform, ui.ShareButtonClick);
        Button("Setting/Close", ui.Panel_Setting.transform, ui.HideSetting);
        ui.Panel_Left = Panel("Panel_Left", canvas);
        // The revival price is written into the text once, when the scene is built.
        Text("Message", ui.Panel_Left.transform, "Your pet has left. Bring it back for " + PlayerPrefsKey.RevivalCoin + " coins?");
        Button("Left/BringBack", ui.Panel_Left.transform, ui.BringPetBack);
        Button("Left/ReRoll", ui.Panel_Left.transform, ui.ReRoll);

        // Each guide panel has an OK button bound to the Hide method for that panel.
        ui.Panel_GuideSummon = Panel("Panel_GuideSummon", canvas);
        Text("Guide", ui.Panel_GuideSummon.transform, "Point at the floor and tap to summon your pet");
        Button("GuideSummon/OK", ui.Panel_GuideSummon.transform, ui.HideGuideSummon);
        ui.Panel_GuideWelcome = Panel("Panel_GuideWelcome", canvas);
        Button("GuideWelcome/OK", ui.Panel_GuideWelcome.transform, ui.HideGuideWelcome);
        ui.Panel_Earing = Panel("Panel_Earing", canvas);
        Button("GuideEaring/OK", ui.Panel_Earing.transform, ui.HideGuideEaring);
        ui.Panel_Growing = Panel("Panel_Growing", canvas);
        Button("GuideGrowing/OK", ui.Panel_Growing.transform, ui.HideGuideGrowing);
        ui.Panel_CareFor = Panel("Panel_CareFor", canvas);
        Button("GuideCareFor/OK", ui.Panel_CareFor.transform, ui.HideGuideCareFor);
        ui.Panel_Welcome = Panel("Panel_Welcome", canvas);
        ui.welcome_descript = Text("Description", ui.Panel_Welcome.transform);
        Button("Welcome/OK", ui.Panel_Welcome.transform, ui.HideWelcomePanel);
        // This panel has a message but no button.
        ui.Panel_UnHappyTrain = Panel("Panel_UnHappyTrain", canvas);
        Text("Message", ui.Panel_UnHappyTrain.transform, "Your pet is unhappy. Play with it first");
        ui.Panel_LoginReward = Panel("Panel_LoginReward", canvas);
        ui.loginReward_name = Text("Name", ui.Panel_LoginReward.transform);
        ui.loginReward_reward = Text("Reward", ui.Panel_LoginReward.transform);
        Button("LoginReward/Get", ui.Panel_LoginReward.transform, ui.GetReward);
        Button("LoginReward/Double", ui.Panel_LoginReward.transform, ui.DoubleReward);
        Button("LoginReward/Close", ui.Panel_LoginReward.transform, ui.HideLoginRewardPanel);
        ui.Panel_RewardCollected = Panel("Panel_RewardCollected", canvas);
        ui.RewardCollocted_name = Text("Name", ui.Panel_RewardCollected.transform);
        ui.RewardCollocted_reward = Text("Reward", ui.Panel_RewardCollected.transform);
        Button("RewardCollected/OK", ui.Panel_RewardCollected.transform, ui.ConfirmReward);
        ui.Panel_WordTrain = Panel("Panel_WordTrain", canvas);
        ui.WordControl = Node("WordControl", null, false);
        // The close button runs two calls in order: it hides the word panel, then the root
        // WordControl object.
        Button("WordTrain/Close", ui.Panel_WordTrain.transform, () => ui.Panel_WordTrain.SetActive(false), () => ui.WordControl.SetActive(false));

        // Each helper returns its panel, which is stored on ARSceneUI; Tired takes no ui because
        // its buttons call only UITired.
        ui.Panel_Shop = Shop(canvas, ui);
        ui.Panel_Feed = Feed(canvas, ui);
        ui.Panel_Game = Game(canvas, ui);
        ui.Panel_Train = Train(canvas, ui);
        ui.Panel_Tired = Tired(canvas);

        // Coins are made from the Coin prefab built in Prefabs; m_Radius is set to 0.6.
        var drop = Node("DropCrystal", null).AddComponent<DropCrystal>();
        drop.coinObj = Prefabs.Coin;
        drop.coinChip = Clip("CoinCollect");
        drop.m_Radius = 0.6f;

        // ARScene's photo panel, built by Photo with isForward false; PhotoForward builds its own
        // with true.
        var photo = Panel("Panel_Photo", canvas);
        var camera = Photo(ui.Panel_Main, photo, false);
        var orientation = Node("UIScreenOrientation", null).AddComponent<UIScreenOrientation>();
        // The CanvasScaler is added to the canvas here and handed to the orientation script.
        orientation.UICanvas = canvas.gameObject.AddComponent<CanvasScaler>();
        // The board is the Photo image that Photo placed in Panel_Photo, given a scale of 0.6 by
        // 0.6.
        orientation.PhotoBoard = camera.texture_pothto.transform;
        orientation.BoardScale = new Vector3(0.6f, 0.6f, 1);
        orientation.ImageBG = background;
        // The portrait sprite is the same one the background was made with.
        orientation.SpritePortrait = background.sprite;
        orientation.SpriteLandscape = Sprite("BackgroundLandscape");
    }

    static CamerControl Photo(GameObject objMain, GameObject objPhoto, bool isForward)
    {
        // Each call makes one root CamerControl and binds its photo panel buttons to that object's
        // methods.
        var camera = Node("CamerControl", null).AddComponent<CamerControl>();
        camera.isForward = isForward;
        camera.ButtonClip = Clip("ButtonClick");
        camera.ObjMain = objMain;
        camera.ObjPhoto = objPhoto;
        // Photo here is an image in the photo panel, not a button, so it does not collide with the
        // Photo button that PhotoForward registers.
        camera.texture_pothto = Image("Photo", objPhoto.transform);
        // All four buttons carry a Photo/ prefix. They are registered again each time a builder
        // calls Photo, and Click presses the first active one.
        Button("Photo/Save", objPhoto.transform, camera.Save);
        Button("Photo/Share", objPhoto.transform, camera.Share);
        Button("Photo/Delete", objPhoto.transform, camera.Deleat);
        Button("Photo/Close", objPhoto.transform, camera.CloseObjMain);
        return camera;
    }

    static GameObject Shop(Transform canvas, ARSceneUI ui)
    {
        var panel = Panel("Panel_Shop", canvas);
        var shop = panel.AddComponent<UIShop>();
        // Skins are loaded as prefabs.
        shop.loadType = PetLoadType.Prefab;
        shop.ButtonClip = Clip("ButtonClick");
        shop.BuyClip = Clip("Buy");
        // The board sits at local y 300, and MoveBGStartPos is -600.
        shop.MoveBG = Node("ShopBoard", panel.transform, true, new Vector3(0, 300, 0)).transform;
        shop.MoveBGStartPos = new Vector3(0, -600, 0);
        // The paths name skins 3 to 5 registered in Prefabs. RedSkin has Price 150, GoldSkin has
        // WatchAdsTimes 2, and ElderSkin has LockLevel 5 and Price 500.
        shop.Skin = new List<DressControl>
        {
            new DressControl { SaveName = "RedSkin", PathName = "Skin/DragonSkin_3", Price = 150 },
            new DressControl { SaveName = "GoldSkin", PathName = "Skin/DragonSkin_4", WatchAdsTimes = 2 },
            new DressControl { SaveName = "ElderSkin", PathName = "Skin/DragonSkin_5", LockLevel = 5, Price = 500 },
        };
        shop.Hat = new List<DressControl>
        {
            new DressControl { SaveName = "Crown", PathName = "Hat/Crown", Price = 100 },
            new DressControl { SaveName = "Glasses", PathName = "Hat/Glasses", WatchAdsTimes = 1 },
            new DressControl { SaveName = "Cap", PathName = "Hat/Cap", LockLevel = 3, Price = 50 },
        };
        // These lists start empty; only the two hat sprite lists are filled below.
        shop.SkinLock = new List<GameObject>();
        shop.HatImage = new List<Image>();
        shop.HatLock = new List<GameObject>();
        shop.HatSpritesBG = new List<Image>();
        shop.HatSprites = new List<Sprite>();
        shop.HatLockSprites = new List<Sprite>();
        shop.HatUnlockBg = Sprite("HatUnlockedBg");
        // Three scroll panels under the board, all inactive at first.
        shop.ScrollSkin = Panel("ScrollSkin", shop.MoveBG);
        shop.ScrollHat = Panel("ScrollHat", shop.MoveBG);
        shop.ScrollCoin = Panel("ScrollCoin", shop.MoveBG);
        shop.SkinButtons = shop.ScrollSkin.transform;
        shop.HatButtons = shop.ScrollHat.transform;
        foreach (var skin in shop.Skin)
        {
            // The closure passes the entry's SaveName, so the Skin/RedSkin button calls
            // SelectSkin("RedSkin").
            string name = skin.SaveName;
            var item = Button("Skin/" + name, shop.SkinButtons, () => shop.SelectSkin(name));
            Node("Lock", item.transform);
        }
        var lockedBg = Sprite("HatLockedBg");
        foreach (var hat in shop.Hat)
        {
            string name = hat.SaveName;
            var item = Button("Hat/" + name, shop.HatButtons, () => shop.SelectHat(name));
            // Each hat button's own Image starts with the locked background sprite.
            item.AddComponent<Image>().sprite = lockedBg;
            Node("Lock", item.transform);
            // The two sprite lists grow in step with shop.Hat, so index i holds hat i's locked and
            // unlocked sprites; the Image child takes the locked sprite just added.
            shop.HatLockSprites.Add(Sprite(name + "Locked"));
            shop.HatSprites.Add(Sprite(name));
            Image("Image", item.transform, shop.HatLockSprites[shop.HatLockSprites.Count - 1]);
        }
        // The order is fixed by index: 0 Buy, 1 Watch, 2 Locked, 3 Equip, 4 UnEquip; the three
        // texts below hang on 0, 1 and 2. Locked is a plain node, so Click cannot press it.
        shop.StateButtons = new[]
        {
            Button("Shop/Buy", panel.transform, shop.BuyClick),
            Button("Shop/Watch", panel.transform, shop.WatchAds),
            Node("Shop/Locked", panel.transform),
            Button("Shop/Equip", panel.transform, shop.Equip),
            Button("Shop/UnEquip", panel.transform, shop.UnEquip),
        };
        shop.BuyPriceText = Text("Price", shop.StateButtons[0].transform);
        shop.WatchText = Text("WatchAds", shop.StateButtons[1].transform);
        shop.UnLockText = Text("Unlock", shop.StateButtons[2].transform);
        shop.SelectCheck = Node("Check", panel.transform).transform;
        // The check mark and the arrow each come with a separate offset.
        shop.SelectCheckPos = new Vector3(40, 40, 0);
        shop.SelectArrow = Node("Arrow", panel.transform).transform;
        shop.SelectArrowPos = new Vector3(0, -60, 0);
        Button("Shop/Skins", panel.transform, shop.GoSkinState);
        Button("Shop/Hats", panel.transform, shop.GoHatState);
        Button("Shop/Coins", panel.transform, shop.GoCoinState);
        // Close runs shop.Close first, then ui.HideShop.
        Button("Shop/Close", panel.transform, shop.Close, ui.HideShop);
        return panel;
    }

    static GameObject Feed(Transform canvas, ARSceneUI ui)
    {
        var panel = Panel("Panel_Feed", canvas);
        var feed = panel.AddComponent<FeedController>();
        feed.ButtonClip = Clip("ButtonClick");
        feed.EatClip = Clip("Eat");
        // The board sits at local y 200 with a start position of -400; the arrow sits at 120
        // inside the board.
        feed.MoveBG = Node("FeedBoard", panel.transform, true, new Vector3(0, 200, 0)).transform;
        feed.MoveBGStartPos = new Vector3(0, -400, 0);
        feed.foodSlider = Node<Slider>("FeedBar", panel.transform);
        feed.selectArrow = Node("Arrow", feed.MoveBG, true, new Vector3(0, 120, 0));
        // Panel_FoodLocked sits inside Panel_Feed, so Show prints it on its own line.
        feed.UnlockPanel = Panel("Panel_FoodLocked", panel.transform);
        Text("Message", feed.UnlockPanel.transform, "Your pet must be older for this food. Age needed:");
        feed.unlockNumTxt = Text("Age", feed.UnlockPanel.transform);
        // One row per food: price, exp and unlock number. Food2 has price 60, exp 50 and unlock
        // number 3.
        int[,] foods = { { 10, 10, 0 }, { 30, 25, 0 }, { 60, 50, 3 }, { 120, 100, 7 } };
        feed.foodStartTrans = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            // The items are placed at x 180, 420, 660 and 900 as root objects, and SetParent with
            // true keeps that world position under the board.
            var item = Node<FoodItem>("Food" + i, null, true, new Vector3(180 + 240 * i, 120, 0));
            item.transform.SetParent(feed.MoveBG, true);
            item.FoodId = i;
            item.Price = foods[i, 0];
            item.Exp = foods[i, 1];
            item.UnlockType = UnlockFoodType.Level;
            item.UnlockNumber = foods[i, 2];
            // Registered under the object's own name, so Click takes Food0 to Food3; the handler
            // is the item's own OnClick.
            Button(item.gameObject, item.OnClick);
            feed.foodStartTrans[i] = item.transform;
        }
        Button("Feed/Close", panel.transform, ui.HideFeed);
        return panel;
    }

    static GameObject Game(Transform canvas, ARSceneUI ui)
    {
        var panel = Panel("Panel_Game", canvas);
        var game = panel.AddComponent<UIGameController>();
        game.ButtonClip = Clip("ButtonClick");
        game.ClickBallChip = Clip("BallHit");
        game.MoveBG = Node("GameBoard", panel.transform, true, new Vector3(0, 200, 0)).transform;
        game.MoveBGStartPos = new Vector3(0, -400, 0);
        game.gameSlider = Node<Slider>("GameBar", panel.transform);
        game.selectArrow = Node("Arrow", game.MoveBG, true, new Vector3(0, 120, 0));
        game.downObj = Node("ToyList", panel.transform);
        game.crystalObj = Node("CrystalBar", panel.transform);
        // The ball progress starts hidden with its Ring inside; the Nice marker also starts
        // hidden.
        game.ballPrograssObj = Node("BallProgress", panel.transform, false);
        game.ballPrograssCircle = Node("Ring", game.ballPrograssObj.transform).transform;
        game.clickOk = Node("Nice", panel.transform, false);
        game.clickNumTxt = Text("Catches", panel.transform);
        // The catch count starts hidden.
        game.clickNumTxt.gameObject.SetActive(false);
        game.UnlockPanel = Panel("Panel_ToyLocked", panel.transform);
        // descriptTxt holds the text's object, and the Age text hangs under it.
        game.descriptTxt = Text("Message", game.UnlockPanel.transform, "Your pet must be older for this toy. Age needed:").gameObject;
        game.unlockNumTxt = Text("Age", game.descriptTxt.transform);
        game.unlockBtn = Node("Locked", game.UnlockPanel.transform);
        game.buyBtn = Button("Game/Buy", game.UnlockPanel.transform, game.BuyToy);
        game.priceTxt = Text("Price", game.buyBtn.transform);
        // One row per toy: exp, reward, price and unlock level. Toy1 has price 80 and level 0,
        // Toy3 has price 200 and level 8, and Toy0 has 0 for both.
        int[,] toys = { { 5, 5, 0, 0 }, { 8, 8, 80, 0 }, { 10, 12, 0, 4 }, { 15, 20, 200, 8 } };
        game.toyItemTrans = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            var item = Node<ToyItem>("Toy" + i, null, true, new Vector3(180 + 240 * i, 120, 0));
            item.transform.SetParent(game.MoveBG, true);
            item.ToyId = i;
            item.Exp = toys[i, 0];
            item.Reward = toys[i, 1];
            item.Price = toys[i, 2];
            item.UnlockLevel = toys[i, 3];
            item.Lock = Node("Lock", item.transform);
            // Registered as Toy0 to Toy3, each handled by the item's own OnClick.
            Button(item.gameObject, item.OnClick);
            game.toyItemTrans[i] = item.transform;
        }
        Button("Game/Close", panel.transform, ui.HideGame);
        return panel;
    }

    /// <summary>The training panel: fly, laser and jump, each a sub-panel its button opens.</summary>
    static GameObject Train(Transform canvas, ARSceneUI ui)
    {
        var panel = Panel("Panel_Train", canvas);
        // The chooser is shown whenever the training panel is, while the three sub-panels start
        // hidden.
        var choose = Panel("Panel_TrainChoose", panel.transform, true);
        var fly = Panel("Panel_TrainFly", panel.transform);
        var laser = Panel("Panel_TrainLaser", panel.transform);
        var jump = Panel("Panel_TrainJump", panel.transform);
        // Fly opens its panel without calling ShowTrain. Laser and jump call ShowTrain(1) and
        // ShowTrain(2) before showing theirs, and every chooser button hides the chooser last.
        Button("TrainFly", choose.transform, () => fly.SetActive(true), () => choose.SetActive(false));
        Button("TrainLaser", choose.transform, () => ui.ShowTrain(1), () => laser.SetActive(true), () => choose.SetActive(false));
        Button("TrainJump", choose.transform, () => ui.ShowTrain(2), () => jump.SetActive(true), () => choose.SetActive(false));
        Button("Train/Close", choose.transform, ui.HideTrain);

        var train = fly.AddComponent<UITrain>();
        train.Panel_Main = Panel("Panel_FlyResult", fly.transform);
        train.Panel_End = Node("End", train.Panel_Main.transform);
        train.TrainTimeText = Text("Time", train.Panel_End.transform);
        train.BestTimeText = Text("Best", train.Panel_End.transform);
        train.NewRecord = Text("NewRecord", train.Panel_End.transform, "New record!").gameObject;
        // The fly tips are shown first; Fly/HideTip calls HideTrainTip.
        train.Panel_TrainTips = Panel("Panel_FlyTips", fly.transform, true);
        Text("Tip", train.Panel_TrainTips.transform, "Tap the targets to shoot them");
        Button("Fly/HideTip", train.Panel_TrainTips.transform, train.HideTrainTip);
        train.Panel_Common = Node("Playing", fly.transform);
        train.TargetNumberText = Text("Targets", train.Panel_Common.transform);
        train.TimeText = Text("Time", train.Panel_Common.transform);
        // The targets' parent is a root object outside the canvas.
        train.TargetParent = Node("Targets", null).transform;
        // Exit runs five calls in order: ExitTrain, hide the result panel, hide the fly panel,
        // show the chooser, then HideTrain.
        Button("Fly/Exit", fly.transform, train.ExitTrain, () => train.Panel_Main.SetActive(false), () => fly.SetActive(false), () => choose.SetActive(true), ui.HideTrain);

        var beam = laser.AddComponent<UITrainLaser>();
        beam.CatSound = Clip("PetHappy");
        beam.Point = Text("Hint", laser.transform, "Tap the floor to lead your pet").gameObject;
        beam.DefaultLaserPos = Node("LaserHome", null).transform;
        // The pointer starts hidden under LaserHome, and its Tip sits 0.05 ahead of Pointer.
        beam.LaserParent = Node("LaserPointer", beam.DefaultLaserPos, false).transform;
        beam.LaserChild = Node("Pointer", beam.LaserParent).transform;
        beam.LaserStartPos = Node("Tip", beam.LaserChild, true, new Vector3(0, 0, 0.05f)).transform;
        beam.LineLaser = Node<LineRenderer>("Beam", null, false);
        beam.LaserPoint = Node("LaserDot", null, false).transform;
        // The floor is 0.01 thick with its centre at -0.005, so its top face lies at y 0. It spans
        // 20 by 20 on the Laser layer and starts inactive.
        beam.ShadowPanel = Box("Floor", null, new Vector3(0, -0.005f, 0), new Vector3(20, 0.01f, 20), "Laser").transform;
        beam.ShadowPanel.gameObject.SetActive(false);
        // Closing follows the same pattern as the fly exit: Close, hide laser, show the chooser,
        // HideTrain.
        Button("Laser/Close", laser.transform, beam.Close, () => laser.SetActive(false), () => choose.SetActive(true), ui.HideTrain);

        var trampoline = jump.AddComponent<UITrainJump>();
        // MaxHeart matches the three Heart nodes made below.
        trampoline.MaxHeart = 3;
        trampoline.jumpAudio = Clip("Jump");
        var hearts = Node("Hearts", jump.transform);
        trampoline.hearts = new[] { Node("Heart1", hearts.transform), Node("Heart2", hearts.transform), Node("Heart3", hearts.transform) };
        var path = Node<DOTweenPath>("Handle", jump.transform);
        // The handle moves from -1 to 1 and back on x, with a duration of 2.
        path.wayPoints = new List<Vector3> { new Vector3(-1, 0, 0), new Vector3(1, 0, 0), new Vector3(-1, 0, 0) };
        path.duration = 2;
        trampoline.handle = path.transform;
        trampoline.handleTween = path;
        // A normal offset of 0.5 and a best offset of 0.2.
        trampoline.handleOffsetNormal = 0.5f;
        trampoline.handleOffsetBest = 0.2f;
        trampoline.videoPanel = Panel("Panel_JumpContinue", jump.transform);
        trampoline.countDownText = Text("CountDown", trampoline.videoPanel.transform);
        Button("Jump/Continue", trampoline.videoPanel.transform, trampoline.VideoContinue);
        trampoline.EndPanel = Panel("Panel_JumpEnd", jump.transform);
        trampoline.scoreTxt = Text("Score", trampoline.EndPanel.transform);
        trampoline.bestScoreTxt = Text("Best", trampoline.EndPanel.transform);
        Button("Jump/Restart", trampoline.EndPanel.transform, trampoline.Restart);
        Button("Jump/Jump", jump.transform, trampoline.Jump);
        // The trampoline starts inactive, 0.6 ahead on z, and its Animator is kept for the jump
        // script.
        trampoline.playerTrainTrans = Node("Trampoline", null, false, new Vector3(0, 0, 0.6f)).transform;
        trampoline.tranpolineAnim = trampoline.playerTrainTrans.gameObject.AddComponent<Animator>();
        // Separate end points for a successful and a failed jump.
        trampoline.successEndTrans = Node("JumpSuccess", null, true, new Vector3(0, 0.5f, 0.9f)).transform;
        trampoline.failedEndTrans = Node("JumpFail", null, true, new Vector3(0.4f, 0, 0.6f)).transform;
        // Exit runs ExitTrain, hides jump, shows the chooser, then HideTrain.
        Button("Jump/Exit", jump.transform, trampoline.ExitTrain, () => jump.SetActive(false), () => choose.SetActive(true), ui.HideTrain);
        return panel;
    }

    static GameObject Tired(Transform canvas)
    {
        var panel = Panel("Panel_Tired", canvas);
        var tired = panel.AddComponent<UITired>();
        tired.ButtonClip = Clip("ButtonClick");
        tired.TiredContent = Node("Tired", panel.transform);
        tired.TiredText = Text("Message", tired.TiredContent.transform);
        tired.TimeText = Text("Time", tired.TiredContent.transform);
        Button("Tired/Watch", tired.TiredContent.transform, tired.WatchAds);
        // The tired content is shown first, and the happy content starts hidden.
        tired.HappyContent = Node("Happy", panel.transform, false);
        tired.HappyText = Text("Message", tired.HappyContent.transform);
        Button("Tired/Train", tired.HappyContent.transform, tired.StartTrain);
        Button("Tired/Close", panel.transform, tired.Close);
        return panel;
    }

    /// <summary>The selfie scene: the front camera and its photo panel.</summary>
    static void PhotoForward()
    {
        // A root camera at the origin with no rotation.
        SceneCamera(null, Vector3.zero, Vector3.zero);
        Audio();
        var canvas = Canvas();
        // Panel_Camera, with the capture buttons, is shown from the start; Panel_Photo starts
        // hidden.
        var main = Panel("Panel_Camera", canvas, true);
        var photo = Panel("Panel_Photo", canvas);
        var camera = Photo(main, photo, true);
        Button("Photo", main.transform, camera.Photo);
        Button("SwitchCamera", main.transform, camera.ExchangeCamera);
        Button("Info", main.transform, camera.Info);
        // Unlike in ARScene, no background image or sprites are given here.
        var orientation = Node("UIScreenOrientation", null).AddComponent<UIScreenOrientation>();
        orientation.UICanvas = canvas.gameObject.AddComponent<CanvasScaler>();
        orientation.PhotoBoard = camera.texture_pothto.transform;
        orientation.BoardScale = new Vector3(0.6f, 0.6f, 1);
    }
}

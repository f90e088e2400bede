/*
 * Covers the settings panel, hiding the UI, photos in both camera scenes, the orientation layout,
 * and when the pet may speak. Effects outside the game are read from the printed log: banner ads,
 * muted sounds, opened URLs, shares, saves and camera state. The photo test points
 * AGGallery.GalleryRoot at a fresh temp folder, then resets it and deletes the folder in finally.
 */
using System;
using System.IO;
using System.Linq;
using DeadMosquito.AndroidGoodies;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PhotoSettingsTests : GameTest
{
    const string StoreLink = "https://play.google.com/store/apps/details?id=com.example.ar.dragon";

    [Fact]
    public void SettingsToggleTheSoundRateAndShareWhileTheBannerShows()
    {
        PlacePet();
        // Clears the launch output so the banner line comes from opening settings.
        Printed();
        Host.Click("Setting");
        Assert.Matches("ad: banner .+ shown", Printed());
        Host.Click("Setting/Sound");
        // Each GetFloat default differs from the expected value (1 when expecting 0, 0 when
        // expecting 1), so a missing key cannot pass.
        Assert.Equal(0f, PlayerPrefs.GetFloat("GameSoundValue", 1));
        Assert.Equal(0f, AudioManager.Instance.SoundSource.volume);
        Assert.Equal("SoundOff", Find("Setting/Sound").GetComponent<Image>().sprite.name);
        Host.Click("Setting/Sound");
        // The click of the unmuting press still plays muted, so the volume comes back only after
        // that sound.
        Assert.Contains("sound: ButtonClick (muted)", Printed());
        Assert.Equal(1f, PlayerPrefs.GetFloat("GameSoundValue", 0));
        Assert.Equal(1f, AudioManager.Instance.SoundSource.volume);

        Host.Click("Setting/Rate");
        // The trailing newline checks that the printed URL ends at the store link.
        Assert.Contains("open url: " + StoreLink + "\n", Printed());
        Host.Click("Setting/Share");
        Assert.Contains("share: Share to Friends: I found a AR Game,the link is " + StoreLink + " .", Printed());
        Host.Click("Setting/Close");
        Assert.Matches("ad: banner .+ hidden", Printed());
        Assert.Null(Find("Panel_Setting"));
        Assert.NotNull(Find("Panel_Main"));
    }

    [Fact]
    public void HidingTheUILeavesOnlyItsShowButton()
    {
        PlacePet();
        Host.Click("HideUI");
        Assert.Null(Find("Panel_Main"));
        Assert.NotNull(Find("Panel_HideUI"));
        Host.Click("ShowUI");
        Assert.NotNull(Find("Panel_Main"));
        Assert.Null(Find("Panel_HideUI"));
    }

    [Fact]
    public void APhotoIsShownSavedSharedAndClosedAndTheSelfieSceneSwitchesCameras()
    {
        string gallery = Path.Combine(Path.GetTempPath(), "gallery-" + Guid.NewGuid().ToString("N"));
        AGGallery.GalleryRoot = gallery;
        try
        {
            PlacePet();
            Host.Click("Camera");
            // The back camera pauses for the capture and the main panel hides; after 1.1 s the
            // photo panel shows the captured image.
            Host.Click("CameraBehind");
            Assert.Null(Find("Panel_Main"));
            Assert.Null(Find("Panel_Photo"));
            Assert.Contains("camera: Back Camera paused", Printed());
            Host.Wait(1.1f);
            Assert.Equal("Capture", Find("Photo").GetComponent<Image>().sprite.name);
            Host.Click("Photo/Save");
            // Save must write exactly one png anywhere under the gallery, and the log names that
            // file.
            string file = Directory.GetFiles(gallery, "*.png", SearchOption.AllDirectories).Single();
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(file).Take(4));
            Assert.Contains("gallery: saved " + file, Printed());
            Host.Click("Photo/Share");
            Assert.Contains("share: Share to Friends: I found a AR Game", Printed());
            // Delete closes the photo and restarts the back camera; Close does the same after a
            // second capture.
            Host.Click("Photo/Delete");
            Assert.NotNull(Find("Panel_Main"));
            Assert.Null(Find("Panel_Photo"));
            Assert.Contains("camera: Back Camera playing", Printed());
            Host.Click("CameraBehind");
            Host.Wait(1.1f);
            Host.Click("Photo/Close");
            Assert.NotNull(Find("Panel_Main"));
            Assert.Null(Find("Panel_Photo"));

            // The forward camera opens the PhotoForward scene, whose front camera starts on the
            // next frame. SwitchCamera moves to the back camera, and Photo pauses it for the shot.
            Host.Click("CameraForward");
            Assert.Equal("PhotoForward", SceneManager.activeScene);
            Host.Frames(1);
            Assert.Contains("camera: Front Camera playing", Printed());
            Host.Click("SwitchCamera");
            Assert.Contains("camera: Back Camera playing", Printed());
            Host.Click("Photo");
            Assert.Contains("camera: Back Camera paused", Printed());
            Host.Wait(1.1f);
            Assert.NotNull(Find("Panel_Photo"));
        }
        finally
        {
            AGGallery.GalleryRoot = "gallery";
            if (Directory.Exists(gallery)) Directory.Delete(gallery, true);
        }
    }

    [Fact]
    public void TiltingToLandscapeSwapsTheLayoutAndBack()
    {
        PlacePet();
        var scaler = Find("Canvas").GetComponent<CanvasScaler>();
        var board = Find("UIScreenOrientation").GetComponent<UIScreenOrientation>().PhotoBoard;
        var background = Find("Background").GetComponent<Image>();
        // Gravity along x means landscape: an 800 by 480 reference, the board at 0.6, and the
        // landscape background. Gravity down y restores the portrait values.
        Host.Tilt(1, 0, 0);
        Assert.Equal(new Vector2(800, 480), scaler.referenceResolution);
        Assert.Equal(new Vector3(0.6f, 0.6f, 1), board.localScale);
        Assert.Equal("BackgroundLandscape", background.sprite.name);
        Host.Tilt(0, -1, 0);
        Assert.Equal(new Vector2(480, 800), scaler.referenceResolution);
        Assert.Equal(Vector3.one, board.localScale);
        Assert.Equal("BackgroundPortrait", background.sprite.name);
    }

    [Fact]
    public void TouchAndFlyTrainingPlayThePetSoundsAndThePetSpeaksOnlyWhenIdleAndQuiet()
    {
        var pet = PlacePet().GetComponentInChildren<PlayerController>();
        Host.Wait(1);
        // A second after placing, the idle pet may speak; a tap on it roars and blocks speaking.
        Assert.True(pet.IsCanSpeak());
        Printed();
        Host.Tap(540, 1098);
        Host.Frames(1);
        Assert.Contains("sound: PetRoar", Printed());
        Assert.False(pet.IsCanSpeak());
        Host.Wait(1.1f);

        // The speak state keeps IsCanSpeak true, while the listen state or an open feed panel
        // makes it false.
        pet.SetSpeakState(true);
        Assert.True(pet.IsCanSpeak());
        pet.SetSpeakState(false);
        pet.SetListenState(true);
        Assert.False(pet.IsCanSpeak());
        pet.SetListenState(false);
        Host.Click("Feed");
        Host.Wait(1.1f);
        Assert.False(pet.IsCanSpeak());

        Host.Click("Feed/Close");
        Host.Click("Train");
        // Fly training breathes fire: the sound plays and the Fire particles run.
        Host.Click("TrainFly");
        Host.Frames(1);
        Assert.Contains("sound: PetFireBreath", Printed());
        Assert.True(Find("Fire").GetComponent<ParticleSystem>().isPlaying);
    }
}

/*
 * Loads and shows one interstitial and one bottom banner through the Google Mobile Ads plugin, and
 * Awake picks the ad unit IDs from the app identifier. Every load builds a fresh request from
 * CreateAdRequest. ShowInterstitial and ShowBanner fall back to requesting an ad when none is
 * ready, so a first call usually only starts a load. BannerShow records whether the banner is
 * wanted, and the load callback hides a banner that finishes loading while the flag is false.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdsManager : Singleton<AdsManager>
{

    /// <summary>
    /// Only one banner view exists at a time. RequestBanner returns early while this is set, and
    /// DestroyBanner clears it so that a new one can be made.
    /// </summary>
    public BannerView bannerView;

    public InterstitialAd interstitial;
    public bool BannerShow;
    string interstitialUnitId = string.Empty;
    string bannerUnitId = string.Empty;


    // Awake runs as the component is added, before the first ad request
    void Awake()
    {
        #region

        // The ad unit IDs depend on the app identifier, so one build serves every edition. Unknown
        // identifiers fall back to the first edition's IDs. Any request made before Awake runs
        // uses empty IDs.
        if (Application.identifier.CompareTo("com.laugh.ar.dragon") == 0)
        {

            interstitialUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/INTERSTITIAL_ID_1";
            bannerUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/BANNER_ID_1";

        }
        else if (Application.identifier.CompareTo("com.sample.ar.cat") == 0)
        {

            interstitialUnitId = "ca-app-pub-YYYYYYYYYYYYYYYY/INTERSTITIAL_ID_2";
            bannerUnitId = "ca-app-pub-YYYYYYYYYYYYYYYY/BANNER_ID_2";


        }
        else if (Application.identifier.CompareTo("com.laugh.ar.dogs") == 0)
        {

            interstitialUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/INTERSTITIAL_ID_3";
            bannerUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/BANNER_ID_3";

        }
        else if (Application.identifier.CompareTo("com.laugh.ar.cheetah") == 0)
        {

            interstitialUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/INTERSTITIAL_ID_3";
            bannerUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/BANNER_ID_3";

        }
        else
        {
            interstitialUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/INTERSTITIAL_ID_1";
            bannerUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/BANNER_ID_1";

        }

        #endregion

    }

    #region

    /// <summary>
    /// Destroying first releases the previous ad, even one still loading, so repeated calls restart
    /// the load and never stack instances.
    /// </summary>
    public void RequestInterstitial()
    {
        // Clean up interstitial ad before creating a new one.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        // Create an interstitial.
        interstitial = new InterstitialAd(interstitialUnitId);
        // Load an interstitial ad.
        interstitial.LoadAd(CreateAdRequest());
    }


    // Returns an ad request with custom ad targeting.
    private AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder()
            .AddTestDevice(AdRequest.TestDeviceSimulator)
            .AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
            .AddKeyword("game")
            .SetGender(Gender.Unknown)
            .SetBirthday(new System.DateTime(1985, 1, 1))
            .TagForChildDirectedTreatment(false)
            .AddExtra("color_bg", "9B30FF")
            .Build();
    }


    /// <summary>
    /// An ad that is not yet loaded is thrown away and requested again here, so the caller must
    /// call again later to show it. Nothing in this class shows the ad when loading completes.
    /// </summary>
    public void ShowInterstitial()
    {
        if (interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();

        }
        else
        {
            RequestInterstitial();
        }
    }


    public void DestroyInterstitial()
    {
        if (interstitial != null)
        {
            interstitial.Destroy();
            // Clearing the field makes IsInterstitialReady false and lets ShowInterstitial start a
            // fresh request.
            interstitial = null;
        }
    }

    public bool IsInterstitialReady
    {
        get { return interstitial != null && interstitial.IsLoaded(); }
    }

    public void RequestBanner()
    {

        if (bannerView != null)
        {
            return;
        }
        bannerView = new BannerView(bannerUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        bannerView.OnAdLoaded += HandleAdLoaded;
        bannerView.LoadAd(CreateAdRequest());



    }

    /// <summary>
    /// Runs when the banner load completes. If HideBanner or DestroyBanner cleared the flag, or
    /// ShowBanner was never called, the banner is hidden.
    /// </summary>
    public void HandleAdLoaded(object sender, System.EventArgs args)
    {
        if (!BannerShow)
        {
            HideBanner();
        }
    }
    public void ShowBanner()
    {
        BannerShow = true;
        if (bannerView != null)
        {
            bannerView.Show();


        }
        else
        {
            // The flag is already true, so HandleAdLoaded leaves this new banner visible when it
            // loads.
            RequestBanner();
        }

    }

    public void DestroyBanner()
    {
        BannerShow = false;
        if (bannerView != null)
        {
            bannerView.Destroy();
            bannerView = null;
        }

    }

    /// 隐藏banner广告.
    public void HideBanner()
    {
        BannerShow = false;

        if (bannerView != null)

            bannerView.Hide();
    }

    #endregion
}

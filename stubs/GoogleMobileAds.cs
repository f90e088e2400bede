// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api), an ad service that is not rebuilt.
// It behaves as the SDK's test mode: a requested ad loads on the next frame; a banner shows once
// loaded; what is shown or hidden is printed.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// A destroyed banner or interstitial ignores a load that finishes after it was destroyed.
    /// </summary>
    public enum Gender { Unknown }
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        public class Builder
        {
            /// <summary>
            /// These builder methods ignore their arguments in this stub, unlike the SDK, whose
            /// request carries them.
            /// </summary>
            public Builder AddTestDevice(string deviceId) { return this; }
            public Builder AddKeyword(string keyword) { return this; }
            public Builder SetGender(Gender gender) { return this; }
            public Builder SetBirthday(DateTime birthday) { return this; }
            public Builder TagForChildDirectedTreatment(bool tag) { return this; }
            public Builder AddExtra(string key, string value) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        readonly string unitId;
        bool destroyed;
        public event EventHandler<EventArgs> OnAdLoaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { unitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            Engine.Later(() =>
            {
                if (destroyed) return;
                Show();
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Show() { Console.WriteLine("ad: banner " + unitId + " shown"); }
        public void Hide() { Console.WriteLine("ad: banner " + unitId + " hidden"); }
        public void Destroy() { destroyed = true; Console.WriteLine("ad: banner " + unitId + " destroyed"); }
    }

    public class InterstitialAd
    {
        readonly string unitId;
        bool loaded, destroyed;

        public InterstitialAd(string adUnitId) { unitId = adUnitId; }
        public void LoadAd(AdRequest request) { Engine.Later(() => loaded = !destroyed); }
        public bool IsLoaded() { return loaded; }
        public void Show() { if (loaded) Console.WriteLine("ad: interstitial " + unitId + " shown"); }
        public void Destroy() { destroyed = true; loaded = false; }
    }
}

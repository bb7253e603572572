/*
 * Wraps a single top-anchored Google Mobile Ads banner. Start picks an ad unit id from
 * AppConfig.Env, creates the banner and subscribes its callbacks. Load requests an ad, and the
 * load callbacks show the banner and forward success or failure to the inspector-assigned
 * UnityEvents. Show, Hide and the quit-time Destroy act only when a banner exists.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using GoogleMobileAds.Api;

public class AdUnit : MonoBehaviour
{
    public AppConfig AppConfig;

    public UnityEvent OnAdLoaded;
    public UnityEvent OnAdFailedToLoad;

    BannerView adview;

    void Start()
    {
        var adUnitId = string.Empty;
        if (AppConfig.Env == "test")
        {
            adUnitId = "ca-app-pub-3940256099942544/6300978111";
        }
        else if (AppConfig.Env == "prod")
        {
            adUnitId = "YOUR_AD_UNIT_ID";
        }

        adview = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);
        adview.OnAdLoaded += HandleOnAdLoaded;
        adview.OnAdClosed += HandleOnAdClosed;
        adview.OnAdFailedToLoad += HandleFailedToLoad;
    }

    void OnApplicationQuit()
    {
        if (adview != null)
        {
            adview.Destroy();
        }
    }

    public void Load()
    {
        // Without a banner, Load still raises OnAdLoaded at once, so code waiting on that event
        // carries on as if an ad had loaded.
        if (adview != null)
        {
            var request = new AdRequest.Builder().Build();
            adview.LoadAd(request);
        }
        else
        {
            OnAdLoaded.Invoke();
        }
    }

    public void Show()
    {
        if (adview != null)
        {
            adview.Show();
        }
    }

    public void Hide()
    {
        if (adview != null)
        {
            adview.Hide();
        }
    }

    void HandleOnAdLoaded(object sender, EventArgs args)
    {
        // The banner is shown before OnAdLoaded fires, so listeners see it already visible.
        adview.Show();
        OnAdLoaded.Invoke();
    }

    void HandleOnAdClosed(object sender, EventArgs args)
    {

    }

    void HandleFailedToLoad(object sender, EventArgs args)
    {
        OnAdFailedToLoad.Invoke();
    }
}

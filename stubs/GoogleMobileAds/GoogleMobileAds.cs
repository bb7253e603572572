// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): no network and no ads shown; a banner "loads" for a well-formed ad unit id and fails otherwise.
using System;
using System.Text.RegularExpressions;

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class BannerView
    {
        static readonly Regex WellFormedId = new Regex(@"^ca-app-pub-\d{16}/\d{10}$");

        bool shown;

        public event EventHandler<EventArgs> OnAdLoaded;
        // Never raised: with no ad shown, nobody opens and closes one.
#pragma warning disable CS0067
        public event EventHandler<EventArgs> OnAdClosed;
#pragma warning restore CS0067
        public event EventHandler<EventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            AdUnitId = adUnitId;
        }

        public string AdUnitId { get; }
        public bool IsLoaded { get; private set; }
        public bool IsDestroyed { get; private set; }

        // A banner is on screen once it is loaded and shown, until hidden or destroyed.
        public bool IsShowing
        {
            get { return shown && IsLoaded && !IsDestroyed; }
        }

        public void LoadAd(AdRequest request)
        {
            if (IsDestroyed)
            {
                return;
            }
            IsLoaded = AdUnitId != null && WellFormedId.IsMatch(AdUnitId);
            if (IsLoaded)
            {
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                OnAdFailedToLoad?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Show()
        {
            shown = true;
        }

        public void Hide()
        {
            shown = false;
        }

        public void Destroy()
        {
            IsDestroyed = true;
        }
    }
}

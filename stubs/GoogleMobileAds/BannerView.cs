// Stand-in for the mobile ad service (GoogleMobileAds.Api). No ad server is asked: loading raises
// AdLoaded for a blank banner, and Show and Hide set whether it shows, for the start to print.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        /// <summary>Whether any banner shows now.</summary>
        public static bool AnyShown { get; private set; }

        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

        public BannerView(string adUnitId, AdSize size, AdPosition position) { }

        public void LoadAd(AdRequest request) => AdLoaded?.Invoke(this, EventArgs.Empty);
        public void Show() => AnyShown = true;
        public void Hide() => AnyShown = false;
    }
}

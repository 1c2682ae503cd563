// Stand-in for the Google Mobile Ads SDK (an ad service): the argument types that
// src/GoogleMobileAds/Common names. No ad is ever requested or shown.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }
}

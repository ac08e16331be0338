using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Event data passed when an ad request fails to load.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the error message associated with the failed ad load.
        /// </summary>
        public string Message { get; set; }
    }
}

using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Event data describing a granted reward: item type and amount.
    /// </summary>
    public class Reward : EventArgs
    {
        /// <summary>
        /// Gets or sets the virtual reward item type.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the virtual reward item amount.
        /// </summary>
        public double Amount { get; set; }
    }
}

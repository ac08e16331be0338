/*
 * Base for mediation extras: holds a string-to-string map, and subclasses name the Android and iOS
 * builder classes that use it.
 */
using System.Collections.Generic;

namespace GoogleMobileAds.Api.Mediation
{
    public abstract class MediationExtras
    {
        public MediationExtras()
        {
            // The map starts empty, so it is non-null after construction.
            Extras = new Dictionary<string, string>();
        }

        /// <summary>
        /// Gets extras.
        /// </summary>
        /// <value>The extras.</value>
        public Dictionary<string, string> Extras { get; protected set; }
        public abstract string AndroidMediationExtraBuilderClassName { get; }
        public abstract string IOSMediationExtraBuilderClassName { get; }
    }
}

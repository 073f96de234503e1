/*
 * Exception carrying a fixed message that the current platform is inactive.
 */
using System;

namespace AlreNor.Services.ExternalServices.Ads
{
    public class InactivePlatformException:Exception
    {
        public InactivePlatformException () : base("THE CURRENT PLATFORM IS NOT ACTIVE") { }
    }
}

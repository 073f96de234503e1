/*
 * Exception that AdsCenter's load methods throw when no ad provider exists.
 */
using System;

namespace AlreNor.Services.ExternalServices.Ads
{
    public class ProviderNotSetupException:Exception
    {
        public ProviderNotSetupException() : base("YOU DO NOT SETUP ANY PROVIDER, DON'T TRY TO USE SOMETHING THAT DOESN'T EXIST. IT'S BAD") { }
    }
}

namespace AlreNor.Services.ExternalServices.Ads
{
    /// <summary>
    /// Where in the game an ad is shown; its name is sent as the ad's location.
    /// </summary>
    public enum AD_LOCATION
    {
        END_GAMES
    }
}

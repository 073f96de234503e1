namespace AlreNor.Services.Security
{
    /// <summary>
    /// The actions an ActionToken can vouch for; the name is what the token carries.
    /// </summary>
    public enum ACTION_ID
    {
        DISPLAY_REWARDED
    }
}

namespace AlreNor.Hub
{
    /// <summary>
    /// The hub scene to open. Portrait comes first, so an unset choice is Portrait.
    /// </summary>
    public enum HUB_CHOOSED
    {
        Portrait,
        Landscape
    }
}

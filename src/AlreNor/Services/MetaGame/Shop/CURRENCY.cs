namespace AlreNor.Services.MetaGame.Shop
{
    /// <summary>
    /// What a price can be paid with.
    /// </summary>
    public enum CURRENCY
    {
        COINS,
        PREMIUM,
        SOFT,
        IAP
    }
}

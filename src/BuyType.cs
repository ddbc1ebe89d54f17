/// <summary>
/// What a chapter is unlocked with: coinPrice for COIN, price for JEWEL.
/// </summary>
public enum BuyType
{
    COIN,
    JEWEL
}

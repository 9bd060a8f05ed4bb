/// <summary>
/// How a flag is unlocked.
/// </summary>
public enum EFlagPriceType
{
    ISLAND
}

/// <summary>
/// The currencies kept in the profile.
/// </summary>
public enum EMonenyType
{
    gold,
    fish,
    wood,
    iron,
    diamond
}

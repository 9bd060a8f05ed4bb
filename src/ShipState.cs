/// <summary>
/// What a fleet is doing: sailing in formation or fighting.
/// </summary>
public enum ShipState
{
    Follow,
    Combat
}

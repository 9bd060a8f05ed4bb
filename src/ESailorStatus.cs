/// <summary>
/// A crew member's status; on call is the only one the game sets.
/// </summary>
public enum ESailorStatus
{
    OnCall
}

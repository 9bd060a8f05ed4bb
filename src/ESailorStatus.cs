/// <summary>
/// Whether a crew member is waiting on board or away.
/// </summary>
public enum ESailorStatus
{
    OnCall
}

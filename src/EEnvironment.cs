/// <summary>
/// Environment zone kinds at sea.
/// </summary>
public enum EEnvironment
{
    Fog,
    Bush,
    Sunken
}

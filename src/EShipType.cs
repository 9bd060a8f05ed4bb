/// <summary>
/// Ship kinds. Main is the flagship; END marks "no type". The cloud sync loops over values 1 to 13.
/// </summary>
public enum EShipType
{
    Main = 1,
    Normal,
    Rapid,
    Cannon,
    Gas,
    Guide,
    Multi,
    SuicideBomb,
    Elite,
    END
}

/// <summary>
/// Model tiers of the flagship; a tier covers 100 ship levels.
/// </summary>
public enum EShipMain
{
    LEVEL_01 = 1,
    LEVEL_02,
    LEVEL_03,
    LEVEL_04,
    LEVEL_05,
    LEVEL_06,
    LEVEL_07,
    LEVEL_08,
    LEVEL_09,
    LEVEL_10
}

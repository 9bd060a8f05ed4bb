/// <summary>
/// One row of the ShipSheetData sheet.
/// </summary>
[System.Serializable]
public class ShipSheetDataData
{
    public EShipType type;
    public int level;
    public int health;
    public int attack;
}

using System;

/// <summary>
/// Fixed stats of a ship type. Health and attack by level come from the ship sheet.
/// </summary>
[Serializable]
public class ShipBaseData
{
    public EShipType type;
    // Fleet slots the ship takes when it sails.
    public int useCount;
    // Cleared islands needed before the ship is unlocked.
    public int unlockIslandCount;
    public float acceleration;
    public float maxSpeed;
    // Degrees per second.
    public float rotationSpeed;
    public float fireRange;
    // Seconds between shots of one cannon.
    public float coolTime;
}

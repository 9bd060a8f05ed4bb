using UnityEngine;

/// <summary>
/// Makes enemy ships and the player's escorts from their prefabs.
/// </summary>
public class ShipGenerator : MonoBehaviour
{
    public static ShipGenerator Instance;

    [SerializeField]
    private GameObject enemyShipSrc;
    [SerializeField]
    private GameObject subShipSrc;

    private void Awake()
    {
        Instance = this;
    }

    public void SpawnEnemy(Vector3 pos, Quaternion rot, out ShipBase ship)
    {
        ship = Instantiate(enemyShipSrc, pos, rot).GetComponent<ShipBase>();
    }

    /// <summary>
    /// An escort that keeps offset, in the target ship's frame, from the target.
    /// </summary>
    public ShipSubController SpawnSubShip(Vector3 pos, Quaternion rot, ShipBase target, Vector3 offset)
    {
        ShipSubController subShip = Instantiate(subShipSrc, pos, rot).GetComponent<ShipSubController>();
        subShip.targetTrans = target.transform;
        subShip.offset = offset;
        return subShip;
    }
}

/*
 * Steers a player escort toward a slot given by the stored offset in the flagship's frame. It
 * eases its push as it nears the slot and matches the flagship's heading once within one unit.
 * ShipGenerator sets targetTrans and offset. isFollowPause or a missing target stops steering, and
 * ShipBase then holds the last target angle. On destruction, the escort removes itself from the
 * player controller's escort list.
 */
using UnityEngine;

/// <summary>
/// A player's escort: keeps its formation offset from the flagship unless following is paused.
/// </summary>
[RequireComponent(typeof(ShipBase))]
public class ShipSubController : MonoBehaviour
{
    [HideInInspector] public ShipBase myShip;
    [HideInInspector] public Transform targetTrans;
    [HideInInspector] public Vector3 offset;
    [HideInInspector] public bool isFollowPause;

    private void Awake()
    {
        myShip = GetComponent<ShipBase>();
    }

    public void SetBaseData(ShipBaseData data)
    {
        myShip.SetBaseData(data);
    }

    public void SetState(ShipState state)
    {
        myShip.SetState(state);
    }

    private void FixedUpdate()
    {
        if (isFollowPause || targetTrans == null)
        {
            return;
        }
        // TransformVector applies rotation and scale, so an offset of (0, 0, -8) puts the slot 8
        // units behind the flagship, times the flagship's scale.
        Vector3 goal = targetTrans.TransformVector(offset) + targetTrans.position;
        Vector3 toward = goal - transform.position;
        toward.y = 0f;
        float distance = toward.magnitude;
        if (distance > 1f)
        {
            myShip.SetTargetAngle(myMathf.GetAngleForward(toward));
            // Full push far from the slot, easing off within 10 units.
            myShip.Acceleration(myShip.acceleration * Mathf.Clamp01(distance / 10f));
        }
        else
        {
            myShip.SetTargetAngle(myMathf.GetAngleForward(targetTrans.forward));
        }
    }

    private void OnDestroy()
    {
        if (GameManager.Instance != null && GameManager.Instance.playerShipController != null)
        {
            GameManager.Instance.playerShipController.subShipList.Remove(this);
        }
    }
}

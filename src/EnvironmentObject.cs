/*
 * Moves a zone forward at a fixed speed each frame and tests whether the player's flagship is
 * within its radius. Only changes in that test reach the ship, as one enter or exit call chosen by
 * the zone's type. After lifeTime seconds the zone exits any ship inside, hides itself and calls
 * InactiveAction.
 */
using System;
using UnityEngine;

/// <summary>
/// A drifting weather zone (fog, bushes or sunken rocks). While the player's flagship is within
/// its radius the ship is told it is inside; when its time is up it hides and runs InactiveAction.
/// </summary>
public class EnvironmentObject : MonoBehaviour
{
    public Action InactiveAction;

    [SerializeField]
    private EEnvironment environmentType;
    [SerializeField]
    private float speed = 4f;
    [SerializeField]
    private float lifeTime = 100f;
    [SerializeField]
    private float radius = 30f;

    private float time;
    private ShipController insideShip;

    private void OnEnable()
    {
        // The timer restarts on each enable, so a reactivated zone gets its full lifeTime again.
        time = 0f;
    }

    private void Update()
    {
        transform.position += transform.forward * speed * Time.deltaTime;
        ShipBase player = GameManager.Instance.playerShip;
        // Squared lengths are compared, so no square root is taken; a radius of 30 tests against
        // 900.
        bool inside = player != null && (player.transform.position - transform.position).sqrMagnitude <= radius * radius;
        SetInside(inside ? GameManager.Instance.playerShipController : null);

        time += Time.deltaTime;
        if (time >= lifeTime)
        {
            // The ship is let out before the object is hidden, because a hidden zone runs no
            // Update that could call the exit later.
            SetInside(null);
            gameObject.SetActive(false);
            if (InactiveAction != null)
            {
                InactiveAction();
            }
        }
    }

    private void SetInside(ShipController ship)
    {
        // Without this guard the ship would get an enter call on every frame it stays inside.
        if (ship == insideShip)
        {
            return;
        }
        if (insideShip != null)
        {
            switch (environmentType)
            {
                case EEnvironment.Fog: insideShip.ExitFog(); break;
                case EEnvironment.Bush: insideShip.ExitBush(); break;
                case EEnvironment.Sunken: insideShip.ExitSunken(); break;
            }
        }
        // The old ship is exited before the new one is stored and entered.
        insideShip = ship;
        if (insideShip != null)
        {
            switch (environmentType)
            {
                case EEnvironment.Fog: insideShip.EnterFog(); break;
                case EEnvironment.Bush: insideShip.EnterBush(); break;
                case EEnvironment.Sunken: insideShip.EnterSunken(); break;
            }
        }
    }
}

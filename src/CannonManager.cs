using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A cannon on a ship model. In combat it fires at the nearest target in its range; a cannonball
/// from the "CannonBall" pool flies to the target and deals the hit on arrival.
/// </summary>
public class CannonManager : MonoBehaviour
{
    [SerializeField]
    private float ballFlightTime = 0.3f;

    private ShipBase myShip;
    private float fireRange;
    private float coolTimer;
    private List<GameObject> ballsInFlight = new List<GameObject>();

    private void Awake()
    {
        myShip = GetComponentInParent<ShipBase>();
    }

    private void Start()
    {
        if (fireRange <= 0f)
        {
            GenerateFireRange();
        }
    }

    /// <summary>
    /// A sinking ship's balls in flight go back to the pool, since their flight stops with it.
    /// </summary>
    private void OnDisable()
    {
        foreach (GameObject ball in ballsInFlight)
        {
            if (ball != null)
            {
                ball.SetActive(false);
            }
        }
        ballsInFlight.Clear();
    }

    public void GenerateFireRange()
    {
        if (myShip != null && myShip.BaseData != null)
        {
            fireRange = myShip.BaseData.fireRange;
        }
    }

    /// <summary>
    /// Damage from the ship's attack and DamageFactor; the player's side adds the flag and crew
    /// attack bonuses, in percent.
    /// </summary>
    private int Damage
    {
        get
        {
            float damage = myShip.Attack * myShip.DamageFactor;
            if (myShip.LayerType == ELayerType.Player)
            {
                damage *= 1f + (FlagManager.Instance.AbilityAttack + MyInventoryDataManager.Instance.AbilityAttack) / 100f;
            }
            return (int)damage;
        }
    }

    /// <summary>
    /// Seconds between shots; the player's side is faster by the flag and crew cooldown bonuses.
    /// </summary>
    private float CoolTime
    {
        get
        {
            float coolTime = myShip.BaseData.coolTime;
            if (myShip.LayerType == ELayerType.Player)
            {
                coolTime *= Mathf.Max(0.1f, 1f - (FlagManager.Instance.AbilityCoolTime + MyInventoryDataManager.Instance.AbilityCoolTime) / 100f);
            }
            return coolTime;
        }
    }

    private void FixedUpdate()
    {
        if (myShip == null || myShip.BaseData == null)
        {
            return;
        }
        coolTimer -= Time.fixedDeltaTime;
        if (myShip.State != ShipState.Combat || coolTimer > 0f)
        {
            return;
        }
        Health target = null;
        float nearest = fireRange * fireRange;
        foreach (Health health in myShip.targetFinder.HealthList)
        {
            if (health == null || health.HP <= 0)
                continue;
            float sqr = (health.transform.position - transform.position).sqrMagnitude;
            if (sqr <= nearest)
            {
                nearest = sqr;
                target = health;
            }
        }
        if (target == null)
        {
            return;
        }
        coolTimer = CoolTime;
        StartCoroutine(Fire(target, Damage));
    }

    private IEnumerator Fire(Health target, int damage)
    {
        GameObject ball;
        ObjectPoolManager.TryGetNextObject("CannonBall", transform.position, Quaternion.identity, out ball);
        ballsInFlight.Add(ball);
        Vector3 from = transform.position;
        float time = 0f;
        while (time < ballFlightTime && target != null)
        {
            time += Time.deltaTime;
            if (ball != null)
            {
                ball.transform.position = Vector3.Lerp(from, target.transform.position, time / ballFlightTime);
            }
            yield return null;
        }
        if (ball != null)
        {
            ball.SetActive(false);
        }
        ballsInFlight.Remove(ball);
        if (target != null)
        {
            target.Hit(damage);
        }
    }
}

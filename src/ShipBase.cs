using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ship of either side: stats from its base data and level, its model and health bar, steering
/// toward a heading and pushing its rigidbody forward.
/// </summary>
[RequireComponent(typeof(Health))]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(TargetFinder))]
public class ShipBase : MonoBehaviour
{
    /// <summary>
    /// Every ship afloat, of both sides.
    /// </summary>
    public static List<ShipBase> ShipList = new List<ShipBase>();

    [HideInInspector] public new Transform transform;
    [HideInInspector] public Rigidbody rigidbody;
    [HideInInspector] public Health myHealth;
    [HideInInspector] public TargetFinder targetFinder;

    [HideInInspector] public float acceleration;
    [HideInInspector] public float followingWindFactor = 1f;
    [HideInInspector] public bool isMove;
    [HideInInspector] public float DamageFactor = 1f;

    public Action beforeDestroyAction;

    public ShipBaseData BaseData { get; private set; }
    public int Level { get; private set; }
    public int Attack { get; private set; }
    public ShipState State { get; private set; }
    public ELayerType LayerType { get; private set; }

    private MyShipInventory invenShipData;
    /// <summary>
    /// The inventory record of a player's escort; setting it registers the spawned escort.
    /// </summary>
    public MyShipInventory InvenShipData
    {
        get { return invenShipData; }
        set
        {
            invenShipData = value;
            MyInventoryDataManager.Instance.AddSubShip(this);
        }
    }

    private GameObject model;
    private HpBar hpBar;
    private float targetAngle;
    private bool isDestroyed;

    private void Awake()
    {
        transform = GetComponent<Transform>();
        rigidbody = GetComponent<Rigidbody>();
        myHealth = GetComponent<Health>();
        targetFinder = GetComponent<TargetFinder>();
        targetAngle = myMathf.GetAngleForward(transform.forward);
        myHealth.AddDieAction(() => ShipDestroy(true));
        myHealth.AddHitAction(RefreshHpBar);
        myHealth.AddHpSetAction(RefreshHpBar);
    }

    private void OnEnable()
    {
        ShipList.Add(this);
    }

    private void OnDisable()
    {
        ShipList.Remove(this);
    }

    /// <summary>
    /// Every removed ship takes its health bar with it.
    /// </summary>
    private void OnDestroy()
    {
        if (hpBar != null)
        {
            Destroy(hpBar.gameObject);
        }
    }

    public void SetBaseData(ShipBaseData data)
    {
        BaseData = data;
        acceleration = data.acceleration;
    }

    /// <summary>
    /// Health and attack from the ship sheet; enemies get the crew's health-down factor.
    /// </summary>
    public void SetLevel(int level)
    {
        Level = level;
        ShipSheetDataData sheet = ShipDataManager.Instance.GetShipSheetData(BaseData.type, level);
        int hpMax = sheet.health;
        if (LayerType == ELayerType.Enemy)
        {
            hpMax = (int)(hpMax * EnemySpawnManager.Instance.EnemyHealthFactor);
        }
        Attack = sheet.attack;
        myHealth.SetHealthPoint(hpMax, hpMax);
    }

    /// <summary>
    /// Replaces the model and takes a health bar of that side. The flagship's bar is the big one.
    /// </summary>
    public void SpawnShipModel(GameObject modelSrc, ELayerType type)
    {
        if (model != null)
        {
            Destroy(model);
        }
        LayerType = type;
        gameObject.layer = LayerMask.NameToLayer(type.ToString());
        model = Instantiate(modelSrc, transform);
        model.transform.localPosition = Vector3.zero;
        model.transform.localRotation = Quaternion.identity;

        if (hpBar == null)
        {
            hpBar = HpBarManager.Instance.Generate(type, GetComponent<ShipController>() != null);
        }
        RefreshHpBar();
    }

    public void SetState(ShipState state)
    {
        State = state;
    }

    /// <summary>
    /// Heading in degrees from +x toward +z (see myMathf.GetAngleForward).
    /// </summary>
    public void SetTargetAngle(float angle)
    {
        targetAngle = angle;
    }

    /// <summary>
    /// Pushes the ship forward for one physics step. The player's side gets the flag and crew
    /// acceleration bonuses, in percent.
    /// </summary>
    public void Acceleration(float power)
    {
        if (LayerType == ELayerType.Player)
        {
            power *= 1f + (FlagManager.Instance.AbilityAcceleration + MyInventoryDataManager.Instance.AbilityAcceleration) / 100f;
        }
        rigidbody.AddForce(transform.forward * power * followingWindFactor, ForceMode.Acceleration);
        float maxSpeed = BaseData.maxSpeed * followingWindFactor;
        if (rigidbody.velocity.magnitude > maxSpeed)
        {
            rigidbody.velocity = rigidbody.velocity.normalized * maxSpeed;
        }
    }

    /// <summary>
    /// Stops turning: the current heading becomes the target.
    /// </summary>
    public void Reset()
    {
        targetAngle = myMathf.GetAngleForward(transform.forward);
        rigidbody.angularVelocity = Vector3.zero;
    }

    private void FixedUpdate()
    {
        if (BaseData == null)
        {
            return;
        }
        float rotationSpeed = BaseData.rotationSpeed;
        if (LayerType == ELayerType.Player)
        {
            rotationSpeed *= 1f + (FlagManager.Instance.AbilityRotation + MyInventoryDataManager.Instance.AbilityRotation) / 100f;
        }
        // Unity's yaw for a heading measured from +x toward +z is 90 - angle.
        float yaw = Mathf.MoveTowardsAngle(transform.eulerAngles.y, 90f - targetAngle, rotationSpeed * Time.fixedDeltaTime);
        transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        // Water keeps a ship going where its bow points.
        Vector3 velocity = rigidbody.velocity;
        velocity.y = 0f;
        rigidbody.velocity = transform.forward * velocity.magnitude;
    }

    private void LateUpdate()
    {
        if (hpBar != null)
        {
            hpBar.SetPosition(transform.position);
        }
    }

    private void RefreshHpBar()
    {
        if (hpBar != null)
        {
            hpBar.SetGauge(myHealth.HpRatio);
        }
    }

    /// <summary>
    /// Removes the ship. isKilled is true when it was sunk in battle, which counts an enemy kill.
    /// </summary>
    public void ShipDestroy(bool isKilled)
    {
        if (isDestroyed)
        {
            return;
        }
        isDestroyed = true;
        if (beforeDestroyAction != null)
        {
            beforeDestroyAction();
        }
        if (LayerType == ELayerType.Enemy)
        {
            EnemySpawnManager.Instance.RemoveEnemyList(this);
            if (isKilled)
            {
                PlayerInfo.Instance.myData.enemyKillCount++;
                PlayerInfo.Instance.SaveData();
            }
        }
        ShipList.Remove(this);
        Destroy(gameObject);
    }
}

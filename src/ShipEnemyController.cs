/*
 * Drives an enemy ship each physics step. While the player is at sea, it heads for the player's
 * flagship and accelerates only until it is within 70% of its fire range. It switches ShipBase
 * between Combat and Follow by whether TargetFinder sees targets. After the delay given to
 * StartGoBackStartPositionCoroutine, the leader and each escort it spawned sail back to where each
 * appeared and remove themselves within 5 units. Escorts are spawned through ShipGenerator and
 * kept in a list so the go-back order reaches them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An enemy ship: chases the player and fights in range; once told to go back, it sails to where
/// it appeared and leaves. A leader's escorts go back with it.
/// </summary>
[RequireComponent(typeof(ShipBase))]
public class ShipEnemyController : MonoBehaviour
{
    /// <summary>
    /// Counts every escort this leader has spawned, across calls; it picks each new escort's side
    /// and row.
    /// </summary>
    [HideInInspector] public int listNum;

    private ShipBase myShip;
    private Vector3 startPosition;
    private bool isGoBack;
    private Coroutine goBackCoroutine;
    private List<ShipEnemyController> subShipList = new List<ShipEnemyController>();

    private void Awake()
    {
        myShip = GetComponent<ShipBase>();
    }

    private void Start()
    {
        // Recorded on the ship's first frame, after it has been placed, as the point it returns
        // to.
        startPosition = transform.position;
    }

    /// <summary>
    /// Escorts at the leader's model tier, placed behind it in turn to the left and right.
    /// </summary>
    public void SpawnSubShip(int count, EShipType type, Action<ShipBase> spawnAction)
    {
        // Levels 0 to 99 give tier 1, level 250 gives tier 3, and 900 and above clamp to 10.
        int tier = Mathf.Clamp(myShip.Level / 100 + 1, 1, 10);
        for (int i = 0; i < count; i++)
        {
            listNum++;
            float side = listNum % 2 == 0 ? 1f : -1f;
            // (listNum + 1) / 2 is integer division, at 8 units per row and to the side. listNum 1
            // goes one row back on the left, 2 one row back on the right, and 3 two rows back on
            // the left.
            Vector3 pos = transform.position - transform.forward * 8f * ((listNum + 1) / 2) + transform.right * 8f * side;
            ShipBase ship;
            ShipGenerator.Instance.SpawnEnemy(pos, transform.rotation, out ship);
            ShipSubData subData = ShipDataManager.Instance.GetSubShipData(type, (EShipSub)tier);
            // When the tier has no row or no model, the escort uses the tier-1 models.
            if (subData == null || subData.modelSrc == null)
                subData = ShipDataManager.Instance.GetSubShipData(type, EShipSub.LEVEL_01);
            ship.SpawnShipModel(subData.enemyModelSrc != null ? subData.enemyModelSrc : subData.modelSrc, ELayerType.Enemy);
            ship.SetBaseData(ShipDataManager.Instance.GetShipBaseData(type));
            // This entry is what GoBackStartPosition later flags.
            subShipList.Add(ship.GetComponent<ShipEnemyController>());
            spawnAction(ship);
        }
    }

    public void StartGoBackStartPositionCoroutine(float delay)
    {
        if (goBackCoroutine != null)
        {
            // Restarting drops any pending wait, so only the newest delay counts.
            StopCoroutine(goBackCoroutine);
        }
        goBackCoroutine = StartCoroutine(GoBackStartPosition(delay));
    }

    private IEnumerator GoBackStartPosition(float delay)
    {
        yield return new WaitForSeconds(delay);
        isGoBack = true;
        foreach (ShipEnemyController sub in subShipList)
        {
            // Escorts already destroyed compare equal to null under Unity's ==, so they are
            // skipped.
            if (sub != null)
            {
                sub.isGoBack = true;
            }
        }
    }

    private void FixedUpdate()
    {
        if (myShip.BaseData == null)
        {
            // Nothing happens until SetBaseData has run.
            return;
        }
        Vector3 goal;
        ShipBase player = GameManager.Instance.playerShip;
        if (isGoBack)
        {
            goal = startPosition;
            // The squared distance 25 means within 5 units. The ship then leaves without counting
            // as a kill.
            if ((goal - transform.position).sqrMagnitude < 25f)
            {
                myShip.ShipDestroy(false);
                return;
            }
        }
        else if (player != null && !GameManager.Instance.IsInIsland)
        {
            goal = player.transform.position;
        }
        else
        {
            // With no goal, the ship stops accelerating, and ShipBase keeps turning it toward its
            // last target angle.
            myShip.SetState(ShipState.Follow);
            return;
        }

        myShip.SetState(myShip.targetFinder.HealthList.Count > 0 ? ShipState.Combat : ShipState.Follow);
        Vector3 toward = goal - transform.position;
        toward.y = 0f;
        myShip.SetTargetAngle(myMathf.GetAngleForward(toward));
        // A chaser holds off at most of its fire range; a ship going back sails on.
        if (isGoBack || toward.magnitude > myShip.BaseData.fireRange * 0.7f)
        {
            myShip.Acceleration(myShip.acceleration);
        }
    }
}

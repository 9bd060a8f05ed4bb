/*
 * Spawns enemy ships around the player and keeps the registry of live enemies. Start launches a
 * coroutine that waits for the player ship and then sends a wave every 34 seconds of active play,
 * the first one 5 seconds in. Wave size comes from the player's main ship level data, and ship
 * types come from cumulative percentage bands. Ships are placed ahead of the player and registered
 * through AddEnemyList. RemoveEnemyList undoes that registration, while Spawn registers only the
 * Health. isSpawnPause starts true, so waves wait until another component clears it; ghost and
 * tutorial spawns are separate entry points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawnManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake; if several instances wake, the last one is kept.
	/// </summary>
	public static EnemySpawnManager Instance;
	[SerializeField]
	private GameObject ghostParticleSrc;

	[SerializeField]
	private GameObject ghostHandSrc;

	/// <summary>
	/// Mask for the "Island" layer, set in Start and used by the raycast in SpawnEnemyModel.
	/// </summary>
	private int islandLayer;

	/// <summary>
	/// Health of every registered enemy, including ships from Spawn that are never put in
	/// spawnEnemyList.
	/// </summary>
	public List<Health> allEnemyHealthList = new List<Health>();

	/// <summary>
	/// Ships that count toward the 15-ship cap and that AllEnemiesGobackNow recalls.
	/// </summary>
	public List<ShipBase> spawnEnemyList = new List<ShipBase>();

	/// <summary>
	/// Starts true, so both this wave loop and EnvironmentManager's event loop idle until something
	/// sets it false.
	/// </summary>
	public bool isSpawnPause = true;

	private List<EShipType> shipList = new List<EShipType>();

	[SerializeField]
	public IslandSheetData islandSheet;
	private MainShipData mainShipData;

	/// <summary>
	/// Drives both the model tier (SpawnLevel / 100 + 1, clamped to 1..10, so 250 gives tier 3) and
	/// the value passed to SetLevel.
	/// </summary>
	private int spawnLevel;

	public int SpawnLevel
	{
		get
		{
			return this.spawnLevel;
		}
		set
		{
			if (value != this.spawnLevel)
			{
				this.spawnLevel = value;
			}
		}
	}

	private void Awake()
	{
		EnemySpawnManager.Instance = this;
		// Indexed by the player's main ship level minus one, so that level must be at least 1 and
		// within dataArray.
		this.mainShipData = Resources.Load<MainShipData>("Data/MainShipData");
	}

	/// <summary>
	/// Returns 1 unless the first sailor in skill_enemyHealthDown is owned; levels 1, 2 and 3 give
	/// 0.9, 0.85 and 0.8, and any other level keeps 1.
	/// </summary>
	public float EnemyHealthFactor
	{
		get
		{
			float result = 1f;
			List<ESailor> skill_enemyHealthDown = SailorDataManager.Instance.skill_enemyHealthDown;
			if (skill_enemyHealthDown.Count > 0)
			{
				MySailorInventory mySailorData = MyInventoryDataManager.Instance.GetMySailorData(skill_enemyHealthDown[0]);
				if (mySailorData.isHave)
				{
					switch (mySailorData.level)
					{
					case 1:
						result = 0.9f;
						break;
					case 2:
						result = 0.85f;
						break;
					case 3:
						result = 0.8f;
						break;
					}
				}
			}
			return result;
		}
	}

	private void Start()
	{
		// The coroutine runs at once but yields before touching islandLayer, so the assignment
		// below is in place before any raycast.
		base.StartCoroutine(this.SpawnEnemy());
		this.islandLayer = LayerMask.GetMask("Island");
		this.shipList.Add(EShipType.Normal);
		this.shipList.Add(EShipType.Cannon);
		this.shipList.Add(EShipType.Rapid);
		this.shipList.Add(EShipType.SuicideBomb);
		this.shipList.Add(EShipType.Guide);
		this.shipList.Add(EShipType.Multi);
	}

    private IEnumerator SpawnEnemy()
    {
        yield return null;
        yield return new WaitUntil(() => GameManager.Instance.playerShip != null);
        ShipBase playerShip = GameManager.Instance.playerShip;
        Transform playerTrans = playerShip.transform;
        float totalTime = 0f;
        float coolTime = 34f;
		float spawnCoolTime = 5f;
		float spawnRange = 90f;
		// totalTime starts at 34 - 5 = 29, so the first wave fires after 5 seconds of active time
		// and later waves every 34.
		totalTime = coolTime - spawnCoolTime;

        while (true)
        {
            // While any of these gates hold, the timer does not advance, so time spent in the
            // tutorial, on an island or paused never counts.
            if (false == PlayerInfo.Instance.myData.isWatchedTutorial)
            {
                yield return null;
                continue;
            }
            if ((GameManager.Instance != null && GameManager.Instance.IsInIsland) || isSpawnPause)
            {
                yield return null;
                continue;
            }
            // Refetches the player ship and its transform if either was destroyed since the
            // coroutine started.
            if (playerShip == null)
            {
                playerShip = GameManager.Instance.playerShip;
            }
            if (playerTrans == null)
            {
                playerTrans = playerShip.transform;
            }
            if (playerTrans == null)
            {
                yield return null;
                continue;
            }
            totalTime += Time.deltaTime;
            int myLevelNum = Mathf.Clamp((this.SpawnLevel / 100) + 1, 1, 10);
            if (totalTime >= coolTime)
            {
                // Subtracting instead of zeroing keeps the overshoot of this frame for the next
                // wave.
                totalTime -= coolTime;
                // The integer part of Levelfactor is the guaranteed ship count, and the fraction
                // is the chance of one more. For example, 2.3 gives 2 ships plus a third when the
                // roll in 0..1000 is at most 300.
                float shipLevelFactor = this.mainShipData.dataArray[(int)PlayerInfo.Instance.myData.mainShipLevel - 1].Levelfactor;
                int shipCount = (int)shipLevelFactor;
                float extraShipChance = shipLevelFactor - shipCount;
                extraShipChance *= 1000f;
                if (UnityEngine.Random.Range(0f, 1000f) <= extraShipChance)
                {
                    shipCount++;
                }
                bool mainTypeSpawned = false;
                for (int i = 0; i < shipCount; i++)
                {
                    // At the 15-ship cap, the enemy farthest from the player is destroyed before
                    // each new ship is made.
                    if(!IsCanSpawnLimit)
                    {
                        float farthestSqrDistance = 0;
                        ShipBase farthestShip = null;
                        foreach (var item in spawnEnemyList)
                        {
                            Vector3 toPlayer = playerTrans.position - item.transform.position;
                            float sqrDistance = toPlayer.sqrMagnitude;

                            if (farthestSqrDistance < sqrDistance)
                            {
                                farthestShip = item;
                                farthestSqrDistance = sqrDistance;
                            }
                        }
                        if (farthestShip != null)
                        {
                            farthestShip.ShipDestroy(false);
                        }
                    }

                    ShipBase newShip;
                    bool isMainShip = false;
                    EShipType spawnType = EShipType.END;

                    // Wave ships always use 70, overriding the initial 90.
                    spawnRange = 70f;
                    // Cumulative bands on a 0..100 roll: up to 12 is Main, up to 35 Normal, 54
                    // Rapid, 72 Cannon, 78 Gas, 89 Guide, and the rest Multi. Main is taken only
                    // once per wave and only when the wave has at least 3 ships; otherwise a low
                    // roll falls through to Normal. For example, a roll of 40 gives Rapid.
                    float random = UnityEngine.Random.Range(0f, 100f);
                    float normalTypeRate = 12f;
                    float rapidTypeRate = 23f;
                    float multiTypeRate = 19f;
                    float cannonTypeRate = 18f;
                    float gasTypeRate = 6f;
                    float guideTypeRate = 11f;
                    if (random <= normalTypeRate && false == mainTypeSpawned && shipCount >= 3)
                    {
                        spawnType = EShipType.Main;
                        mainTypeSpawned = true;
                        isMainShip = true;
                    }
                    else if (random <= normalTypeRate + rapidTypeRate)
                    {
                        spawnType = EShipType.Normal;
                    }
                    else if (random <= normalTypeRate + rapidTypeRate + multiTypeRate)
                    {
                        spawnType = EShipType.Rapid;
                    }
                    else if (random <= normalTypeRate + rapidTypeRate + multiTypeRate + cannonTypeRate)
                    {
                        spawnType = EShipType.Cannon;
                    }
                    else if (random <= normalTypeRate + rapidTypeRate + multiTypeRate + cannonTypeRate + gasTypeRate)
                    {
                        spawnType = EShipType.Gas;
                    }
                    else if (random <= normalTypeRate + rapidTypeRate + multiTypeRate + cannonTypeRate + gasTypeRate + guideTypeRate)
                    {
                        spawnType = EShipType.Guide;
                    }
                    else
                    {
                        spawnType = EShipType.Multi;
                    }
                    Vector3 sideOffset = Vector3.zero;
                    // The first ship is straight ahead. Ship i is shifted sideways by a random
                    // 8..29 units times i, to a random side. For example, i = 2 with a roll of 10
                    // lands 20 units left or right.
                    if (i != 0)
                    {
						sideOffset = UnityEngine.Random.Range(8,30) * i * playerTrans.right * (UnityEngine.Random.value < 0.5 ? 1f : (-1f));
                    }
                    Vector3 targetPos = playerTrans.position + playerTrans.forward * spawnRange + sideOffset;
                    // SpawnEnemyModel may pull this point back if an island lies straight ahead
                    // within range.
                    this.SpawnEnemyModel(playerTrans, spawnRange, out newShip, targetPos);
                    if (isMainShip)
                    {
                        // Uses the main ship model for the current tier, falling back to LEVEL_01
                        // when that tier has no model; the enemy model is preferred over the plain
                        // one.
                        ShipMainData shipMainData = ShipDataManager.Instance.GetMainData((EShipMain)myLevelNum);
                        if(shipMainData.modelSrc == null) shipMainData = ShipDataManager.Instance.GetMainData(EShipMain.LEVEL_01);
                        ShipBaseData baseData = ShipDataManager.Instance.GetShipBaseData(EShipType.Main);
                        if (shipMainData.enemyModelSrc != null)
                        {
                            newShip.SpawnShipModel(shipMainData.enemyModelSrc, ELayerType.Enemy);
                        }
                        else
                        {
                            newShip.SpawnShipModel(shipMainData.modelSrc, ELayerType.Enemy);
                        }
                        newShip.SetBaseData(baseData);
                        newShip.SetLevel(SpawnLevel);
                        ShipEnemyController enemyController = newShip.GetComponent<ShipEnemyController>();
                        // The main ship takes up to 4 of the remaining wave slots as escorts, and
                        // i skips past them. For example, with shipCount 5 and i 0 it spawns 4
                        // escorts and the wave ends; with shipCount 3 and i 1 it spawns 1.
                        int spawnedNum = Mathf.Min(shipCount - i - 1, 4);
                        i += spawnedNum;
                        enemyController.listNum = 0;
                        for (int j = 0; j < spawnedNum; j++)
                        {
                            // Escort types use the same bands with no Main option: up to 35 is
                            // Normal, up to 54 Rapid, and so on.
                            EShipType subSpawnType = EShipType.Normal;
                            float subRandom = UnityEngine.Random.Range(0f, 100f);
                            if (subRandom <= normalTypeRate + rapidTypeRate)
                            {
                                subSpawnType = EShipType.Normal;
                            }
                            else if (subRandom <= normalTypeRate + rapidTypeRate + multiTypeRate)
                            {
                                subSpawnType = EShipType.Rapid;
                            }
                            else if (subRandom <= normalTypeRate + rapidTypeRate + multiTypeRate + cannonTypeRate)
                            {
                                subSpawnType = EShipType.Cannon;
                            }
                            else if (subRandom <= normalTypeRate + rapidTypeRate + multiTypeRate + cannonTypeRate + gasTypeRate)
                            {
                                subSpawnType = EShipType.Gas;
                            }
                            else if (subRandom <= normalTypeRate + rapidTypeRate + multiTypeRate + cannonTypeRate + gasTypeRate + guideTypeRate)
                            {
                                subSpawnType = EShipType.Guide;
                            }
                            else
                            {
                                subSpawnType = EShipType.Multi;
                            }

                            // The callback gives each escort the current SpawnLevel and registers
                            // it when the controller creates it.
                            enemyController.SpawnSubShip(1, subSpawnType, delegate (ShipBase ship)
                            {
                                ship.SetLevel(SpawnLevel);
                                this.AddEnemyList(ship);
                            });
                        }
                    }

                    if (!isMainShip)
                    {
                        int randomType = UnityEngine.Random.Range(0, this.shipList.Count);
                        // Looks up the sub ship data for this type and tier, falling back to
                        // LEVEL_01 when the entry or its model is missing.
                        ShipSubData shipSubData = ShipDataManager.Instance.GetSubShipData(spawnType, (EShipSub)myLevelNum);
                        if (shipSubData == null || shipSubData.modelSrc == null)
                            shipSubData = ShipDataManager.Instance.GetSubShipData(spawnType, EShipSub.LEVEL_01);
                        ShipBaseData baseData = ShipDataManager.Instance.GetShipBaseData(spawnType);
                        if (shipSubData.enemyModelSrc != null)
                        {
                            newShip.SpawnShipModel(shipSubData.enemyModelSrc, ELayerType.Enemy);
                        }
                        else
                        {
                            newShip.SpawnShipModel(shipSubData.modelSrc, ELayerType.Enemy);
                        }
                        newShip.SetBaseData(baseData);
                        newShip.SetLevel(SpawnLevel);
                    }

                    // Each wave ship is told to head back to its start position after 60 seconds,
                    // then registered.
                    ShipEnemyController shipEnemyController = newShip.GetComponent<ShipEnemyController>();
                    if (shipEnemyController != null)
                    {
                        shipEnemyController.StartGoBackStartPositionCoroutine(60f);
                    }
                    this.AddEnemyList(newShip);
                }
            }
            yield return null;
        }
    }

	/// <summary>
	/// Sends every registered ship back almost at once, after 0.5 seconds.
	/// </summary>
	public void AllEnemiesGobackNow()
	{
		foreach (ShipBase current in this.spawnEnemyList)
		{
			ShipEnemyController component = current.GetComponent<ShipEnemyController>();
			if (component != null)
			{
				component.StartGoBackStartPositionCoroutine(0.5f);
			}
		}
	}

	/// <summary>
	/// Builds one enemy at the origin with a model tier from level / 100 + 1, clamped to 1..10.
	/// Main and Elite use main ship models; other types use sub ship data with a LEVEL_01 fallback.
	/// Only its Health is registered, so it is outside the cap and the recall, and the caller must
	/// place it.
	/// </summary>
	public ShipBase Spawn(EShipType spawnType, int level)
	{
		ShipBase result = null;
		int modelLevel = Mathf.Clamp(level / 100 + 1, 1, 10);
		ShipBaseData shipBaseData = ShipDataManager.Instance.GetShipBaseData(spawnType);
		ShipGenerator.Instance.SpawnEnemy(Vector3.zero, Quaternion.identity, out result);
		if (spawnType == EShipType.Main || EShipType.Elite == spawnType)
		{
			ShipMainData mainData = ShipDataManager.Instance.GetMainData((EShipMain)modelLevel);
			if (mainData.modelSrc == null)
			{
				mainData = ShipDataManager.Instance.GetMainData(EShipMain.LEVEL_01);
			}
			if (mainData.enemyModelSrc != null)
			{
				result.SpawnShipModel(mainData.enemyModelSrc, ELayerType.Enemy);
			}
			else
			{
				result.SpawnShipModel(mainData.modelSrc, ELayerType.Enemy);
			}
		}
		else
		{
			ShipSubData subShipData = ShipDataManager.Instance.GetSubShipData(spawnType, (EShipSub)modelLevel);
			if (subShipData == null || subShipData.modelSrc == null)
				subShipData = ShipDataManager.Instance.GetSubShipData(spawnType, EShipSub.LEVEL_01);
			if (subShipData.enemyModelSrc != null)
			{
				result.SpawnShipModel(subShipData.enemyModelSrc, ELayerType.Enemy);
			}
			else
			{
				result.SpawnShipModel(subShipData.modelSrc, ELayerType.Enemy);
			}
		}
		result.SetBaseData(shipBaseData);
		result.SetLevel(level);
		this.AddOnlyHealth(result.myHealth);
		return result;
	}

	/// <summary>
	/// The position is targetPos, or straight ahead at spawnRange when targetPos is zero. The
	/// island raycast always runs along the player's heading. On a hit, x and z move to the hit
	/// point and are pushed 10 units along the surface normal. y is forced to 0, and the ship faces
	/// opposite the player's heading.
	/// </summary>
	private void SpawnEnemyModel(Transform playerTrans, float spawnRange, out ShipBase shipBase, Vector3 targetPos)
	{
		Vector3 position;
		if (targetPos != Vector3.zero)
		{
			position = targetPos;
		}
		else
		{
			position = playerTrans.position + playerTrans.forward * spawnRange;
		}
		RaycastHit raycastHit;
		if (Physics.Raycast(playerTrans.position, playerTrans.forward, out raycastHit, spawnRange, this.islandLayer))
		{
			position.x = raycastHit.point.x;
			position.z = raycastHit.point.z;
			position += raycastHit.normal * 10f;
		}
		position.y = 0f;
		Quaternion rotation = Quaternion.Euler(0f, playerTrans.rotation.eulerAngles.y + 180f, 0f);
		ShipGenerator.Instance.SpawnEnemy(position, rotation, out shipBase);
	}

	/// <summary>
	/// The index steps back after each destroy, so the loop needs ShipDestroy to take the ship out
	/// of spawnEnemyList. Null entries are skipped. allEnemyHealthList is left as is.
	/// </summary>
	public void DestroyAllEnemies()
	{
		for (int i = 0; i < this.spawnEnemyList.Count; i++)
		{
			if (this.spawnEnemyList[i] != null)
			{
				this.spawnEnemyList[i].ShipDestroy(false);
				i--;
			}
		}
		// Stops a running ghost routine by the name SpawnGhost started it with.
		base.StopCoroutine("SpawnGhostRutine");
		this.spawnEnemyList.Clear();
	}

	/// <summary>
	/// True while fewer than 15 ships are registered.
	/// </summary>
	public bool IsCanSpawnLimit
    {
        get
        {
			return this.spawnEnemyList.Count < 15;
        }
    }

	/// <summary>
	/// Each list ignores duplicates independently.
	/// </summary>
	public void AddEnemyList(ShipBase enemy)
	{
		if (!this.spawnEnemyList.Contains(enemy))
		{
			this.spawnEnemyList.Add(enemy);
		}
		if (!this.allEnemyHealthList.Contains(enemy.myHealth))
		{
			this.allEnemyHealthList.Add(enemy.myHealth);
		}
	}

	public void AddOnlyHealth(Health health)
	{
		if (!this.allEnemyHealthList.Contains(health))
		{
			this.allEnemyHealthList.Add(health);
		}
	}

	public void RemoveEnemyList(ShipBase enemy)
	{
		if (this.spawnEnemyList.Contains(enemy))
		{
			this.spawnEnemyList.Remove(enemy);
		}
		if (this.allEnemyHealthList.Contains(enemy.myHealth))
		{
			this.allEnemyHealthList.Remove(enemy.myHealth);
		}
	}

	/// <summary>
	/// Started by name so that DestroyAllEnemies can stop it by name.
	/// </summary>
	public void SpawnGhost()
	{
		base.StartCoroutine("SpawnGhostRutine");
	}

	/// <summary>
	/// The default spot is 8 units along world -x and 48 along world +z from the player, not
	/// relative to the ship's heading. An island hit within 70 units on a ray turned 10 degrees
	/// from world forward moves the spot to 30 units from the hit, toward the player. Smoke appears
	/// 10 units behind and 11 above that spot. After 2 seconds the hand appears there, unless the
	/// player is on an island, in which case the smoke is removed.
	/// </summary>
	private IEnumerator SpawnGhostRutine()
	{
		ShipBase playerShip = GameManager.Instance.playerShip;
		if (playerShip == null)
		{
			yield break;
		}
		Vector3 playerPos = playerShip.transform.position;
		Vector3 forward = Quaternion.Euler(0f, -10f, 0f) * Vector3.forward;
		Vector3 spawnPos = playerPos + new Vector3(-8f, 0f, 48f);
		RaycastHit raycastHit;
		if (Physics.Raycast(playerPos, forward, out raycastHit, 70f, LayerMask.GetMask("Island")))
		{
			Vector3 toPlayer = playerPos - raycastHit.point;
			spawnPos = raycastHit.point + toPlayer.normalized * 30f;
		}
		Vector3 smokePos = spawnPos + Quaternion.Euler(0f, -180f, 0f) * Vector3.forward * 10f + Vector3.up * 11f;
		GameObject smokeObj = UnityEngine.Object.Instantiate<GameObject>(this.ghostParticleSrc, smokePos, Quaternion.Euler(0f, -180f, 0f));
		GameManager.Instance.AddObject(smokeObj);
		yield return new WaitForSeconds(2f);
		if (GameManager.Instance.IsInIsland)
		{
			UnityEngine.Object.Destroy(smokeObj);
			yield break;
		}
		GameObject ghostHandObj = UnityEngine.Object.Instantiate<GameObject>(this.ghostHandSrc, spawnPos, Quaternion.Euler(0f, -180f, 0f));
		GameManager.Instance.AddObject(ghostHandObj);
		yield break;
	}

	/// <summary>
	/// Marks the "goldbox" tutorial as seen and spawns one level 1 Normal ship 22 units ahead, with
	/// half health and DamageFactor 0. It is not added to either enemy list.
	/// </summary>
	public void TutorialEnemySpawn()
	{
		if (!TutorialManager.Instance.IsHadTutorial("goldbox"))
		{
			TutorialManager.Instance.SetHadTutorial("goldbox");
		}
		Transform playerTrans = GameManager.Instance.playerShip.transform;
		ShipBase shipBase;
		this.SpawnEnemyModel(playerTrans, 22f, out shipBase, Vector3.zero);
		ShipSubData subShipData = ShipDataManager.Instance.GetSubShipData(EShipType.Normal, EShipSub.LEVEL_01);
		ShipBaseData shipBaseData = ShipDataManager.Instance.GetShipBaseData(EShipType.Normal);
		shipBase.SpawnShipModel(subShipData.enemyModelSrc, ELayerType.Enemy);
		shipBase.SetBaseData(shipBaseData);
		shipBase.SetLevel(1);
		int hp = (int)(shipBase.myHealth.HP_MAX * 0.5f);
		shipBase.myHealth.SetHealthPoint(hp, hp);
		shipBase.DamageFactor = 0f;
	}

	/// <summary>
	/// Spawns two level 1 Normal ships 22 units ahead, each nudged 3 units in a random horizontal
	/// direction, with 60% health and DamageFactor 0, and registers both.
	/// </summary>
	public void TutorialSecondEnemySpawn()
	{
		Transform playerTrans = GameManager.Instance.playerShip.transform;
		for (int i = 0; i < 2; i++)
		{
			Vector3 offset = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f));
			offset = offset.normalized * 3f;
			ShipBase shipBase;
			this.SpawnEnemyModel(playerTrans, 22f, out shipBase, Vector3.zero);
			shipBase.transform.position += offset;
			ShipSubData subShipData = ShipDataManager.Instance.GetSubShipData(EShipType.Normal, EShipSub.LEVEL_01);
			ShipBaseData shipBaseData = ShipDataManager.Instance.GetShipBaseData(EShipType.Normal);
			shipBase.SpawnShipModel(subShipData.enemyModelSrc, ELayerType.Enemy);
			shipBase.SetBaseData(shipBaseData);
			shipBase.SetLevel(1);
			int hp = (int)(shipBase.myHealth.HP_MAX * 0.6f);
			shipBase.myHealth.SetHealthPoint(hp, hp);
			shipBase.DamageFactor = 0f;
			this.AddEnemyList(shipBase);
		}
	}
}

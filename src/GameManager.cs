using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the game's flow: the player's flagship, docking and leaving port, island capture, the
/// first-run tutorial and the player's death.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    [HideInInspector] public ShipBase playerShip;
    [HideInInspector] public ShipController playerShipController;
    public WorldManager worldManager;
    public WorldMaker worldMaker;

    [SerializeField]
    private GameObject playerShipSrc;

    public bool IsInIsland { get; private set; }
    public bool IsBossFighting { get; private set; }

    private List<GameObject> eventObjectList = new List<GameObject>();
    private Vector3 diePosition;
    private Quaternion dieRotation;
    private Coroutine tutorialCoroutine;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        FlagManager.Instance.RefreshFlagAbility();
        TouchPad.Instance.pointerDownAction += LeaveIsland;
        SpawnAtSavedIsland();
    }

    /// <summary>
    /// The fleet starts at the last island's dock.
    /// </summary>
    private void SpawnAtSavedIsland()
    {
        Island island = worldManager.GetIslandData(PlayerInfo.Instance.myData.selectedIslandId);
        SpawnPlayerShip(island.myDock.position, island.myDock.rotation);
        StartCoroutine(DockNextFrame(island.myDock));
    }

    private void SpawnPlayerShip(Vector3 pos, Quaternion rot)
    {
        MyInventoryDataManager.Instance.SpawnShipClear();
        GameObject obj = Instantiate(playerShipSrc, pos, rot);
        playerShip = obj.GetComponent<ShipBase>();
        playerShipController = obj.GetComponent<ShipController>();
        Debug.Log("Player ship spawned at " + pos);
    }

    public void SetFollowTarget(Transform target)
    {
        FollowTarget.Instance.SetTarget(target);
    }

    /// <summary>
    /// Docks the fleet: waves pause while in port and the ships heal.
    /// </summary>
    public void InIsland(Transform dock)
    {
        Island island = dock.GetComponentInParent<Island>();
        IsInIsland = true;
        playerShip.transform.position = dock.position;
        playerShip.transform.rotation = dock.rotation;
        playerShip.rigidbody.velocity = Vector3.zero;
        playerShipController.SetAutoDriveMode(false);
        playerShipController.SubShipsTeleport();
        playerShipController.InIsland();
        EnemySpawnManager.Instance.AllEnemiesGobackNow();
        ClearObjects();
        PlayerInfo.Instance.myData.selectedIslandId = island.status.islandId;
        PlayerInfo.Instance.SaveData();
        Debug.Log("Docked at island " + island.status.islandId);
    }

    /// <summary>
    /// Touching the pad while docked sails out: waves start, and the first time the tutorial.
    /// </summary>
    private void LeaveIsland(float strength, Vector3 vecNormal, Vector3 vecControl)
    {
        if (!IsInIsland || playerShip == null)
        {
            return;
        }
        IsInIsland = false;
        EnemySpawnManager.Instance.isSpawnPause = false;
        playerShipController.OutIsland();
        if (!PlayerInfo.Instance.myData.isWatchedTutorial && tutorialCoroutine == null)
        {
            tutorialCoroutine = StartCoroutine(FirstTutorial());
        }
    }

    private IEnumerator FirstTutorial()
    {
        EnemySpawnManager.Instance.TutorialEnemySpawn();
        yield return new WaitUntil(() => !IsEnemyAfloat());
        EnemySpawnManager.Instance.TutorialSecondEnemySpawn();
        yield return new WaitUntil(() => !IsEnemyAfloat());
        PlayerInfo.Instance.myData.isWatchedTutorial = true;
        PlayerInfo.Instance.SaveData();
        tutorialCoroutine = null;
    }

    private bool IsEnemyAfloat()
    {
        return ShipBase.ShipList.Exists(ship => ship.LayerType == ELayerType.Enemy);
    }

    /// <summary>
    /// The attack offered by the island panel: the island's defenders come out, and sinking them
    /// all captures the island.
    /// </summary>
    public void AttackIsland(Island island)
    {
        if (IsBossFighting)
        {
            return;
        }
        StartCoroutine(IslandBattle(island));
    }

    private IEnumerator IslandBattle(Island island)
    {
        IsBossFighting = true;
        ShipBase attacker = playerShip;
        int level = EnemySpawnManager.Instance.islandSheet.dataArray[island.status.islandId].Enemylevelmax;
        List<ShipBase> defenders = new List<ShipBase>();
        int count = island.status.defenderList.Count;
        for (int i = 0; i < count; i++)
        {
            ShipBase ship = EnemySpawnManager.Instance.Spawn(island.status.defenderList[i], level);
            // Spawn builds at the origin; the defenders line up off the dock.
            ship.transform.position = island.myDock.position + island.myDock.forward * 20f + island.myDock.right * (i - (count - 1) * 0.5f) * 10f;
            ship.transform.rotation = island.myDock.rotation;
            defenders.Add(ship);
        }
        // Sinking or docking before the defenders are all sunk ends the battle with nothing won.
        yield return new WaitUntil(() => attacker == null || IsInIsland || defenders.TrueForAll(ship => ship == null));
        IsBossFighting = false;
        if (attacker == null || IsInIsland)
        {
            foreach (ShipBase ship in defenders)
            {
                if (ship != null)
                {
                    ship.ShipDestroy(false);
                }
            }
            yield break;
        }

        PlayerInfo.Instance.SetClearIsland(island.status.islandId);
        foreach (IslandRewardData reward in island.status.rewardList)
        {
            PlayerInfo.Instance.AddMoney(reward.rewardType, reward.rewardValue, false);
        }
        FlagManager.Instance.CheckIslandFlag();
        FlagManager.Instance.RefreshFlagAbility();
        PlayerInfo.Instance.CheckSubShip();
        PlayerInfo.Instance.SaveData();
        InIsland(island.myDock);
    }

    public void AddObject(GameObject obj)
    {
        eventObjectList.Add(obj);
    }

    private void ClearObjects()
    {
        foreach (GameObject obj in eventObjectList)
        {
            if (obj != null)
            {
                Destroy(obj);
            }
        }
        eventObjectList.Clear();
    }

    public void PlayerDie()
    {
        diePosition = playerShip.transform.position;
        dieRotation = playerShip.transform.rotation;
        UI_Manager.Instance.DeadAskPopupOn();
    }

    /// <summary>
    /// The death is final: the wave is cleared and the fleet starts again at the last island.
    /// </summary>
    public void DieSure()
    {
        EnemySpawnManager.Instance.DestroyAllEnemies();
        ClearObjects();
        SpawnAtSavedIsland();
    }

    /// <summary>
    /// Docking waits a frame so the ship's Start has restored its saved HP before port regen
    /// looks at it.
    /// </summary>
    private IEnumerator DockNextFrame(Transform dock)
    {
        yield return null;
        InIsland(dock);
    }

    /// <summary>
    /// Revived where the ship sank after the video; onRevive closes the popup.
    /// </summary>
    public void DieShowAds(Action onRevive)
    {
        SpawnPlayerShip(diePosition, dieRotation);
        if (onRevive != null)
        {
            onRevive();
        }
    }

    public void DieUseResurrection()
    {
        SpawnPlayerShip(diePosition, dieRotation);
        Time.timeScale = 1f;
    }

    public void MusicOn()
    {
        BGMManager.Instance.PlayBGM();
    }
}

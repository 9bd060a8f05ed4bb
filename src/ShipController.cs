/*
 * Drives the player's flagship: it turns touch-pad input into steering, acceleration and a
 * double-tap auto-drive, lays out formation slots and spawns an escort for each equipped ship, and
 * pushes combat or follow state to every escort. Health is restored from saved data on start,
 * saved on every hit and on pause or quit, and regenerated over time near an island by coroutines
 * started and stopped by name. Background coroutines track the nearest island to set the enemy
 * spawn level, show island status and start the first-island tutorial. Optional birds above the
 * deck and counters for fog, bush and sunken zones round it out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using SA.Android.App;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(ShipBase))]
public class ShipController : MonoBehaviour
{
    /// <summary>
    /// Escorts created by AddSubShip in spawn order; state changes, healing, flags, teleports and
    /// OnDestroy all walk this list.
    /// </summary>
    public List<ShipSubController> subShipList = new List<ShipSubController>();
    /// <summary>
    /// Cached in Awake to hide the inherited Component properties; every use of transform and
    /// rigidbody in this class reads these fields.
    /// </summary>
    [HideInInspector] public new Transform transform;
    [HideInInspector] public new Rigidbody rigidbody;
    ShipBase myShip;

    /// <summary>
    /// One slot per entry of the line layout; an escort's lineIndex for the selected formation
    /// indexes this list directly.
    /// </summary>
    [HideInInspector] public List<FormationPos> formationList = new List<FormationPos>();

	/// <summary>
	/// Grid cell of the ship at the previous near-island check; -1 until
	/// CheckNearIslandSpawnEnemyLevel first seeds it.
	/// </summary>
	public int PrevIndexX = -1;
	public int PrevIndexZ = -1;

    /// <summary>
    /// Last state pushed to the ship and escorts; FixedUpdate only pushes again when this changes.
    /// </summary>
    private ShipState state;
    private GameObject modelObj;
    private Island nearIsland;
    private List<Transform> lineList;

    [SerializeField] private GameObject formationbackObj;

	[SerializeField]
	Transform autoDriveArrowTrans;
	[SerializeField]
	Transform destinationArrowTrans;

    UI_WorldMapSameScale worldMapIcon;

    [SerializeField] Transform birdPivotTrans;

    Pirrot myPirrot;
    ChestBird myChestBird;
    Eagle myEagle;
    /// <summary>
    /// Five minutes, the wait used by BirdChanceCheck before BirdChanceOver runs.
    /// </summary>
    float birdTime = 60.0f * 5.0f;

    [Header("audioClip")]
    [SerializeField] AudioClip steerSmallAudioClip;
    [SerializeField] AudioClip steerMiddleAudioClip;
    [SerializeField] AudioClip steerBigAudioClip;

    AudioSource audioSource;
    bool isPaused;

    /// <summary>
    /// True while the six-second steering-sound cooldown runs, so a drag can start at most one
    /// sound per cooldown.
    /// </summary>
    bool steerSound;

    /// <summary>
    /// Order matters: formation slots must exist before AddSubShip indexes formationList, and the
    /// hit, heal and set callbacks registered here keep the HUD bar and the saved HP in step with
    /// health from then on.
    /// </summary>
    void Awake()
    {
        myShip = GetComponent<ShipBase>();
        transform = GetComponent<Transform>();
        rigidbody = GetComponent<Rigidbody>();
        audioSource = GetComponent<AudioSource>();

        GameObject formationSrc = Resources.Load<GameObject>("Prefabs/Formation");
        lineList = ShipLineManager.Instance.GetLineData(ELine.LineType_01);

        for (int i = 0; i < lineList.Count; i++)
        {
            // Each slot's local offset is turned into world space with the ship's current rotation
            // and scale, then the slot is parented to the ship so it moves with it.
            Vector3 spawnPos = transform.TransformVector(lineList[i].localPosition) + transform.position;
            FormationPos newFormationPos = Instantiate<GameObject>(formationSrc, spawnPos, Quaternion.identity, transform).GetComponent<FormationPos>();
            newFormationPos.index = i;
            formationList.Add(newFormationPos);
        }

        if(lineList != null)
        {
            // Adds an escort for every inventory ship; AddSubShip itself skips ships not equipped
            // in the selected formation.
            foreach (KeyValuePair<int, MyShipInventory> kv in MyInventoryDataManager.Instance.myShipDataDic)
            {
                AddSubShip(kv.Value);
            }
        }

        // Model tier is one step per 100 levels, clamped to 1–10: level 250 gives 250/100+1 = 3,
        // level 1200 gives 13 and is clamped to 10.
        int mainLevel = Mathf.Clamp((int)PlayerInfo.Instance.myData.mainShipLevel / 100 + 1, 1, 10);
        ShipMainData mainData = ShipDataManager.Instance.GetMainData((EShipMain)mainLevel);
        ShipBaseData mainShipBaseData = ShipDataManager.Instance.GetShipBaseData(EShipType.Main);
        myShip.SetBaseData(mainShipBaseData);
        // The base data is set before the level and the model, so SetLevel and SpawnShipModel see
        // the main ship's base values.
        myShip.SetLevel((int)PlayerInfo.Instance.myData.mainShipLevel);
        myShip.SpawnShipModel(mainData.modelSrc,ELayerType.Player);

        // Slots are only shown in formation mode, so they start hidden once their layer is set.
        foreach (FormationPos tempFormationPos in formationList)
        {
            tempFormationPos.SetLayer();
            tempFormationPos.gameObject.SetActive(false);
        }

        if(GameManager.Instance)
        {
            GameManager.Instance.SetFollowTarget(transform);
        }

		autoDriveArrowTrans.gameObject.SetActive(false);
		destinationArrowTrans.gameObject.SetActive(false);

        myShip.myHealth.AddHitAction(HitHpBar);

		int selectedFlag = PlayerInfo.Instance.myData.selectedFlagId;
		FlagInfo flagInfo;
		if (FlagManager.Instance.GetFlagInfo(selectedFlag, out flagInfo))
		{
			GetComponentInChildren<Flag>().SetFlag(flagInfo.flagMaterial);
		}
        

        myShip.myHealth.AddDieAction(() => {
            UI_Manager.Instance.ui_mainGame.HpBar(0);
        });
        myShip.myHealth.AddHealAction(() =>
        {
            UI_Manager.Instance.ui_mainGame.HpBar(myShip.myHealth.HpRatio);
        });
        myShip.myHealth.AddHitAction(() =>
        {
            UI_Manager.Instance.ui_mainGame.HpBar(myShip.myHealth.HpRatio);
        });
        myShip.myHealth.AddHpSetAction(() =>
        {
            UI_Manager.Instance.ui_mainGame.HpBar(myShip.myHealth.HpRatio);
        });

        GenerateCannonRange();

        if((bool)PlayerInfo.Instance.myData.isHaveEagle)
        {
            GenerateEagle();
        }
        if ((bool)PlayerInfo.Instance.myData.isHavePirrot)
        {
            GeneratePirrot();
        }
        if (PlayerInfo.Instance.myData.isHaveThirdRewardBoxSlot)
        {
            GenerateChestBird();
        }
    }

    /// <summary>
    /// Touch-pad subscriptions made here are removed in OnDestroy; a ship destroyed without that
    /// would leave the pad calling a dead object.
    /// </summary>
    void Start()
    {
        TouchPad.Instance.dragAction += TouchDrag;
        TouchPad.Instance.pointerDownAction += TouchDown;
        TouchPad.Instance.pointerUpAction += TouchUp;
        TouchPad.Instance.touchingFixedUpdateAction += Acceleration;
        TouchPad.Instance.doubleTouch += DoubleTouch;

        if(UI_Manager.Instance != null)
        {
            if(UI_Manager.Instance.ui_worldMap)
            {
                worldMapIcon = UI_Manager.Instance.ui_worldMap.GenerateSameScale();
                worldMapIcon.SetPosition(transform.position);
            }
        }

		FollowTarget.Instance.SetTarget(transform);

        myShip.myHealth.AddHitAction(UI_Manager.Instance.Hit);
        myShip.beforeDestroyAction += GameManager.Instance.PlayerDie;
        myShip.beforeDestroyAction += () => {
            UI_Manager.Instance.ui_mainGame.ui_islandStatus.gameObject.SetActive(false);
        };

        // A saved HP of zero or less leaves health as the ship data set it; otherwise the saved
        // value is restored.
        if (PlayerInfo.Instance.myData.lastLeftHp > 0)
        {
            if (PlayerInfo.Instance.myData.lastQuitTimeTick != 0)
            {
                DateTime oldDate = new DateTime(PlayerInfo.Instance.myData.lastQuitTimeTick);
                TimeSpan ts = DateTime.Now.Subtract(oldDate);
                // Offline regeneration: the share of the full regen time that passed while closed
                // is added as that share of max HP. With max 1000, 400 saved and half the regen
                // time elapsed, 400 + 500 = 900; a long absence clamps rate to 1 and the Min caps
                // HP at 1000.
                float rate = Mathf.Clamp01((float)ts.TotalSeconds / ConstValue.HealthRegenerationTime);
                int expectedHP = Mathf.Min((int)(PlayerInfo.Instance.myData.lastLeftHp + (float)PlayerInfo.Instance.PlayerShipHpMax * rate), (int)PlayerInfo.Instance.PlayerShipHpMax);
                myShip.myHealth.SetHealthPoint(expectedHP, PlayerInfo.Instance.PlayerShipHpMax);
                // The quit stamp is cleared and saved so a later restart without a new quit
                // doesn't count the same absence twice.
                PlayerInfo.Instance.myData.lastQuitTimeTick = 0;
                PlayerInfo.Instance.SaveData();
            }
            else 
            {
                myShip.myHealth.SetHealthPoint(PlayerInfo.Instance.myData.lastLeftHp, PlayerInfo.Instance.PlayerShipHpMax);
            }
        }

        // A saved destination id of -1 means no destination; any other id restarts the destination
        // arrow.
        if(PlayerInfo.Instance.myData.destinationIslandId != -1)
        {
            Island island = GameManager.Instance.worldManager.GetIslandData((int)PlayerInfo.Instance.myData.destinationIslandId);

            SetDestination(island);
        }

        StartCoroutine(NearIslandCombatCheck());
        // Started by name so StopNearIslandCheck and RestartNearIslandCheck, which stop it by the
        // same string, can reach it.
        StartCoroutine("CheckNearIslandSpawnEnemyLevel");

        // Syncs the fog UI with a zero overlap count at startup, turning the smoke effect off if
        // it was left on.
        CheckFog();
    }

    #region paused
    /// <summary>
    /// Going to background saves HP and schedules the full-health notification; coming back cancels
    /// all notifications, but only after a pause was seen here.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            isPaused = true;
            SaveLastHpAndPushNotification();
        }
        else
        {
            if (isPaused)
            {
                SA.Android.App.AN_NotificationManager.CancelAll();

                isPaused = false;
            }
        }
    }

    void OnApplicationQuit()
    {
        SaveLastHpAndPushNotification();
    }

    /// <summary>
    /// Called on pause and on quit, so the saved HP and quit time are what Start uses later for
    /// offline regeneration.
    /// </summary>
    void SaveLastHpAndPushNotification()
    {
        PlayerInfo.Instance.myData.lastLeftHp = myShip.myHealth.HP;
        PlayerInfo.Instance.myData.lastQuitTimeTick = DateTime.Now.Ticks;
        PlayerInfo.Instance.SaveData();

        // Seconds until full HP at the regen rate: at 75% HP with a 600-second regen time, (1 -
        // 0.75) * 600 = 150. Ten seconds or less schedules nothing.
        float leftTime = (1 - myShip.myHealth.HpRatio) * ConstValue.HealthRegenerationTime;
        if (leftTime > 10)
        {
            AN_NotificationCompat.Builder builder = new AN_NotificationCompat.Builder();
            builder.SetContentText(LanguageManager.Instance.translate("key_pushnoti_hp_body"));
            builder.SetContentTitle(LanguageManager.Instance.translate("key_pushnoti_hp_title"));

            AN_AlarmNotificationTrigger trigger = new AN_AlarmNotificationTrigger();
            // The alarm fires three seconds after the expected full-HP time, truncated to whole
            // seconds: 150 seconds gives 153.
            TimeSpan span = TimeSpan.FromSeconds((int)leftTime + 3);
            trigger.SetDate(span);
            Debug.Log(span);

            // Every request uses id 1, so each new schedule uses the same notification id as the
            // last.
            AN_NotificationRequest request = new AN_NotificationRequest(1, builder, trigger);
            AN_NotificationManager.Schedule(request);
        }
    }
    #endregion

    /// <summary>
    /// Each bird generator returns early if its bird already exists, then turns the birds to share
    /// the pivot: alone it faces forward, with one other it faces opposite that bird (its yaw minus
    /// 180), and with both others the three are set to 0, 120 and 240 degrees.
    /// </summary>
    public void GenerateEagle()
    {
        if(myEagle != null)
        {
            return;
        }

        GameObject prefabs = Resources.Load<GameObject>("Prefabs/Eagle");
        if (prefabs != null)
        {
            GameObject obj = Instantiate(prefabs, birdPivotTrans);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;

            myEagle = obj.GetComponent<Eagle>();

            // Counts the birds already present to pick one of the three layouts below.
            int otherBirdCount = 0;
            if (myChestBird != null)
            {
                otherBirdCount++;
            }
            if (myPirrot != null)
            {
                otherBirdCount++;
            }
            switch (otherBirdCount)
            {
                case 0:
                    myEagle.modelTrans.localRotation = Quaternion.Euler(0, 0, 0);
                    break;
                case 1:
                    //정면을 향함
                    if(myChestBird)
                    {
                        myEagle.modelTrans.localRotation = Quaternion.Euler(0, myChestBird.modelTrans.localRotation.eulerAngles.y - 180.0f, 0);
                    }
                    else
                    {
                        myEagle.modelTrans.localRotation = Quaternion.Euler(0, myPirrot.modelTrans.localRotation.eulerAngles.y - 180.0f, 0);
                    }
                    break;
                case 2:
                    myChestBird.modelTrans.localRotation = Quaternion.Euler(0, 120, 0);
                    myPirrot.modelTrans.localRotation = Quaternion.Euler(0, 240, 0);
                    myEagle.modelTrans.localRotation = Quaternion.Euler(0, 0, 0);
                    break;
            }
        }
    }

    public void GeneratePirrot()
    {
        if (myPirrot != null)
        {
            return;
        }

        GameObject prefabs = Resources.Load<GameObject>("Prefabs/Pirrot");
        if (prefabs != null)
        {
            GameObject obj = Instantiate(prefabs, birdPivotTrans);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;

            myPirrot = obj.GetComponent<Pirrot>();

            int otherBirdCount = 0;
            if(myEagle != null)
            {
                otherBirdCount++;
            }
            if (myChestBird != null)
            {
                otherBirdCount++;
            }
            switch(otherBirdCount)
            {
                case 0:
                    myPirrot.modelTrans.localRotation = Quaternion.Euler(0, 0, 0);
                    break;
                case 1:
                    //정면을 향함
                    if (myEagle)
                    {
                        myPirrot.modelTrans.localRotation = Quaternion.Euler(0, myEagle.modelTrans.localRotation.eulerAngles.y - 180.0f, 0);
                    }
                    else
                    {
                        myPirrot.modelTrans.localRotation = Quaternion.Euler(0, myChestBird.modelTrans.localRotation.eulerAngles.y - 180.0f, 0);
                    }
                    break;
                case 2:
                    myChestBird.modelTrans.localRotation = Quaternion.Euler(0, 120, 0);
                    myPirrot.modelTrans.localRotation = Quaternion.Euler(0, 240, 0);
                    myEagle.modelTrans.localRotation = Quaternion.Euler(0, 0, 0);
                    break;
            }
        }
    }

    public void GenerateChestBird()
    {
        if (myChestBird != null)
        {
            return;
        }

        GameObject prefabs = Resources.Load<GameObject>("Prefabs/ChestBird");
        if (prefabs != null)
        {
            GameObject obj = Instantiate(prefabs, birdPivotTrans);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;

            myChestBird = obj.GetComponent<ChestBird>();

            int otherBirdCount = 0;
            if (myEagle != null)
            {
                otherBirdCount++;
            }
            if (myPirrot != null)
            {
                otherBirdCount++;
            }
            switch (otherBirdCount)
            {
                case 0:
                    myChestBird.modelTrans.localRotation = Quaternion.Euler(0, 0, 0);
                    break;
                case 1:
                    //정면을 향함
                    if (myEagle)
                    {
                        myChestBird.modelTrans.localRotation = Quaternion.Euler(0, myEagle.modelTrans.localRotation.eulerAngles.y - 180.0f, 0);
                    }
                    else
                    {
                        myChestBird.modelTrans.localRotation = Quaternion.Euler(0, myPirrot.modelTrans.localRotation.eulerAngles.y - 180.0f, 0);
                    }
                    break;
                case 2:
                    myChestBird.modelTrans.localRotation = Quaternion.Euler(0, 120, 0);
                    myPirrot.modelTrans.localRotation = Quaternion.Euler(0, 240, 0);
                    myEagle.modelTrans.localRotation = Quaternion.Euler(0, 0, 0);
                    break;
            }
        }
    }

    /// <summary>
    /// Waits five minutes, then removes whichever of parrot and eagle the player doesn't own.
    /// </summary>
    IEnumerator BirdChanceCheck()
    {
        yield return new WaitForSeconds(birdTime);

        BirdChanceOver();
    }

    /// <summary>
    /// Birds the saved data says are owned are kept; only unowned parrot or eagle objects are
    /// destroyed, and the chest bird is never touched here.
    /// </summary>
    public void BirdChanceOver()
    {
        if (!(bool)PlayerInfo.Instance.myData.isHavePirrot)
        {
            if (myPirrot != null)
            {
                Destroy(myPirrot.gameObject);
            }
        }
        if (!(bool)PlayerInfo.Instance.myData.isHaveEagle)
        {
            if (myEagle != null)
            {
                Destroy(myEagle.gameObject);
            }
        }
    }

    /// <summary>
    /// Asks every cannon manager in the hierarchy, escorts' included if parented here, to build its
    /// fire-range display.
    /// </summary>
    public void GenerateCannonRange()
    {
        foreach(CannonManager tempCannonManager in GetComponentsInChildren<CannonManager>())
        {
            tempCannonManager.GenerateFireRange();
        }
    }

    /// <summary>
    /// Removes the touch-pad handlers added in Start, the world-map icon made there and every
    /// escort still alive in the list.
    /// </summary>
    void OnDestroy()
    {
        if (TouchPad.Instance != null)
        {
            TouchPad.Instance.dragAction -= TouchDrag;
            TouchPad.Instance.pointerDownAction -= TouchDown;
            TouchPad.Instance.pointerUpAction -= TouchUp;
            TouchPad.Instance.touchingFixedUpdateAction -= Acceleration;
            TouchPad.Instance.doubleTouch -= DoubleTouch;
        }

        if (worldMapIcon != null)
        {
            Destroy(worldMapIcon.gameObject);
        }

        foreach (ShipSubController subShip in subShipList)
        {
            if (subShip != null)
            {
                Destroy(subShip.gameObject);
            }
        }
    }

    /// <summary>
    /// Stopping before starting by name means repeated docking restarts regeneration rather than
    /// running two copies at once.
    /// </summary>
    public void InIsland()
    {
        StopCoroutine("HealthRegeneration");
        StopCoroutine("SubShipHealthRegeneration");

        StartCoroutine("HealthRegeneration");
        StartCoroutine("SubShipHealthRegeneration");
    }

    public void OutIsland()
    {
        StopCoroutine("HealthRegeneration");
        StopCoroutine("SubShipHealthRegeneration");
        
        UI_Manager.Instance.ui_mainGame.healSpeech.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops regeneration and sets main and every escort to full at once, then saves the main HP so
    /// a restart loads full health.
    /// </summary>
    public void FullHealth()
    {
        StopCoroutine("HealthRegeneration");
        StopCoroutine("SubShipHealthRegeneration");
        int hp_max = myShip.myHealth.HP_MAX;
        myShip.myHealth.SetHealthPoint(hp_max, hp_max);

        UI_Manager.Instance.ui_mainGame.healSpeech.gameObject.SetActive(false);

        PlayerInfo.Instance.myData.lastLeftHp = myShip.myHealth.HP;

        foreach (ShipSubController shipSub in subShipList)
        {
            hp_max = shipSub.myShip.myHealth.HP_MAX;
            shipSub.myShip.myHealth.SetHealthPoint(hp_max, hp_max);
        }
        PlayerInfo.Instance.SaveData();
    }

    /// <summary>
    /// The timer starts at duration * HpRatio so healing continues from current HP: at 40% with 600
    /// seconds it starts at 240 and reaches full 360 seconds later. Already full ends at once
    /// without showing the heal speech.
    /// </summary>
    IEnumerator HealthRegeneration()
    {
        if(myShip.myHealth.HpRatio >= 1.0f)
        {
            yield break;
        }

        UI_Manager.Instance.ui_mainGame.healSpeech.gameObject.SetActive(true);

        float totalTime = 0;
        float duration = ConstValue.HealthRegenerationTime;
        totalTime = duration * myShip.myHealth.HpRatio;
        int prevHp = myShip.myHealth.HP;

        while (true)
        {
            totalTime += Time.deltaTime;
            float ratio = Mathf.Clamp01(totalTime / duration);
            int maxHp = myShip.myHealth.HP_MAX;
            // Integer HP from the linear ratio; HP is applied and saved only when this whole
            // number changes, not every frame.
            int currHp = (int)(maxHp * ratio);
            if(prevHp != currHp)
            {
                myShip.myHealth.SetHealthPoint(currHp, maxHp);
                PlayerInfo.Instance.myData.lastLeftHp = currHp;
                PlayerInfo.Instance.SaveData();
            }
            prevHp = currHp;

            if (ratio >= 1.0f)
            {
                break;
            }

            yield return null;
        }
        UI_Manager.Instance.ui_mainGame.healSpeech.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs once per escort timer per frame and ends only when every timer has reached the sub-ship
    /// regen duration.
    /// </summary>
    IEnumerator SubShipHealthRegeneration()
    {
        float duration = ConstValue.HealthRegenerationTimeSub;

        List<float> totalTimeList = new List<float>();

        foreach(var subShip in subShipList)
        {
            // Each escort's timer is seeded from its own HP ratio. The list index matches
            // subShipList; an escort added while this runs gets its entry in the loop below.
            totalTimeList.Add(subShip.myShip.myHealth.HpRatio * duration);
        }

        while (true)
        {
            for (int i = 0; i < subShipList.Count; i++)
            {
                ShipSubController subShip = subShipList[i];

                if (subShip == null)
                {
                    Debug.Log("보조배가 Null 이에욧");
                    continue;
                }

                // An escort appended to subShipList after this started gets its timer here, seeded
                // the same way.
                if (i == totalTimeList.Count)
                {
                    totalTimeList.Add(subShip.myShip.myHealth.HpRatio * duration);
                }

                // Timers past the duration are skipped, so full escorts stop being written.
                if (totalTimeList[i] > duration)
                {
                    continue;
                }
                totalTimeList[i] += Time.deltaTime;
                float ratio = Mathf.Clamp01(totalTimeList[i] / duration);
                int maxHp = subShip.myShip.myHealth.HP_MAX;
                int currHp = (int)(maxHp * ratio);
                subShip.myShip.myHealth.SetHealthPoint(currHp, maxHp);
            }

            bool isFull = true;
            foreach (float t in totalTimeList)
            {
                if (t < duration)
                {
                    isFull = false;
                    break;
                }
            }
            
            if (isFull)
            {
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Combat whenever the target finder holds any target, Follow otherwise; the state is pushed to
    /// the ship and all escorts only when it changes.
    /// </summary>
    void FixedUpdate()
    {
        if (myShip.targetFinder.HealthList.Count > 0)
        {
            if (state != ShipState.Combat)
            {
                state = ShipState.Combat;
                myShip.SetState(state);
                foreach (ShipSubController subShip in subShipList)
                {
                    subShip.SetState(state);
                }
            }
        }
        else
        {
            if (state != ShipState.Follow)
            {
                state = ShipState.Follow;
                myShip.SetState(state);
                foreach (ShipSubController subShip in subShipList)
                {
                    subShip.SetState(state);
                }
                myShip.SetState(state);
            }
        }

        // The ship's icon is moved and rotated only while the world map is open.
        if(UI_Manager.Instance != null)
        {
            if (UI_Manager.Instance.ui_worldMap != null)
            {
                if (UI_Manager.Instance.ui_worldMap.gameObject.activeSelf)
                {
                    if (worldMapIcon != null)
                    {
                        worldMapIcon.SetPosition(transform.position);
                        worldMapIcon.SetRotation(transform.rotation.eulerAngles.y);
                    }
                }
            }
        }
    }

    public void StopNearIslandCheck()
    {
        StopCoroutine("CheckNearIslandSpawnEnemyLevel");
    }

    public void RestartNearIslandCheck()
    {
        StopCoroutine("CheckNearIslandSpawnEnemyLevel");
        StartCoroutine("CheckNearIslandSpawnEnemyLevel");
    }

    /// <summary>
    /// Every 0.3 seconds it reports the grid cell move to the world manager, updates nearIsland and
    /// clamps the enemy spawn level to that island's range. With level 35 and a range of 10–20 the
    /// spawn level is 20; with level 5 it is 10.
    /// </summary>
    IEnumerator CheckNearIslandSpawnEnemyLevel()
    {
        if (GameManager.Instance)
        {
            // Seeds the previous cell with the current one so the first Check sees no move.
            GameManager.Instance.worldManager.GetIndex(transform.position, out PrevIndexX, out PrevIndexZ);
        }
        yield return null;
        WaitForSeconds wait = new WaitForSeconds(0.3f);
        while (true)
        {
            if (GameManager.Instance != null)
            {
                int currX, currZ;
                GameManager.Instance.worldManager.GetIndex(transform.position, out currX, out currZ);
                GameManager.Instance.worldManager.Check(PrevIndexX, PrevIndexZ, currX, currZ);

                // nearIsland is shared with NearIslandCombatCheck, which only reads it.
                nearIsland = GameManager.Instance.worldManager.GetNearIsland(transform.position);

                int minLv = EnemySpawnManager.Instance.islandSheet.dataArray[nearIsland.status.islandId].Enemylevelmin;
                int maxLv = EnemySpawnManager.Instance.islandSheet.dataArray[nearIsland.status.islandId].Enemylevelmax;
                int spawnLv = Mathf.Clamp((int)PlayerInfo.Instance.myData.mainShipLevel, minLv, maxLv);
                EnemySpawnManager.Instance.SpawnLevel = spawnLv;

                PrevIndexX = currX;
                PrevIndexZ = currZ;
            }
            yield return wait;
        }
    }

    /// <summary>
    /// The escort's slot for the selected formation comes from its lineIndex; -1 means not equipped
    /// and nothing spawns.
    /// </summary>
    public void AddSubShip(MyShipInventory data)
    {
        int selectedFormationNum = PlayerInfo.Instance.myData.selectedFormationNum;
        int lineType = (int)data.lineIndex[selectedFormationNum];
        if(lineType == -1)
        {
            Debug.Log(string.Format("{0} is not equipped : {1}",data.shipType,data.id));
            return;
        }
        Vector3 spawnPos = formationList[(int)data.lineIndex[selectedFormationNum]].transform.position;
        ShipSubController subShip = ShipGenerator.Instance.SpawnSubShip(spawnPos, transform.rotation, myShip, formationList[(int)data.lineIndex[selectedFormationNum]].transform.localPosition);

		int shipLevel = PlayerInfo.Instance.GetShipLevel(data.shipType);

        // Same tier rule as the main ship: one model tier per 100 levels, clamped to 1–10. If that
        // tier has no data or no model, the level 1 model is used.
        int modelLv = Mathf.Clamp(shipLevel / 100 + 1, 1, 10);
        ShipSubData subData = ShipDataManager.Instance.GetSubShipData(data.shipType, (EShipSub)modelLv);
        if(subData == null || subData.modelSrc == null)
        {
            subData = ShipDataManager.Instance.GetSubShipData(data.shipType, EShipSub.LEVEL_01);
        }
        ShipBaseData subShipBaseData = ShipDataManager.Instance.GetShipBaseData(data.shipType);
        subShip.SetBaseData(subShipBaseData);
        subShip.myShip.SpawnShipModel(subData.modelSrc,ELayerType.Player);
        subShip.myShip.InvenShipData = data;
        subShip.myShip.SetLevel(shipLevel);
        // Joins in the controller's current state so it matches the fleet.
        subShip.SetState(state);

        // Pop-in: from 0.3 it grows to 1.3 in 0.3 seconds, then settles to 1.0 in another 0.3.
        subShip.transform.localScale = Vector3.one * 0.3f;
        subShip.transform.DOScale(1.3f, 0.3f).OnComplete(()=>
        {
            subShip.transform.DOScale(1.0f, 0.3f);
        });

		int selectedFlag = PlayerInfo.Instance.myData.selectedFlagId;
		FlagInfo flagInfo;
		if (FlagManager.Instance.GetFlagInfo(selectedFlag, out flagInfo))
		{
			subShip.GetComponentInChildren<Flag>().SetFlag(flagInfo.flagMaterial);
		}

        // The slot records its escort before the escort joins the list.
        formationList[(int)data.lineIndex[selectedFormationNum]].SetStatus(subShip);
        subShipList.Add(subShip);
    }

    /// <summary>
    /// Stops the ship, shows or hides the slots and their backdrop, and pauses or resumes escort
    /// following.
    /// </summary>
    public void FormationMode(bool active)
    {
        rigidbody.velocity = Vector3.zero;
        formationbackObj.SetActive(active);
        foreach (FormationPos f in formationList)
        {
            f.gameObject.SetActive(active);
        }

        foreach (ShipSubController subShip in subShipList)
        {
            subShip.isFollowPause = active;
        }
    }

    /// <summary>
    /// The pad's 2D direction is moved into the XZ plane, turned into a heading, offset by 10
    /// degrees and wrapped back into 0–360: 355 becomes 365 and then 5.
    /// </summary>
    void TouchDrag(float strength, Vector3 vecNormal, Vector3 vecControl)
    {
        vecNormal.Set(vecNormal.x, 0, vecNormal.y);
        float angle = myMathf.GetAngleForward(vecNormal);
        angle += 10.0f;
        if (angle > 360)
        {
            angle -= 360;
        }
        else if (angle < 0)
        {
            angle += 360;
        }

        if(!steerSound)
        {
            // The sound band comes from the gap, taken the short way round, between the current
            // heading and the target: 10–30° plays small, 30–100° middle, and 100° or more big.
            // A gap under 10° makes no sound.
            float diff = Mathf.Abs(myMathf.GetAngleForward(transform.forward) - angle);
            if (diff > 180.0f)
            {
                diff = 360.0f - diff;
            }
            bool isPlay = false;
            if (diff > 10.0f && diff < 30.0f)
            {
                audioSource.clip = steerSmallAudioClip;
                isPlay = true;
            }
            else if (diff < 100.0f && diff >= 30.0f)
            {
                audioSource.clip = steerMiddleAudioClip;
                isPlay = true;
            }
            else if(diff >= 100.0f)
            {
                audioSource.clip = steerBigAudioClip;
                isPlay = true;
            }

            if(isPlay)
            {
                // The cooldown is armed when a sound plays; SteerSoundCoolTimeOver clears it six
                // seconds later.
                Invoke("SteerSoundCoolTimeOver", 6.0f);
                audioSource.Play();
                steerSound = true;
            }
        }

        // The target angle is set on every drag whether or not a sound played.
        myShip.SetTargetAngle(angle);
    }

    void SteerSoundCoolTimeOver()
    {
        steerSound = false;
    }

    /// <summary>
    /// Any new touch takes manual control and cancels auto-drive.
    /// </summary>
    void TouchDown(float strength, Vector3 vecNormal, Vector3 vecControl)
    {
        myShip.isMove = true;
		SetAutoDriveMode(false, 0.0f);
    }

    void TouchUp(float strength, Vector3 vecNormal, Vector3 vecControl)
    {
        myShip.isMove = false;
        myShip.Reset();
    }

	Coroutine autoDriveCoroutine;
    [SerializeField] GameObject autodirveUIObj;
    [SerializeField] CanvasGroup autoCanvas;
    [SerializeField] Text precentText;
    [SerializeField] Image autoBoostGaugeImage;

    /// <summary>
    /// Double-tap auto-drive: a ray from the camera up to 1000 units hits the Water layer, and the
    /// flat direction from the ship to that point becomes the drive heading. A tap that hits no
    /// water changes nothing.
    /// </summary>
    void DoubleTouch(Vector2 screenPos)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPos);
        Debug.DrawRay(ray.origin, ray.direction * 1000.0f, Color.red, 3.0f);
        RaycastHit hit;
        if (Physics.Raycast(ray,out hit,1000.0f, LayerMask.GetMask("Water")))
        {
            Vector3 toward = hit.point - transform.position;
            toward.y = 0;
            toward.Normalize();
            float targetAngle = myMathf.GetAngleForward(toward);
            SetAutoDriveMode(true, targetAngle);
        }
    }

    /// <summary>
    /// Runs each physics step while touching; input strength scales the ship's base acceleration.
    /// </summary>
    void Acceleration(float strength, Vector3 vecNormal, Vector3 vecControl)
    {
        myShip.Acceleration(strength * myShip.acceleration);
    }

	/// <summary>
	/// Turning on only acts when no drive is running, so a second double-tap during a drive keeps
	/// the first heading. Turning off always resets the wind factor to 1 and calls Reset, even with
	/// no drive running.
	/// </summary>
	public void SetAutoDriveMode(bool isActive, float angle = 0.0f)
	{
		if (isActive)
		{
			if(autoDriveCoroutine == null)
            {
				autoDriveCoroutine = StartCoroutine(AutoDrive(angle));
                // Same angle-to-rotation conversion as in AutoDrive and DestinationCoroutine, so
                // the arrow points along the heading.
                autoDriveArrowTrans.rotation = Quaternion.Euler(0, -angle + 90, 0);
                StopCoroutine("FollowingWindIncrease");
                StartCoroutine("FollowingWindIncrease");
            }
		}
		else
		{
			if (autoDriveCoroutine != null)
			{
				StopCoroutine(autoDriveCoroutine);
				autoDriveCoroutine = null;
                StopCoroutine("FollowingWindIncrease");
                if(autodirveUIObj.activeSelf)
                {
                    autodirveUIObj.SetActive(false);
                }
			}
            myShip.followingWindFactor = 1.0f;
            myShip.Reset();
		}
		// The arrow's visibility follows the requested mode in both branches.
		autoDriveArrowTrans.gameObject.SetActive(isActive);
	}

    /// <summary>
    /// Over six seconds the gauge fills and the wind factor rises linearly from 1.0 to 1.5: after 3
    /// seconds the ratio is 0.5, the factor 1.25 and the text 125%. At the end the text shows the
    /// max label, holds for 1.8 seconds and fades out in 0.6.
    /// </summary>
    IEnumerator FollowingWindIncrease()
    {
        if(!autodirveUIObj.activeSelf)
        {
            autodirveUIObj.SetActive(true);
            if(!autoCanvas.gameObject.activeSelf)
            {
                autoCanvas.gameObject.SetActive(true);
            }
            // Kills any running fade so a restart during a fade-out starts again from transparent.
            autoCanvas.DOKill();
            autoCanvas.alpha = 0;
            autoCanvas.DOFade(1, 0.6f);
        }

        float totalTime = 0.0f;
        float duration = 6.0f;
        while(true)
        {
            totalTime += Time.deltaTime;
            float ratio = totalTime / duration;
            autoBoostGaugeImage.fillAmount = ratio;
            // Lerp clamps its ratio, so a last frame that overshoots 1 still gives 1.5.
            float windFactor = Mathf.Lerp(1.0f, 1.5f, ratio);
            myShip.followingWindFactor = windFactor;
            if(ratio >= 1.0f)
            {
                precentText.text = LanguageManager.Instance.translate("key_max");
                break;
            }
            precentText.text = ((int)(windFactor * 100) +"%");
            yield return null;
        }
        yield return new WaitForSeconds(1.8f);
        autoCanvas.DOFade(0, 0.6f).OnComplete(() => {
            autoCanvas.gameObject.SetActive(false);
        });
    }

    public Coroutine destinationCoroutine;

	/// <summary>
	/// Holds the heading with full base acceleration every physics step until stopped through
	/// SetAutoDriveMode.
	/// </summary>
	IEnumerator AutoDrive(float angle)
	{
		WaitForFixedUpdate wait = new WaitForFixedUpdate();
		while (true)
		{
            myShip.SetTargetAngle(angle);
            myShip.Acceleration(myShip.acceleration);
			autoDriveArrowTrans.rotation = Quaternion.Euler(0, -angle + 90, 0);
			yield return wait;
		}
	}

	/// <summary>
	/// Only one destination coroutine runs at a time; null clears the destination and hides the
	/// arrow.
	/// </summary>
	public void SetDestination(Island island)
	{
		if(destinationCoroutine != null)
		{
			StopCoroutine(destinationCoroutine);
			destinationCoroutine = null;
		}

		if(island == null)
		{
			destinationArrowTrans.gameObject.SetActive(false);
		}
		else
		{
			destinationCoroutine = StartCoroutine(DestinationCoroutine(island));
		}
	}

	/// <summary>
	/// The dock position is read once, then each physics step the arrow turns toward it on the flat
	/// plane.
	/// </summary>
	IEnumerator DestinationCoroutine(Island island)
	{
		Vector3 pos = island.myDock.transform.position;
		destinationArrowTrans.gameObject.SetActive(true);
		WaitForFixedUpdate wait = new WaitForFixedUpdate();
		while(true)
		{
			Vector3 toward = pos - transform.position;
			toward.y = 0;
			toward.Normalize();
			float targetAngle = myMathf.GetAngleForward(toward);
			destinationArrowTrans.rotation = Quaternion.Euler(0, -targetAngle + 90, 0);
			yield return wait;
		}
	}

	/// <summary>
	/// Impacts with relative speed under 3 are ignored; faster ones shake the camera only if the
	/// other object has a different tag.
	/// </summary>
	void OnCollisionEnter(Collision other)
	{
        if(other.relativeVelocity.magnitude < 3.0f)
        {
            return;
        }
        if(!other.gameObject.CompareTag(this.gameObject.tag))
        {
            CameraShakeManager.Instance.CameraShakeRotate(0.4f, 0.4f);
        }
	}

	

	/// <summary>
	/// Polls every 0.5 seconds for an uncleared nearest island with a dock. Within 100 units
	/// (compared as squared distances, 10000) it shows the island status and stays in the inner
	/// loop until the ship is 100 or more away, then hides it.
	/// </summary>
	IEnumerator NearIslandCombatCheck()
	{
        WaitForSeconds wait = new WaitForSeconds(0.5f);
		while (true)
		{
                if(nearIsland == null)
                {
                    yield return wait;
                }
                else if(PlayerInfo.Instance.GetIsClearIsland(nearIsland.status.islandId))
                {
                    yield return wait;
                }
                else if(nearIsland.myDock == null)
                {
                    yield return wait;
                }
                else
                {
                    Vector3 toDockPos = nearIsland.myDock.transform.position - transform.position;
                    if (toDockPos.sqrMagnitude < 100 * 100)
                    {
						UI_Manager.Instance.ui_mainGame.ui_islandStatus.SetIsland(nearIsland);
						while (true)
                        {
                            // Reads nearIsland afresh each pass, so it follows whichever island
                            // the spawn-level coroutine last found.
                            toDockPos = nearIsland.myDock.transform.position - transform.position;
							// Starts the first-island tutorial once within 90 units, if it was
							// never had and isn't playing now.
							if(!TutorialManager.Instance.IsHadTutorial("firstisland") 
								&& (toDockPos.sqrMagnitude < 90 * 90)
								&& !TutorialManager.Instance.IsPlaying("firstisland"))
							{
								TutorialManager.Instance.StartTutorial("firstisland");
							}
							if (toDockPos.sqrMagnitude >= 100 * 100)
                            {
								UI_Manager.Instance.ui_mainGame.ui_islandStatus.gameObject.SetActive(false);
								break;
							}

							yield return wait;
                        }
                    }
                    yield return wait;

                }
		}
	}

	/// <summary>
	/// Snaps each escort to its target's offset, scaled by the argument, matching its rotation and
	/// zeroing both velocities so no motion carries over.
	/// </summary>
	public void SubShipsTeleport(float scale = 1.0f)
	{
        state = ShipState.Follow;
        foreach (ShipSubController sub in subShipList)
		{
            Vector3 pos = sub.targetTrans.TransformVector(sub.offset * scale) + sub.targetTrans.position;
            sub.SetState(state);
			sub.myShip.Reset();
            sub.transform.position = pos;
			sub.transform.rotation = sub.targetTrans.rotation;
            sub.myShip.rigidbody.velocity = Vector3.zero;
            sub.myShip.rigidbody.angularVelocity = Vector3.zero;
		}
	}

    /// <summary>
    /// Registered as a hit callback in Awake, so the saved HP follows every hit.
    /// </summary>
    void HitHpBar()
    {
        PlayerInfo.Instance.myData.lastLeftHp = myShip.myHealth.HP;
        PlayerInfo.Instance.SaveData();
    }

    /// <summary>
    /// The chosen id is saved even if no flag info is found; the main ship and all escorts are
    /// repainted only when it is.
    /// </summary>
    public void ChangeFlag(int flagNum)
    {
        PlayerInfo.Instance.myData.selectedFlagId = flagNum;
        int selectedFlag = PlayerInfo.Instance.myData.selectedFlagId;
        FlagInfo flagInfo;
        if (FlagManager.Instance.GetFlagInfo(selectedFlag, out flagInfo))
        {
            GetComponentInChildren<Flag>().SetFlag(flagInfo.flagMaterial);
            foreach (ShipSubController subShip in subShipList)
            {
                subShip.GetComponentInChildren<Flag>().SetFlag(flagInfo.flagMaterial);
            }
        }
        PlayerInfo.Instance.SaveData();
    }

    #region 스킬관련

    /// <summary>
    /// Counters, not flags, so overlapping zones stack: entering two fogs and leaving one keeps the
    /// fog on.
    /// </summary>
    private int fogOverlapCount;
    private int bushOverlapCount;
    private int sunkenOverlapCount;

    public void EnterFog()
    {
        fogOverlapCount++;

        CheckFog();
    }
    public void ExitFog()
    {
        fogOverlapCount--;

        CheckFog();
    }
    /// <summary>
    /// The smoke object is turned on directly but off through its own Off method; the passive-skill
    /// fog icon follows the count either way.
    /// </summary>
    private void CheckFog()
    {
        bool isChanged = false;

        if (fogOverlapCount > 0)
        {
            if (!UI_Manager.Instance.smokeObj.gameObject.activeSelf)
            {
                UI_Manager.Instance.smokeObj.gameObject.SetActive(true);
            }

            UI_Manager.Instance.ui_passiveSkill.FogSetActive(true, out isChanged);
        }
        else
        {
            if (UI_Manager.Instance.smokeObj.gameObject.activeSelf)
            {
                UI_Manager.Instance.smokeObj.Off();
            }

            UI_Manager.Instance.ui_passiveSkill.FogSetActive(false, out isChanged);
        }
    }

    public void EnterBush()
    {
        bushOverlapCount++;

        CheckBush();
    }
    public void ExitBush()
    {
        bushOverlapCount--;

        CheckBush();
    }
    /// <summary>
    /// The bush icon is shown while at least one bush overlaps.
    /// </summary>
    private void CheckBush()
    {
        bool isChanged = false;

        if (bushOverlapCount > 0)
        {
            UI_Manager.Instance.ui_passiveSkill.BushSetActive(true, out isChanged);
        }
        else
        {
            UI_Manager.Instance.ui_passiveSkill.BushSetActive(false, out isChanged);
        }
    }

    public void EnterSunken()
    {
        sunkenOverlapCount++;

        CheckSunken();
    }
    public void ExitSunken()
    {
        sunkenOverlapCount--;

        CheckSunken();
    }
    /// <summary>
    /// Sunken overlaps drive the rock icon in the passive-skill UI.
    /// </summary>
    private void CheckSunken()
    {
        bool isChanged = false;

        if (sunkenOverlapCount > 0)
        {
            UI_Manager.Instance.ui_passiveSkill.RockSetActive(true, out isChanged);
        }
        else
        {
            UI_Manager.Instance.ui_passiveSkill.RockSetActive(false, out isChanged);
        }
    }
    #endregion
}

/*
 * Keeps the player's saved profile in one persistent singleton component: a serialized MyData
 * object, plus separate ObscuredPrefs keys for owned flags and sub ships, ship levels, cleared
 * islands, doors, bosses and patrol cooldowns. Awake loads or creates the profile, applies the
 * daily reset and defaults, and saves. Start registers a load and a save handler with
 * GoogleCloudManager; on iOS these copy the same data to and from the iCloud key-value store
 * instead. Currency changes go through AddMoney, which updates MyData at once and animates
 * separate SHOW values for display. A SerializationBinder limits which types the profile
 * deserializer will bind.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using SA.iOS.Foundation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PlayerInfo : MonoBehaviour
{

    /// <summary>
    /// Holds the live instance. Awake on the first component to wake sets it, and the Instance
    /// getter reads it.
    /// </summary>
    private static PlayerInfo sInstance = null;

    public static PlayerInfo Instance
    {
        get
        {
            // When no instance exists, one is created on a new GameObject. Unity runs Awake during
            // AddComponent on an active object, so Awake loads the data and sets sInstance before
            // this assignment, which then stores the same component.
            if (sInstance == null)
            {
                sInstance = new GameObject("@PlayerInfo").AddComponent<PlayerInfo>();
                DontDestroyOnLoad(sInstance.gameObject);
            }
            return sInstance;
        }
    }

    /// <summary>
    /// Inspector switch: when true on the first instance, Awake erases every ObscuredPrefs key
    /// before loading, so LoadData builds a fresh starter profile.
    /// </summary>
    public bool dataDelete;
    /// <summary>
    /// The serialized profile. SaveData writes it as one Base64 string under MYDATA; flags, ships,
    /// islands, doors and bosses live under their own keys outside it.
    /// </summary>
    public MyData myData;
    private const string MYDATA = "MyData";

    public delegate void eventCallBack();
    /// <summary>
    /// Invoked by AddMoney after a balance changes, before the displayed counters have caught up.
    /// </summary>
    public eventCallBack onMoneyModify;

    /// <summary>
    /// Cloud-side island key. Local island state uses islandClear instead, so island 5 is stored as
    /// "Cube_Island_5" locally and as "clearIslandKey_5" in the cloud.
    /// </summary>
    private const string CLOUD_ISLAND_KEY = "clearIslandKey_{0}";
    /// <summary>
    /// Local key for a patrol cooldown string. In the cloud the same value is stored under the bare
    /// patrol key.
    /// </summary>
    private const string COOLTIMEKEY = "COOLTIME_{0}";

    #region SHOWMONEYvar & Coroutine
    /// <summary>
    /// Displayed balances that trail myData while MoneyCoroutine animates. Awake and the cloud
    /// loaders set them equal to myData.
    /// </summary>
    public long SHOWGOLD { get; set; }
    public long SHOWFISH { get; set; }
    public long SHOWWOOD { get; set; }
    public long SHOWIRON { get; set; }
    public long SHOWDIAMOND { get; set; }

    public string facebookURL { get; private set; }
    public string youtubeURL { get; private set; }

    Coroutine ironCoroutine;
    Coroutine fishCoroutine;
    Coroutine goldCoroutine;
    Coroutine diamondCoroutine;
    Coroutine woodCoroutine;
    #endregion

    /// <summary>
    /// While true, the gold counter animation (or the diamond one, for the next field) waits before
    /// starting, so the displayed value holds still.
    /// </summary>
    public bool waitActionGold;
    public bool waitActionDiamond;


    /// <summary>
    /// Reused by GetShipLevel to build the level key without string.Format.
    /// </summary>
    StringBuilder sb = new StringBuilder(64);

    #region shipKey
    /// <summary>
    /// Key formats: flag 3 gives "Flag_3" and "Flag_3_ADS". Rapid gives "Ship_Rapid_IsHave" and
    /// "Ship_Rapid_Level". Door (1, 3, 2) gives "Cube1_Island_3_Door_2".
    /// </summary>
    private const string flagKey = "Flag_{0}";
    private const string flagAdsKey = "Flag_{0}_ADS";
    private const string shipKey = "Ship_{0}";
    private const string levelKey = "_Level";
    private const string haveKey = "_IsHave";
    private const string islandClear = "Cube_Island_{0}";
    private const string worldDoorClear = "Cube{0}_Island_{1}_Door_{2}";
    #endregion


    #region 추가 출정 가능한 부대 개수
    /// <summary>
    /// 추가 출정 가능한 부대 개수
    /// </summary>
    public int MaxSubShipCount
    {
        get
        {
            // The base count depends on cleared islands. Below island_clear_4 it stays 3, and each
            // band from island_clear_4 up to island_clear_7 and beyond adds one, reaching at most
            // 7.
            int defalutShipCount = 3;
            int islandClearCount = Instance.ClearIslandCount;
            if (islandClearCount >= ConstValue.island_clear_4 && islandClearCount < ConstValue.island_clear_5)
            {
                defalutShipCount = 4;
            }
            else if (islandClearCount >= ConstValue.island_clear_5 && islandClearCount < ConstValue.island_clear_6)
            {
                defalutShipCount = 5;
            }
            else if (islandClearCount >= ConstValue.island_clear_6 && islandClearCount < ConstValue.island_clear_7)
            {
                defalutShipCount = 6;
            }
            else if (islandClearCount >= ConstValue.island_clear_7)
            {
                defalutShipCount = 7;
            }

            int sailorBonus = 0;


            // Only the first sailor in this list is consulted. If owned, level 1 adds one and
            // level 2 adds two; any other level adds nothing. For example, a clear count in the
            // island_clear_5 band with that sailor at level 2 gives 5 + 2 = 7.
            List<ESailor> sailors = SailorDataManager.Instance.skill_subshipUnLimit;
            if (sailors.Count > 0)
            {
                MySailorInventory inven = MyInventoryDataManager.Instance.GetMySailorData(sailors[0]);
                if (inven.isHave)
                {
                    if (inven.level == 1)
                    {
                        sailorBonus = 1;
                    }
                    else if (inven.level == 2)
                    {
                        sailorBonus = 2;
                    }
                }
            }

            return defalutShipCount + sailorBonus;
        }
    }
    #endregion

    #region 플레이어 함선 최대체력
    /// <summary>  
    ///  플레이어 함선 최대체력
    /// </summary>  
    public int PlayerShipHpMax
    {
        get
        {
            // Health comes from the Main ship sheet row at the current main ship level.
            return ShipDataManager.Instance.GetShipSheetData(EShipType.Main, (int)Instance.myData.mainShipLevel).health;
        }
    }
    #endregion

    #region 출항 가능한 함선 <- 플레이어 함선, +서브함선 출항 가능한 개수, + 예비함대
    /// <summary>
    /// 출항 가능한 함선 <- 플레이어 함선, +서브함선 출항 가능한 개수, + 예비함대
    /// </summary>
    public int UseShipCount
    {
        get
        {
            int count = 0;

            // Each owned ship contributes its base data useCount, and reserveShipCount is added on
            // top. For example, ships with useCount 1 and 2 plus a reserve of 3 give 6.
            foreach (KeyValuePair<int, MyShipInventory> pair in MyInventoryDataManager.Instance.myShipDataDic)
            {
                ShipBaseData d = ShipDataManager.Instance.GetShipBaseData(pair.Value.shipType);
                count += d.useCount;
            }

            count += (int)myData.reserveShipCount;
            return count;
        }
    }
    #endregion


    private void Awake()
    {
        // Only the first instance initializes; any later one destroys its own GameObject in the
        // else branch.
        if (sInstance == null)
        {
            // Clears all pending Android notifications at startup.
            SA.Android.App.AN_NotificationManager.CancelAll();

            if (dataDelete)
            {
                Debug.Log("삭제완료");
                ObscuredPrefs.DeleteAll();
            }
            DontDestroyOnLoad(this.gameObject);
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            // LoadData must run before anything below reads myData.
            LoadData();

            // Displayed counters start equal to the loaded balances, so no animation plays on
            // launch.
            SHOWGOLD = (long)myData.gold;
            SHOWFISH = (long)myData.fish;
            SHOWWOOD = (long)myData.wood;
            SHOWIRON = (long)myData.iron;
            SHOWDIAMOND = (long)myData.diamond;

            this.facebookURL = "https://social.example/studio-page";
            this.youtubeURL = "https://video.example/channel/studio-channel";

            sInstance = this;

            // A month of zero means no connection has been recorded yet. Otherwise the daily pack
            // resets when the day or the month differs. For example, last seen on 5 March and now
            // 5 April leaves the day equal but the month different, so the reset still runs. A
            // year change that lands on the same month and day does not reset.
            if (myData.lastConnectedMonth == 0)
            {
                myData.lastConnectedMonth = DateTime.Now.Month;
                myData.lastConnectedDay = DateTime.Now.Day;
                myData.isTodayPackCanBuy = true;

            }
            else
            {
                if (myData.lastConnectedDay != DateTime.Now.Day)
                {
                    myData.isTodayPackCanBuy = true;
                    myData.isRefreshTodayPack = false;
                    myData.todayPackRefreshCount = 0;

                }
                else if (myData.lastConnectedMonth != DateTime.Now.Month)
                {
                    myData.isTodayPackCanBuy = true;
                    myData.isRefreshTodayPack = false;
                    myData.todayPackRefreshCount = 0;
                }

                myData.lastConnectedMonth = DateTime.Now.Month;
                myData.lastConnectedDay = DateTime.Now.Day;

            }

            // The frame rate comes from the saved preference: 60 when set, otherwise 30.
            if (myData.isTargetFps60)
            {
                Application.targetFrameRate = 60;
            }
            else
            {
                Application.targetFrameRate = 30;
            }

            // Each achievement level is floored at 1, so a profile holding zero or a negative
            // level starts at level 1.
            if (myData.achievement_lvl_attend <= 0)
            {
                myData.achievement_lvl_attend = 1;
            }


            if (myData.achievement_lvl_level <= 0)
            {
                myData.achievement_lvl_level = 1;
            }


            if (myData.achievement_lvl_getcrew <= 0)
            {
                myData.achievement_lvl_getcrew = 1;
            }


            if (myData.achievement_lvl_getisland <= 0)
            {
                myData.achievement_lvl_getisland = 1;
            }


            if (myData.achievement_lvl_killenemy <= 0)
            {
                myData.achievement_lvl_killenemy = 1;
            }


            if (myData.achievement_lvl_getflag <= 0)
            {
                myData.achievement_lvl_getflag = 1;
            }
            if (myData.achievement_lvl_killboss <= 0)
            {
                myData.achievement_lvl_killboss = 1;
            }

            // Persists the date stamps, the pack flags and the floored levels.
            SaveData();
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        // Sub-ship types that CheckSubShip may unlock. The list stays empty until Start runs.
        spawnShipType.Add(EShipType.Normal);
        spawnShipType.Add(EShipType.Rapid);
        spawnShipType.Add(EShipType.Cannon);
        spawnShipType.Add(EShipType.Gas);
        spawnShipType.Add(EShipType.Guide);
        spawnShipType.Add(EShipType.Multi);

        // The cloud manager calls these when it loads or saves; on iOS the iCloud pair stands in.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            GoogleCloudManager.Instance.loadAction += ICloudLoad;
            GoogleCloudManager.Instance.saveAction += ICloudSave;
        }
        else
        {
            GoogleCloudManager.Instance.loadAction += GoogleCloudLoad;
            GoogleCloudManager.Instance.saveAction += GoogleCloudSave;
        }
    }
    /// <summary>
    /// Stages the profile and every per-key value in GoogleCloudManager, in this order: MyData as
    /// Base64 of its binary form, then doors, flags, ship ownership and levels, boss clears, patrol
    /// cooldowns and island clears. Each value is read through this class's ObscuredPrefs getters.
    /// </summary>
    void GoogleCloudSave()
    {
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        System.IO.MemoryStream mem = new System.IO.MemoryStream();
        bf.Serialize(mem, myData);
        GoogleCloudManager.Instance.SetString(MYDATA, Convert.ToBase64String(mem.GetBuffer()));

        // Only doors of cube 1 are covered: islands 1 to 6 with doors 0 to 3, giving 24 keys.
        for (int i = 1; i <= 6; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                string key = string.Format(worldDoorClear, 1, i, j);
                bool isClear = GetIsClearDoor(1, i, j);
                GoogleCloudManager.Instance.SetBool(key, isClear);
            }
        }

        foreach (FlagInfo data in FlagManager.Instance.flagList)
        {
            string key = string.Format(flagKey, data.id);
            string adsKey = string.Format(flagAdsKey, data.id);
            GoogleCloudManager.Instance.SetBool(key, IsHaveFlag(data.id));
            GoogleCloudManager.Instance.SetInt(adsKey, GetFlagAdsCount(data.id));
        }

        // Ship types with enum values 1 to 13 are stored; value 0 is not.
        for (int i = 1; i < 14; i++)
        {
            string key = string.Format(shipKey, ((EShipType)i).ToString()) + haveKey;
            string keyLevel = string.Format(shipKey, ((EShipType)i).ToString()) + levelKey;

            GoogleCloudManager.Instance.SetBool(key, IsHaveSubShip((EShipType)i));
            GoogleCloudManager.Instance.SetInt(keyLevel, GetShipLevel((EShipType)i));
        }

        // Worlds 1 to 6 of cube 1 supply the boss and patrol keys, so GameManager and its
        // worldMaker must exist when this runs.
        for (int j = 1; j <= 6; j++)
        {
            WorldData worldData = GameManager.Instance.worldMaker.GetWorldData(1, j);
            foreach (BossStatus bossStatus in worldData.bossStatusList)
            {
                GoogleCloudManager.Instance.SetBool(bossStatus.bossKey, GetIsClearBoss(bossStatus.bossKey));
            }

            foreach (PatrolStatus patrolStatus in worldData.patrolStatusList)
            {
                // Patrol cooldowns are copied as raw strings, and a missing local value is sent as
                // an empty string.
                string key = string.Format(COOLTIMEKEY, patrolStatus.patrolKey);
                GoogleCloudManager.Instance.SetString(patrolStatus.patrolKey, ObscuredPrefs.GetString(key, ""));
            }

            
        }

        // Island clears 0 to 209 are stored under the cloud key format, independent of the
        // ConstValue.islandCount used by ClearIslandCount.
        for (int j = 0; j < 210; j++)
        {
            string key = string.Format(CLOUD_ISLAND_KEY, j);
            bool isClear = GetIsClearIsland(j);
            GoogleCloudManager.Instance.SetBool(key, isClear);
        }





    }


    /// <summary>
    /// When the cloud holds a MyData string, replaces the local profile with it and then overwrites
    /// every per-key value from the cloud. Any key missing from the cloud reads as false, 0 or
    /// empty and is written locally as such.
    /// </summary>
    private void GoogleCloudLoad()
    {
        string datastr = GoogleCloudManager.Instance.GetString(MYDATA, "");
        if (!string.IsNullOrEmpty(datastr))
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            bf.Binder = new MyDataBinder();
            System.IO.MemoryStream mem = new System.IO.MemoryStream(Convert.FromBase64String(datastr));
            myData = (MyData)bf.Deserialize(mem);

            // A cloud profile with a main ship level below 10 is raised to 10.
            if (myData.mainShipLevel < 10)
            {
                myData.mainShipLevel = 10;
            }

            // Saved first so the local copy matches the profile just loaded.
            SaveData();

            // Displayed counters jump straight to the loaded balances, with no animation.
            SHOWDIAMOND = (long)myData.diamond;
            SHOWGOLD = (long)myData.gold;
            SHOWFISH = (long)myData.fish;
            SHOWWOOD = (long)myData.wood;
            SHOWIRON = (long)myData.iron;

        }
        else
        {
            // With no cloud profile, the local one is kept and re-saved, and so are the local
            // flags that the per-key loops below would overwrite.
            SaveData();
            return;
        }

        for (int i = 1; i <= 6; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                string key = string.Format(worldDoorClear, 1, i, j);
                bool isClear = GoogleCloudManager.Instance.GetBool(key, false);
                SetClearDoor(1, i, j, isClear);
            }
        }

        foreach (FlagInfo data in FlagManager.Instance.flagList)
        {
            string key = string.Format(flagKey, data.id);
            string adsKey = string.Format(flagAdsKey, data.id);
            bool isHave = GoogleCloudManager.Instance.GetBool(key, false);
            int count = GoogleCloudManager.Instance.GetInt(adsKey, 0);
            // A flag absent from the cloud is marked as not owned locally.
            BuyFlag(data.id, isHave);
            SetFlagAdsCount(data.id, count);
        }

        for (int i = 1; i < 14; i++)
        {
            string key = string.Format(shipKey, ((EShipType)i).ToString()) + haveKey;
            string keyLevel = string.Format(shipKey, ((EShipType)i).ToString()) + levelKey;

            bool isHave = GoogleCloudManager.Instance.GetBool(key, false);
            // A missing cloud level reads as 0 here, and that 0 is then stored locally.
            // GetShipLevel falls back to 1 only when the local key itself is missing.
            int level = GoogleCloudManager.Instance.GetInt(keyLevel, 0);

            SetShipLevel((EShipType)i, level);
            BuySubShip((EShipType)i, isHave);
        }

        for (int j = 1; j <= 6; j++)
        {
            WorldData worldData = GameManager.Instance.worldMaker.GetWorldData(1, j);
            foreach (BossStatus bossStatus in worldData.bossStatusList)
            {
                bool isClear = GoogleCloudManager.Instance.GetBool(bossStatus.bossKey, false);
                SetClearBoss(bossStatus.bossKey, isClear);
            }

            foreach (PatrolStatus patrolStatus in worldData.patrolStatusList)
            {
                string key = string.Format(COOLTIMEKEY, patrolStatus.patrolKey);
                string value = GoogleCloudManager.Instance.GetString(patrolStatus.patrolKey, "");
                // Writes back under the local COOLTIME_ prefix, the reverse of the mapping used on
                // save.
                ObscuredPrefs.SetString(key, value);
            }
            
        }

        for (int j = 0; j < 210; j++)
        {
            string key = string.Format(CLOUD_ISLAND_KEY, j);
            bool isClear = GoogleCloudManager.Instance.GetBool(key, false);
            SetClearIsland(j, isClear);
        }


    }


    /// <summary>
    /// Writes the same data under the same keys as GoogleCloudSave, into the iOS ubiquitous
    /// key-value store.
    /// </summary>
    void ICloudSave()
    {
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        System.IO.MemoryStream mem = new System.IO.MemoryStream();
        bf.Serialize(mem, myData);
        ISN_NSUbiquitousKeyValueStore.SetString(MYDATA, Convert.ToBase64String(mem.GetBuffer()));


        for (int i = 1; i <= 6; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                string key = string.Format(worldDoorClear, 1, i, j);
                bool isClear = GetIsClearDoor(1, i, j);
                ISN_NSUbiquitousKeyValueStore.SetBool(key, isClear);
            }
        }

        foreach (FlagInfo data in FlagManager.Instance.flagList)
        {
            string key = string.Format(flagKey, data.id);
            string adsKey = string.Format(flagAdsKey, data.id);
            ISN_NSUbiquitousKeyValueStore.SetBool(key, IsHaveFlag(data.id));
            ISN_NSUbiquitousKeyValueStore.SetInt(adsKey, GetFlagAdsCount(data.id));
        }

        for (int i = 1; i < 14; i++)
        {
            string key = string.Format(shipKey, ((EShipType)i).ToString()) + haveKey;
            string keyLevel = string.Format(shipKey, ((EShipType)i).ToString()) + levelKey;

            ISN_NSUbiquitousKeyValueStore.SetBool(key, IsHaveSubShip((EShipType)i));
            ISN_NSUbiquitousKeyValueStore.SetInt(keyLevel, GetShipLevel((EShipType)i));
        }

        for (int j = 1; j <= 6; j++)
        {
            WorldData worldData = GameManager.Instance.worldMaker.GetWorldData(1, j);
            foreach (BossStatus bossStatus in worldData.bossStatusList)
            {

                ISN_NSUbiquitousKeyValueStore.SetBool(bossStatus.bossKey, GetIsClearBoss(bossStatus.bossKey));

            }

            foreach (PatrolStatus patrolStatus in worldData.patrolStatusList)
            {
                string key = string.Format(COOLTIMEKEY, patrolStatus.patrolKey);
                ISN_NSUbiquitousKeyValueStore.SetString(patrolStatus.patrolKey, ObscuredPrefs.GetString(key, ""));
            }
        }


        for (int j = 0; j < 210; j++)
        {
            string key = string.Format(CLOUD_ISLAND_KEY, j);
            bool isClear = GetIsClearIsland(j);
            ISN_NSUbiquitousKeyValueStore.SetBool(key, isClear);
        }


    }

    /// <summary>
    /// Mirrors GoogleCloudLoad against the iOS key-value store, reading each key as an object and
    /// taking its BoolValue, IntValue or StringValue.
    /// </summary>
    void ICloudLoad()
    {
        string datastr = ISN_NSUbiquitousKeyValueStore.KeyValueStoreObjectForKey(MYDATA).StringValue;

        if (!string.IsNullOrEmpty(datastr))
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            bf.Binder = new MyDataBinder();
            System.IO.MemoryStream mem = new System.IO.MemoryStream(Convert.FromBase64String(datastr));
            myData = (MyData)bf.Deserialize(mem);

            // Same floor of 10 as the Google loader.
            if (myData.mainShipLevel < 10)
            {
                myData.mainShipLevel = 10;
            }

            SaveData();

            SHOWDIAMOND = (long)myData.diamond;
            SHOWGOLD = (long)myData.gold;
            SHOWFISH = (long)myData.fish;
            SHOWWOOD = (long)myData.wood;
            SHOWIRON = (long)myData.iron;

        }
        else
        {
            // As in the Google loader, the local profile is kept and re-saved, and the per-key
            // loops are skipped.
            SaveData();
            return;
        }

        for (int i = 1; i <= 6; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                string key = string.Format(worldDoorClear, 1, i, j);
                ISN_NSKeyValueObject data = ISN_NSUbiquitousKeyValueStore.KeyValueStoreObjectForKey(key);
                // Doors, flags, ships, bosses, patrols and islands follow in the same order and
                // with the same key formats as ICloudSave.
                SetClearDoor(1, i, j, data.BoolValue);
            }
        }

        foreach (FlagInfo data in FlagManager.Instance.flagList)
        {
            string key = string.Format(flagKey, data.id);
            string adsKey = string.Format(flagAdsKey, data.id);
            ISN_NSKeyValueObject isHave = ISN_NSUbiquitousKeyValueStore.KeyValueStoreObjectForKey(key);
            ISN_NSKeyValueObject count = ISN_NSUbiquitousKeyValueStore.KeyValueStoreObjectForKey(adsKey);
            BuyFlag(data.id, isHave.BoolValue);
            SetFlagAdsCount(data.id, count.IntValue);
        }

        for (int i = 1; i < 14; i++)
        {
            string key = string.Format(shipKey, ((EShipType)i).ToString()) + haveKey;
            string keyLevel = string.Format(shipKey, ((EShipType)i).ToString()) + levelKey;
            ISN_NSKeyValueObject isHave = ISN_NSUbiquitousKeyValueStore.KeyValueStoreObjectForKey(key);
            ISN_NSKeyValueObject level = ISN_NSUbiquitousKeyValueStore.KeyValueStoreObjectForKey(keyLevel);

            // The level is set before ownership, the same order as in the Google loader.
            SetShipLevel((EShipType)i, level.IntValue);
            BuySubShip((EShipType)i, isHave.BoolValue);
        }

        for (int j = 1; j <= 6; j++)
        {
            WorldData worldData = GameManager.Instance.worldMaker.GetWorldData(1, j);
            foreach (BossStatus bossStatus in worldData.bossStatusList)
            {
                ISN_NSKeyValueObject isClear = ISN_NSUbiquitousKeyValueStore.KeyValueStoreObjectForKey(bossStatus.bossKey);
                SetClearBoss(bossStatus.bossKey, isClear.BoolValue);
            }

            foreach (PatrolStatus patrolStatus in worldData.patrolStatusList)
            {
                string key = string.Format(COOLTIMEKEY, patrolStatus.patrolKey);
                ISN_NSKeyValueObject value = ISN_NSUbiquitousKeyValueStore.KeyValueStoreObjectForKey(patrolStatus.patrolKey);
                ObscuredPrefs.SetString(key, value.StringValue);
            }
            
        }


        for (int j = 0; j < 210; j++)
        {
            string key = string.Format(CLOUD_ISLAND_KEY, j);
            ISN_NSKeyValueObject data = ISN_NSUbiquitousKeyValueStore.KeyValueStoreObjectForKey(key);
            SetClearIsland(j, data.BoolValue);
        }
    }


    /// <summary>
    /// Reads the profile from ObscuredPrefs, or builds and saves a starter profile when none is
    /// stored. A stored profile is deserialized through MyDataBinder, which throws
    /// SerializationException on any type outside its allowed set; nothing here catches it.
    /// </summary>
    void LoadData()
    {
        string datastr = ObscuredPrefs.GetString(MYDATA);
        if (!string.IsNullOrEmpty(datastr))
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            bf.Binder = new MyDataBinder();
            System.IO.MemoryStream mem = new System.IO.MemoryStream(Convert.FromBase64String(datastr));
            myData = (MyData)bf.Deserialize(mem);


            // A stored level of 0 becomes 1; this path applies no floor of 10.
            if (myData.mainShipLevel == 0) // 구버전 체크
            {
                myData.mainShipLevel = 1;
            }


        }
        else
        {
            // Starter profile: main ship level 10, 5000 gold, 50 diamonds, destination island -1,
            // Normal and Rapid sub ships owned, 60 FPS, flag 0 owned, island 0 cleared, and a
            // cooldown started on reward box slot 0 using ConstValue.rewardFreeBoxTime.
            myData = new MyData();
            myData.mainShipLevel = 10;
            myData.gold = 5000;
            myData.diamond = 50;
            myData.destinationIslandId = -1;
            BuySubShip(EShipType.Normal, true);
            BuySubShip(EShipType.Rapid, true);

            myData.isTargetFps60 = true;
            BuyFlag(0, true);
            SetClearIsland(0, true);
            CoolTimeManager.AddCooltimeSecondFromNow(string.Format("RewardBoxSlot_0"), ConstValue.rewardFreeBoxTime);

            SaveData();
        }

        // Runs after both branches: a deserialized profile may carry null lists, and these are
        // replaced with empty ones.
        if (myData.storeGetRewardBoxList == null)
        {
            myData.storeGetRewardBoxList = new List<RewardBoxStatus>();
        }

        if (myData.storeCardList == null)
        {
            myData.storeCardList = new List<EGrade>();
        }




    }

    /// <summary>
    /// Serializes the whole MyData with BinaryFormatter, stores it Base64-encoded under MYDATA, and
    /// calls ObscuredPrefs.Save. The per-key setters in this class write without calling Save
    /// themselves.
    /// </summary>
    public void SaveData()
    {
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        System.IO.MemoryStream mem = new System.IO.MemoryStream();
        bf.Serialize(mem, myData);
        ObscuredPrefs.SetString(PlayerInfo.MYDATA, Convert.ToBase64String(mem.GetBuffer()));
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Each sound and music toggle saves the whole profile immediately.
    /// </summary>
    public void SoundOn()
    {
        myData.isSoundOn = true;
        SaveData();
    }

    public void SoundOff()
    {
        myData.isSoundOn = false;
        SaveData();
    }

    public void MusicOn()
    {
        myData.isMusicOn = true;
        SaveData();
    }

    public void MusicOff()
    {
        myData.isMusicOn = false;
        SaveData();
    }

    /// <summary>
    /// 돈 에드
    /// </summary>
    /// <param name="moneyType">재화 종류</param>
    /// <param name="i">증가량</param>
    /// <param name="isSave">세이브 유무</param>
    public void AddMoney(EMonenyType moneyType, long i, bool isSave = true,float delay = 0f,float duration =0.5f)
    {
        // Each case changes the balance at once, stops that currency's running animation and
        // starts a new one. The new animation starts from the displayed value where the old one
        // stopped. A type outside the five cases changes nothing, but still fires the callback and
        // saves.
        switch (moneyType)
        {
            case EMonenyType.diamond:
                myData.diamond += i;
                if (diamondCoroutine != null)
                {
                    StopCoroutine(diamondCoroutine);
                }
                diamondCoroutine = StartCoroutine(MoneyCoroutine(moneyType, delay, duration));
                break;
            case EMonenyType.fish:
                myData.fish += i;
                if (fishCoroutine != null)
                {
                    StopCoroutine(fishCoroutine);
                }

                fishCoroutine = StartCoroutine(MoneyCoroutine(moneyType, delay, duration));
                break;
            case EMonenyType.gold:
                myData.gold += i;
                if (goldCoroutine != null)
                {
                    StopCoroutine(goldCoroutine);
                }

                goldCoroutine = StartCoroutine(MoneyCoroutine(moneyType, delay, duration));
                break;
            case EMonenyType.iron:
                myData.iron += i;
                if (ironCoroutine != null)
                {
                    StopCoroutine(ironCoroutine);
                }

                ironCoroutine = StartCoroutine(MoneyCoroutine(moneyType, delay, duration));
                break;
            case EMonenyType.wood:
                myData.wood += i;
                if (woodCoroutine != null)
                {
                    StopCoroutine(woodCoroutine);
                }
                woodCoroutine = StartCoroutine(MoneyCoroutine(moneyType, delay, duration));
                break;
        }

        if (onMoneyModify != null)
        {
            onMoneyModify();
        }


        // With isSave false, the new balance lives only in memory until a later SaveData.
        if (isSave)
            SaveData();
    }

    /// <summary>
    /// Animates one displayed balance toward the myData balance. It waits delay seconds, then runs
    /// for duration seconds, both in unscaled real time, so a timeScale of 0 does not stall it.
    /// </summary>
    IEnumerator MoneyCoroutine(EMonenyType moneyType, float delay, float duration)
    {
        long startMoney = 0;
        long targetMoney = 0;

        // Start and target are captured before any wait. A later AddMoney stops this coroutine and
        // starts a new one with fresh values rather than updating these.
        switch (moneyType)
        {
            case EMonenyType.diamond:
                startMoney = SHOWDIAMOND;
                targetMoney = myData.diamond;
                break;
            case EMonenyType.fish:
                startMoney = SHOWFISH;
                targetMoney = myData.fish;
                break;
            case EMonenyType.gold:
                startMoney = SHOWGOLD;
                targetMoney = myData.gold;
                break;
            case EMonenyType.iron:
                startMoney = SHOWIRON;
                targetMoney = myData.iron;
                break;
            case EMonenyType.wood:
                startMoney = SHOWWOOD;
                targetMoney = myData.wood;
                break;
        }

        // Gold and diamond hold here until their waitAction flag is false; other currencies go
        // straight on.
        switch (moneyType)
        {
            case EMonenyType.gold:
                yield return new WaitUntil(() => !waitActionGold);
                break;
            case EMonenyType.diamond:
                yield return new WaitUntil(() => !waitActionDiamond);
                break;
            default:
                break;
        }


        float totalTime = 0f;
        yield return new WaitForSecondsRealtime(delay);

        while (true)
        {
            totalTime += Time.unscaledDeltaTime;
            // The rate is elapsed time over duration, clamped to 0..1. With duration 0.5, after
            // 0.25 s the rate is 0.5, which myMathf.Lerp uses to pick the shown value.
            double rate = Mathf.Clamp01(totalTime / duration);
            long tempMoney = myMathf.Lerp(startMoney, targetMoney, rate);

            switch (moneyType)
            {
                case EMonenyType.diamond:
                    SHOWDIAMOND = tempMoney;
                    break;
                case EMonenyType.fish:
                    SHOWFISH = tempMoney;
                    break;
                case EMonenyType.gold:
                    SHOWGOLD = tempMoney;
                    break;
                case EMonenyType.iron:
                    SHOWIRON = tempMoney;
                    break;
                case EMonenyType.wood:
                    SHOWWOOD = tempMoney;
                    break;
                default:
                    break;
            }

            // The frame that reaches rate 1 writes its value first, then ends the loop.
            if (rate >= 1f)
            {
                break;
            }


            yield return null;
        }

    }

    /// <summary>
    /// Flag ownership lives under its own key, outside MyData.
    /// </summary>
    public bool IsHaveFlag(int flagId)
    {
        return ObscuredPrefs.GetBool(string.Format(flagKey, flagId));
    }

    public void BuyFlag(int flagId, bool isTrue = true)
    {
        ObscuredPrefs.SetBool(string.Format(flagKey, flagId), isTrue);
    }

    /// <summary>
    /// The ad count is 0 when the key is absent.
    /// </summary>
    public int GetFlagAdsCount(int flagId)
    {
        return ObscuredPrefs.GetInt(string.Format(flagAdsKey, flagId), 0);
    }

    public void SetFlagAdsCount(int flagId, int count)
    {
        ObscuredPrefs.SetInt(string.Format(flagAdsKey, flagId), count);
    }

    public bool IsHaveSubShip(EShipType shipType)
    {
        // Ownership of each sub ship is kept under its type's "_IsHave" key, not in MyData.
        return ObscuredPrefs.GetBool(string.Format(shipKey, shipType.ToString()) + haveKey);
    }

    public void BuySubShip(EShipType shipType, bool isTrue = true)
    {
        ObscuredPrefs.SetBool(string.Format(shipKey, shipType.ToString()) + haveKey, isTrue);
    }

    /// <summary>
    /// Builds the same "Ship_&lt;type&gt;_Level" key as SetShipLevel without string.Format; an
    /// absent key reads as level 1.
    /// </summary>
    public int GetShipLevel(EShipType shipType)
    {
        sb.Length = 0;
        sb.Append("Ship_");
        sb.Append(shipType.ToString());
        sb.Append(levelKey);

        return ObscuredPrefs.GetInt(sb.ToString(), 1);
    }

    public void SetShipLevel(EShipType shipType, int level)
    {
        ObscuredPrefs.SetInt(string.Format(shipKey, shipType.ToString()) + levelKey, level);
    }

    /// <summary>
    /// Counts cleared islands 0 to ConstValue.islandCount - 1 from the local keys, which costs one
    /// ObscuredPrefs read per island on every access.
    /// </summary>
    public int ClearIslandCount
    {
        get
        {
            int i = 0;
            for (int j = 0; j < ConstValue.islandCount; j++)
            {
                if (GetIsClearIsland(j))
                    i++;
            }
            return i;
        }
    }

    /// <summary>
    /// Filled in Start and empty before that, so CheckSubShip unlocks nothing if called earlier.
    /// </summary>
    List<EShipType> spawnShipType = new List<EShipType>();
    /// <summary>
    /// Each spawnable type not yet owned is granted once ClearIslandCount reaches its
    /// unlockIslandCount; it is then marked new and the spawn and upgrade UI refresh. Owned types
    /// are skipped, so a repeat call does not grant a type twice.
    /// </summary>
    public void CheckSubShip()
    {
        foreach (EShipType shipType in spawnShipType)
        {
            if (!IsHaveSubShip(shipType))
            {
                ShipBaseData data = ShipDataManager.Instance.GetShipBaseData(shipType);
                if (ClearIslandCount >= data.unlockIslandCount)
                {
                    BuySubShip(shipType, true);
                    SetIsNew(shipType, true);
                    UI_Manager.Instance.ui_spawnShipManager.Refresh();
                    UI_Manager.Instance.ui_mainGame.ui_mainUpgradeMenu.NewOpen();
                }
            }
        }
    }

    #region 섬 클리어
    /// <summary>
    /// The level argument is the island index formatted into "Cube_Island_{0}"; an absent key reads
    /// false.
    /// </summary>
    public bool GetIsClearIsland(int level)
    {
        return ObscuredPrefs.GetBool(string.Format(islandClear, level), false);
    }

    public void SetClearIsland(int level, bool clear = true)
    {
        ObscuredPrefs.SetBool(string.Format(islandClear, level), clear);
    }

    public bool GetIsClearDoor(int cube, int island, int door)
    {
        return ObscuredPrefs.GetBool(string.Format(worldDoorClear, cube, island, door), false);
    }

    public void SetClearDoor(int cube, int island, int door, bool isClear = true)
    {
        ObscuredPrefs.SetBool(string.Format(worldDoorClear, cube, island, door), isClear);
    }

    #endregion

    #region New Ship
    /// <summary>
    /// The new-mark key is the type name plus "_isNew", and it reads false when absent.
    /// </summary>
    public bool GetIsNew(EShipType type)
    {
        return ObscuredPrefs.GetBool(type.ToString() + "_isNew", false);
    }

    public void SetIsNew(EShipType type, bool isNew)
    {
        ObscuredPrefs.SetBool(type.ToString() + "_isNew", isNew);
    }
    #endregion

    #region Boss
    /// <summary>
    /// Boss keys come from BossStatus.bossKey and are used as ObscuredPrefs keys unchanged.
    /// </summary>
    public bool GetIsClearBoss(string key)
    {
        return ObscuredPrefs.GetBool(key, false);
    }

    public void SetClearBoss(string key, bool isClear)
    {
        ObscuredPrefs.SetBool(key, isClear);
    }

    #endregion

    /// <summary>
    /// Restricts deserialization of MyData to an allowed set of types; an unresolved or rejected
    /// type throws SerializationException, which aborts the load.
    /// </summary>
    private sealed class MyDataBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Resolves the type from the type and assembly names as written in the stream.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new System.Runtime.Serialization.SerializationException("Unexpected type in save data: " + typeName);
            }
            return type;
        }

        private static bool IsAllowed(Type type)
        {
            // Arrays are judged by their element type, and generics by every type argument plus
            // their open definition. For example, List<int> passes because int is primitive and
            // List<> lives in System.Collections.Generic in that assembly.
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                foreach (Type arg in type.GetGenericArguments())
                {
                    if (!IsAllowed(arg))
                        return false;
                }
                type = type.GetGenericTypeDefinition();
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(Nullable<>))
            {
                return true;
            }
            // Any type from MyData's own assembly or from the ObscuredTypes assembly is accepted.
            if (type.Assembly == typeof(MyData).Assembly || type.Assembly == typeof(ObscuredInt).Assembly)
            {
                return true;
            }
            // Any other type is accepted only if it comes from List<>'s assembly and the
            // System.Collections.Generic namespace.
            return type.Assembly == typeof(List<>).Assembly && type.Namespace == "System.Collections.Generic";
        }
    }
}

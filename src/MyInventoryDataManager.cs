/*
 * Keeps the player's ships, sailors and formations in one serializable MyInventoryData, mirrored
 * into dictionaries keyed by ship id and sailor type for lookup. The data is persisted as JSON
 * through ObscuredPrefs, and a cloud key-value store is chosen by platform. Awake makes the first
 * instance the singleton and loads local data, then Start hooks the cloud load and save callbacks.
 * Every loader rebuilds the dictionaries, backfills sailor types 0 through 38, ensures formations
 * exist and ends with AbilityRefresh, which sums GetAbilityValue table entries into four totals.
 * Mutators update list and dictionary together, then call SaveData.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using SA.iOS.Foundation;
using UnityEngine;

public class MyInventoryDataManager : MonoBehaviour
{
    /// <summary>
    /// Set only by the first instance to run Awake; any later instance destroys its own GameObject
    /// there and never loads data.
    /// </summary>
    public static MyInventoryDataManager Instance;

    /// <summary>
    /// The saved root object. Its lists and the dictionaries below hold the same object references,
    /// so a field edited through either view shows in both, but adding or removing an entry must be
    /// done on both.
    /// </summary>
    public MyInventoryData myData;
    
    //보유 캐릭터 카운트가 상승할 때마다 호출됨.
    public System.Action         AddCrewAction;
    //캐릭터 업그레이드 시 호출됨.
    public System.Action         UpgradeCrewAction;

    /// <summary>
    /// Written only by AbilityRefresh, which zeroes all four totals before summing, so repeated
    /// refreshes never accumulate.
    /// </summary>
    public float AbilityAttack   { get; private set; }
    public float AbilityCoolTime { get; private set; }
    public float AbilityAcceleration { get; private set; }
    public float AbilityRotation { get; private set; }
    
    /// <summary>
    /// Keyed by MyShipInventory.id; AddNewShip draws ids at random and retries until the id is not
    /// already a key here.
    /// </summary>
    public Dictionary<int, MyShipInventory>                myShipDataDic    = new Dictionary<int, MyShipInventory>();
    /// <summary>
    /// Filled from mySailorDataList by the loaders; when a saved list holds one type twice, the
    /// first entry is kept here while the list keeps both.
    /// </summary>
    public Dictionary<ESailor, MySailorInventory>          mySailorDataDic  = new Dictionary<ESailor, MySailorInventory>(new ESailorComparer());
    /// <summary>
    /// Links a saved ship record to its spawned ShipBase. Keys compare by object reference, so
    /// lookups must pass the same record instance held in myShipDataDic, not an equal copy.
    /// </summary>
    private Dictionary<MyShipInventory, ShipBase>          myShips          = new Dictionary<MyShipInventory, ShipBase>();

    /// <summary>
    /// Builds a new list on each access, so the caller can iterate over it while myShips changes.
    /// </summary>
    public List<ShipBase> SpawnShipList => myShips.Values.ToList();
    
    /// <summary>
    /// The same key is used for ObscuredPrefs and for both cloud stores, so all three hold the same
    /// JSON shape.
    /// </summary>
    private const string MYINVENTORY = "INVENTORY";
    /// <summary>
    /// Exclusive upper bound for Random.Range in AddNewShip, so ship ids fall between 0 and 999999.
    /// </summary>
    private const int MAX_ID = 1000000;
    
    /// <summary>
    /// LoadData runs in Awake, so the inventory exists before any Start runs. It calls
    /// SailorDataManager.Instance, which must already be set at this point.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            LoadData();
        }
        else
            Destroy(gameObject);
    }

    private void Test01()
    {
    }
    
    private void Test02()
    {
    }

    /// <summary>
    /// Subscribes exactly one load and save pair. The iPhone player uses the iCloud key-value store
    /// handlers, and every other platform uses the GoogleCloudManager string handlers.
    /// </summary>
    private void Start()
    {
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
    /// Serializes the whole myData with JsonUtility and hands it to GoogleCloudManager under the
    /// shared key. A null myData is logged and nothing is written.
    /// </summary>
    private void GoogleCloudSave()
    {
        if (myData == null)
        {
            Debug.Log("myData is Null");
            return;
        }
        
        var json = JsonUtility.ToJson(myData);
        GoogleCloudManager.Instance.SetString(MYINVENTORY, json);
    }

    /// <summary>
    /// Replaces local inventory with the cloud copy when one exists. The dictionaries are cleared
    /// first because LoadData already filled them in Awake; without the clear, the ContainsKey
    /// guards would keep the old local objects and the dictionaries would no longer match the new
    /// myData lists. The merged result is then written locally through SaveData.
    /// </summary>
    private void GoogleCloudLoad()
    {
        string json = GoogleCloudManager.Instance.GetString(MYINVENTORY, "");
        
        if (!string.IsNullOrEmpty(json))
        {
            mySailorDataDic.Clear();
            myShipDataDic.Clear();
            
            // FromJson builds a fresh object graph, so every list entry below is a new object that
            // the dictionaries must index again.
            var tmpData = JsonUtility.FromJson<MyInventoryData>(json);
            myData = tmpData;
            
            for (int i = 0; i < myData.myShipDataList.Count; i++)
            {
                // Duplicate ids are skipped, so the first ship with an id is the one found by
                // GetMyShipData.
                if (!myShipDataDic.ContainsKey(myData.myShipDataList[i].id))
                    myShipDataDic.Add(myData.myShipDataList[i].id, myData.myShipDataList[i]);
            }
            
            for (int i = 0; i < myData.mySailorDataList.Count; i++)
            {
                // baseData is reassigned from SailorDataManager for every saved sailor, so it
                // reflects the current base data whatever the JSON held.
                myData.mySailorDataList[i].baseData = SailorDataManager.Instance.GetSailorBaseData(myData.mySailorDataList[i].sailorType);
                if (!mySailorDataDic.ContainsKey(myData.mySailorDataList[i].sailorType))
                    mySailorDataDic.Add(myData.mySailorDataList[i].sailorType, myData.mySailorDataList[i]);
            }

            //특성 선원이 기본데이터에는 추가되었으나 기존 발급받은 사람들은 누락이 될 수가 잇으니 기본이 되는것은 체크해서 넣어준다.
            for (int i = 0; i < 39; i++)
            {
                // Example: a save listing only types 0 to 30 gains unowned level-0 entries for 31
                // through 38, added to both the dictionary and the list.
                if(!mySailorDataDic.ContainsKey((ESailor)i))
                {
                    var newSailor = new MySailorInventory();
                    newSailor.baseData = SailorDataManager.Instance.GetSailorBaseData((ESailor)i);
                    newSailor.isHave   = false;
                    newSailor.haveCount = 0;
                    newSailor.level    = 0;
                    newSailor.sailorType = (ESailor)i;
                        
                    mySailorDataDic.Add((ESailor)i, newSailor);
                    if(!myData.mySailorDataList.Contains(newSailor))
                        myData.mySailorDataList.Add(newSailor);
                }    
            }

            //초기 함대 데이터 리스트 
            if (myData.myFormationList.Count <= 0)
            {
                // A save with no formations gets three empty MyFormationData. A save that already
                // has some keeps its count unchanged, even if it is not three.
                for (int i = 0; i < 3; i++)
                {
                    myData.myFormationList.Add(new MyFormationData());
                }
            }
            
            // Stores the merged cloud data locally, so the next LoadData in Awake starts from it.
            SaveData();
        }
        else
        {
            // No cloud copy exists, so local data is simply re-saved and the cloud store is not
            // written here.
            SaveData();
        }

        // Runs on both branches, so the ability totals follow whichever myData is now current.
        AbilityRefresh();
    }
    
    /// <summary>
    /// Same as GoogleCloudSave except the JSON goes to the iCloud key-value store through
    /// ISN_NSUbiquitousKeyValueStore.
    /// </summary>
    private void ICloudSave()
    {
        if (myData == null)
        {
            Debug.Log("myData is Null");
            return;
        }

        var json = JsonUtility.ToJson(myData);
        ISN_NSUbiquitousKeyValueStore.SetString(MYINVENTORY, json);
    }

    /// <summary>
    /// Mirrors GoogleCloudLoad step for step but reads from the iCloud key-value store. The merge
    /// rules here, in GoogleCloudLoad and in LoadData are three separate copies, so a change to one
    /// must be repeated in the others.
    /// </summary>
    private void ICloudLoad()
    {
        //클라우드 키-값 저장소에서 문자열 데이터를 불러온다.
        string json = ISN_NSUbiquitousKeyValueStore.KeyValueStoreObjectForKey(MYINVENTORY).StringValue;
        
        if (!string.IsNullOrEmpty(json))
        {
            // Cleared for the same reason as in GoogleCloudLoad: LoadData filled them during
            // Awake.
            mySailorDataDic.Clear();
            myShipDataDic.Clear();
            
            var tmpData = JsonUtility.FromJson<MyInventoryData>(json);
            myData = tmpData;
            
            for (int i = 0; i < myData.myShipDataList.Count; i++)
            {
                if (!myShipDataDic.ContainsKey(myData.myShipDataList[i].id))
                    myShipDataDic.Add(myData.myShipDataList[i].id, myData.myShipDataList[i]);
            }
            
            for (int i = 0; i < myData.mySailorDataList.Count; i++)
            {
                myData.mySailorDataList[i].baseData = SailorDataManager.Instance.GetSailorBaseData(myData.mySailorDataList[i].sailorType);
                if (!mySailorDataDic.ContainsKey(myData.mySailorDataList[i].sailorType))
                    mySailorDataDic.Add(myData.mySailorDataList[i].sailorType, myData.mySailorDataList[i]);
            }
            
            //특성 선원이 기본데이터에는 추가되었으나 기존 발급받은 사람들은 누락이 될 수가 잇으니 기본이 되는것은 체크해서 넣어준다.
            for (int i = 0; i < 39; i++)
            {
                // Only types absent after the saved list is indexed are created, so owned sailors
                // keep their saved level and haveCount.
                if(!mySailorDataDic.ContainsKey((ESailor)i))
                {
                    var newSailor = new MySailorInventory();
                    newSailor.baseData = SailorDataManager.Instance.GetSailorBaseData((ESailor)i);
                    newSailor.isHave   = false;
                    newSailor.haveCount = 0;
                    newSailor.level    = 0;
                    newSailor.sailorType = (ESailor)i;
                        
                    mySailorDataDic.Add((ESailor)i, newSailor);
                    if(!myData.mySailorDataList.Contains(newSailor))
                        myData.mySailorDataList.Add(newSailor);
                }    
            }
            
            //초기 함대 데이터 리스트 
            if (myData.myFormationList.Count <= 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    myData.myFormationList.Add(new MyFormationData());
                }
            }
            
            SaveData();
        }
        else
        {
            SaveData();
        }
        
        // Recomputed because the sailor levels and isHave flags may have changed with the cloud
        // data.
        AbilityRefresh();
    }

    /// <summary>
    /// Every mutator ends here. The JSON goes to ObscuredPrefs, and Save writes it to storage at
    /// once; the cloud stores are not touched by this method.
    /// </summary>
    public void SaveData()
    {        
        if (myData == null)
        {
            Debug.Log("myData is Null");
            return;
        }

        var json = JsonUtility.ToJson(myData);
        ObscuredPrefs.SetString(MYINVENTORY, json);
        ObscuredPrefs.Save();
    }
    
    /// <summary>
    /// Builds the in-memory inventory from ObscuredPrefs. Unlike the cloud loaders, it does not
    /// clear the dictionaries, so it expects them to be empty, as they are on the Awake call. With
    /// no saved JSON it creates a first-run inventory: 39 unowned sailors, three formations and one
    /// Normal ship, then saves it.
    /// </summary>
    public void LoadData()
    {
        string json = ObscuredPrefs.GetString(MYINVENTORY);
        if (!string.IsNullOrEmpty(json))
        {
            var tmpData = JsonUtility.FromJson<MyInventoryData>(json);
            myData = tmpData;
            
            for (int i = 0; i < myData.myShipDataList.Count; i++)
            {
                // A duplicate id is skipped, so the dictionary keeps the first matching ship while
                // the list keeps both.
                if (!myShipDataDic.ContainsKey(myData.myShipDataList[i].id))
                    myShipDataDic.Add(myData.myShipDataList[i].id, myData.myShipDataList[i]);
            }
            
            for (int i = 0; i < myData.mySailorDataList.Count; i++)
            {
                // baseData is refreshed here too, because AbilityRefresh and NextNeedCount read it
                // for every sailor.
                myData.mySailorDataList[i].baseData = SailorDataManager.Instance.GetSailorBaseData(myData.mySailorDataList[i].sailorType);
                if (!mySailorDataDic.ContainsKey(myData.mySailorDataList[i].sailorType))
                    mySailorDataDic.Add(myData.mySailorDataList[i].sailorType, myData.mySailorDataList[i]);
            }

            //특성 선원이 기본데이터에는 추가되었으나 기존 발급받은 사람들은 누락이 될 수가 잇으니 기본이 되는것은 체크해서 넣어준다.
            for (int i = 0; i < 39; i++)
            {
                // This backfill runs only when saved JSON existed; a first run creates all types
                // in the else branch instead.
                if(!mySailorDataDic.ContainsKey((ESailor)i))
                {
                    var newSailor = new MySailorInventory();
                    newSailor.baseData = SailorDataManager.Instance.GetSailorBaseData((ESailor)i);
                    newSailor.isHave   = false;
                    newSailor.haveCount = 0;
                    newSailor.level    = 0;
                    newSailor.sailorType = (ESailor)i;
                        
                    mySailorDataDic.Add((ESailor)i, newSailor);
                    if(!myData.mySailorDataList.Contains(newSailor))
                        myData.mySailorDataList.Add(newSailor);
                }    
            }

            //초기 함대 데이터 리스트 
            if (myData.myFormationList.Count <= 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    myData.myFormationList.Add(new MyFormationData());
                }
            }
        }
        else
        {
            //New Data Setup
            myData = new MyInventoryData();
            myData.myShipDataList = new List<MyShipInventory>();
            myData.mySailorDataList = new List<MySailorInventory>();
            myData.myFormationList = new List<MyFormationData>();

            //선원 데이터 초기화(임시)
            for (int i = 0; i < 39; i++)
            {
                var newSailor = new MySailorInventory();
                newSailor.baseData = SailorDataManager.Instance.GetSailorBaseData((ESailor)i);
                newSailor.isHave   = false;
                newSailor.haveCount = 0;
                newSailor.level    = 0;
                newSailor.sailorType = (ESailor)i;
                
                // Dictionary.Add throws on a key already present, so this branch depends on the
                // dictionary starting empty.
                mySailorDataDic.Add((ESailor)i, newSailor);
                myData.mySailorDataList.Add(newSailor);
            }

            //초기 함대 데이터 리스트 
            for (int i = 0; i < 3; i++)
            {
                myData.myFormationList.Add(new MyFormationData());
            }
            
            //선박 리스트 초기 지급
            AddNewShip(EShipType.Normal, true);

            // AddNewShip has already saved once; this call stores the same state again after the
            // ship was added.
            SaveData();
        }
        
        // Runs for both the loaded and the first-run inventory; on first run every sailor is
        // unowned, so all totals stay 0.
        AbilityRefresh();
    }

    /// <summary>
    /// Recomputes the totals from scratch. Each owned sailor, except boatswain_s_inappp, adds
    /// GetAbilityValue for its ability type, grade and level to the matching total, and other
    /// ability types add nothing. Example: an owned A-class ATTACK sailor at level 3 (3.5) and a
    /// C-class ATTACK sailor at level 1 (1) give AbilityAttack 4.5.
    /// </summary>
    public void AbilityRefresh()
    {
        AbilityAttack = 0;
        AbilityCoolTime = 0;
        AbilityAcceleration = 0;
        AbilityRotation = 0;
        
        foreach (var item in mySailorDataDic.Values)
        {
            // Within this file only UpgradeSailor sets isHave to true, so sailors merely added by
            // AddSailor contribute once upgraded.
            if(item.isHave == false) continue;
            // baseData is read for every owned entry, so each dictionary entry needs base data;
            // the loaders and AddSailor assign it from SailorDataManager.
            if(item.baseData.id == ESailor.boatswain_s_inappp) continue;
            
            switch (item.baseData.abilityType)
            {
                case ESailorAbility.ATTACK:
                    AbilityAttack += GetAbilityValue(item.baseData.abilityType, item.baseData.grade, item.level);
                    break;
                case ESailorAbility.COOLTIME:
                    AbilityCoolTime += GetAbilityValue(item.baseData.abilityType, item.baseData.grade, item.level);
                    break;
                case ESailorAbility.ACCELERATION:
                    AbilityAcceleration += GetAbilityValue(item.baseData.abilityType, item.baseData.grade, item.level);
                    break;
                case ESailorAbility.ROTATION:
                    AbilityRotation += GetAbilityValue(item.baseData.abilityType, item.baseData.grade, item.level);
                    break;
            }
        }
    }

    /// <summary>
    /// Stateless lookup table. Level 0 returns 0 early, and levels outside 1 to 5, grades other
    /// than S, A, B and C, and ability types other than the four listed all fall through to 0.
    /// ATTACK and COOLTIME have identical rows. ACCELERATION differs from them only for C and S,
    /// and ROTATION only for A, B and S.
    /// </summary>
    public float GetAbilityValue(ESailorAbility abilityType, EGrade grade, int level)
    {
        float result = 0;
        
        if(level == 0)
            return 0;
        
        switch (abilityType)
        {
            //공격력
            case ESailorAbility.ATTACK:
                // Levels 1 to 4 rise in even steps and level 5 jumps; S-class, for example, goes
                // 4, 4.8, 5.6, 6.4, then 8.
                switch (grade)
                {
                    //A랭크
                    case EGrade.aClass:
                        switch (level)
                        {
                            case 1:
                                result = 2.5f;
                                break;
                            case 2:
                                result = 3f;
                                break;
                            case 3:
                                result = 3.5f;
                                break;
                            case 4:
                                result = 4f;
                                break;
                            case 5:
                                result = 5f;
                                break;
                        }
                        break;
                    //B랭크
                    case EGrade.bClass:
                        switch (level)
                        {
                            case 1:
                                result = 1.5f;
                                break;
                            case 2:
                                result = 1.8f;
                                break;
                            case 3:
                                result = 2.1f;
                                break;
                            case 4:
                                result = 2.4f;
                                break;
                            case 5:
                                result = 3f;
                                break;
                        }
                        break;
                    //C랭크
                    case EGrade.cClass:
                        switch (level)
                        {
                            case 1:
                                result = 1f;
                                break;
                            case 2:
                                result = 1.2f;
                                break;
                            case 3:
                                result = 1.4f;
                                break;
                            case 4:
                                result = 1.6f;
                                break;
                            case 5:
                                result = 2f;
                                break;
                        }
                        break;
                    //S랭크
                    case EGrade.sClass:
                        switch (level)
                        {
                            case 1:
                                result = 4f;
                                break;
                            case 2:
                                result = 4.8f;
                                break;
                            case 3:
                                result = 5.6f;
                                break;
                            case 4:
                                result = 6.4f;
                                break;
                            case 5:
                                result = 8f;
                                break;
                        }
                        break;
                    default:
                        break;
                }
                break;
            //쿨타임
            case ESailorAbility.COOLTIME:
                // Every value in this block equals the ATTACK block, so a balance change to one
                // does not carry over to the other.
                switch (grade)
                {
                    //A랭크
                    case EGrade.aClass:
                        switch (level)
                        {
                            case 1:
                                result = 2.5f;
                                break;
                            case 2:
                                result = 3f;
                                break;
                            case 3:
                                result = 3.5f;
                                break;
                            case 4:
                                result = 4f;
                                break;
                            case 5:
                                result = 5f;
                                break;
                        }
                        break;
                    //B랭크
                    case EGrade.bClass:
                        switch (level)
                        {
                            case 1:
                                result = 1.5f;
                                break;
                            case 2:
                                result = 1.8f;
                                break;
                            case 3:
                                result = 2.1f;
                                break;
                            case 4:
                                result = 2.4f;
                                break;
                            case 5:
                                result = 3f;
                                break;
                        }
                        break;
                    //C랭크
                    case EGrade.cClass:
                        switch (level)
                        {
                            case 1:
                                result = 1f;
                                break;
                            case 2:
                                result = 1.2f;
                                break;
                            case 3:
                                result = 1.4f;
                                break;
                            case 4:
                                result = 1.6f;
                                break;
                            case 5:
                                result = 2f;
                                break;
                        }
                        break;
                    //S랭크
                    case EGrade.sClass:
                        switch (level)
                        {
                            case 1:
                                result = 4f;
                                break;
                            case 2:
                                result = 4.8f;
                                break;
                            case 3:
                                result = 5.6f;
                                break;
                            case 4:
                                result = 6.4f;
                                break;
                            case 5:
                                result = 8f;
                                break;
                        }
                        break;
                    default:
                        break;
                }
                break;
            
            //가속도
            case ESailorAbility.ACCELERATION:
                // A and B rows match ATTACK. C-class rises by 0.3 all the way to 2.2 with no jump
                // at level 5, and S-class runs 5, 6, 7, 8, then 10.
                switch (grade)
                {
                    //A랭크
                    case EGrade.aClass:
                        switch (level)
                        {
                            case 1:
                                result = 2.5f;
                                break;
                            case 2:
                                result = 3f;
                                break;
                            case 3:
                                result = 3.5f;
                                break;
                            case 4:
                                result = 4f;
                                break;
                            case 5:
                                result = 5f;
                                break;
                        }
                        break;
                    //B랭크
                    case EGrade.bClass:
                        switch (level)
                        {
                            case 1:
                                result = 1.5f;
                                break;
                            case 2:
                                result = 1.8f;
                                break;
                            case 3:
                                result = 2.1f;
                                break;
                            case 4:
                                result = 2.4f;
                                break;
                            case 5:
                                result = 3f;
                                break;
                        }
                        break;
                    //C랭크
                    case EGrade.cClass:
                        switch (level)
                        {
                            case 1:
                                result = 1f;
                                break;
                            case 2:
                                result = 1.3f;
                                break;
                            case 3:
                                result = 1.6f;
                                break;
                            case 4:
                                result = 1.9f;
                                break;
                            case 5:
                                result = 2.2f;
                                break;
                        }
                        break;
                    //S랭크
                    case EGrade.sClass:
                        switch (level)
                        {
                            case 1:
                                result = 5f;
                                break;
                            case 2:
                                result = 6f;
                                break;
                            case 3:
                                result = 7f;
                                break;
                            case 4:
                                result = 8f;
                                break;
                            case 5:
                                result = 10f;
                                break;
                        }
                        break;
                    default:
                        break;
                }
                break;
            
            //회전
            case ESailorAbility.ROTATION:
                // The A and B rows rise evenly: A by 0.8 from 3.1 to 6.3, and B by 0.5 from 2.5 to
                // 4.5. S rises by 1.5 from 6 to 12, and C matches ATTACK.
                switch (grade)
                {
                    //A랭크
                    case EGrade.aClass:
                        switch (level)
                        {
                            case 1:
                                result = 3.1f;
                                break;
                            case 2:
                                result = 3.9f;
                                break;
                            case 3:
                                result = 4.7f;
                                break;
                            case 4:
                                result = 5.5f;
                                break;
                            case 5:
                                result = 6.3f;
                                break;
                        }
                        break;
                    //B랭크
                    case EGrade.bClass:
                        switch (level)
                        {
                            case 1:
                                result = 2.5f;
                                break;
                            case 2:
                                result = 3f;
                                break;
                            case 3:
                                result = 3.5f;
                                break;
                            case 4:
                                result = 4f;
                                break;
                            case 5:
                                result = 4.5f;
                                break;
                        }
                        break;
                    //C랭크
                    case EGrade.cClass:
                        switch (level)
                        {
                            case 1:
                                result = 1f;
                                break;
                            case 2:
                                result = 1.2f;
                                break;
                            case 3:
                                result = 1.4f;
                                break;
                            case 4:
                                result = 1.6f;
                                break;
                            case 5:
                                result = 2f;
                                break;
                        }
                        break;
                    //S랭크
                    case EGrade.sClass:
                        switch (level)
                        {
                            case 1:
                                result = 6f;
                                break;
                            case 2:
                                result = 7.5f;
                                break;
                            case 3:
                                result = 9f;
                                break;
                            case 4:
                                result = 10.5f;
                                break;
                            case 5:
                                result = 12f;
                                break;
                        }
                        break;
                    default:
                        break;
                }
                break;
        }
            
        // Stays 0 for any combination that no case matched.
        return result;
    }
    
    //선박을 새로추가한다. 
    public MyShipInventory AddNewShip(EShipType shipType, bool autoEquip = false)
    {
        // Creates a ship record with an unused random id, no sailors (equipSailerId all -1) and,
        // without autoEquip, no lines (lineIndex all -1). With autoEquip, each of the three slots
        // takes the lowest line index from 0 to ConstValue.Line_Max minus 1 that no owned ship
        // uses in that same slot, also copied into lineTempIndex. If a slot has no free line, null
        // is returned before anything is stored or saved.
        MyShipInventory newShipData = new MyShipInventory();

        int rand = Random.Range(0, MAX_ID);
        // Loops until the drawn id is not in use; with a million possible ids a retry is rare
        // while ship counts stay small.
        while (myShipDataDic.ContainsKey(rand))
        {
            rand = Random.Range(0, MAX_ID);
        }
        
        newShipData.id       = rand;
        newShipData.shipType = shipType;

        List<int> rIndexList = new List<int>();

        for (int i = 0; i < 3; i++)
        {
            newShipData.equipSailerId[i] = -1;////초기에는 선원은 미장착	
            if (autoEquip == false)
            {
                newShipData.lineIndex[i] = -1;
            }
            else
            {
                //라인은 처음에 자동 장착(미리 셋팅을 안해넣으면, 이 후에 초기 셋팅 된 라인과 겹칠 수 있다.)
                for (int lIndex = 0; lIndex < ConstValue.Line_Max; lIndex++)
                {
                    rIndexList.Add(lIndex);
                }
				
                //보유 중인 다른 선박이 사용하는 라인은 제외한다.
                foreach (var ship in myShipDataDic)
                {
                    // Only the same slot index is compared, so a line one ship uses in slot 0
                    // stays free for slot 1. The -1 of an unequipped slot never appears among the
                    // candidates, so it removes nothing.
                    if (rIndexList.Contains(ship.Value.lineIndex[i]))
                        rIndexList.Remove(ship.Value.lineIndex[i]);
                }

                // Returning here drops the partly filled record, so the dictionary, the list and
                // the saved data stay unchanged.
                if (rIndexList.Count <= 0)
                {
                    return null;
                }

                newShipData.lineIndex[i]     = rIndexList[0];
                newShipData.lineTempIndex[i] = rIndexList[0];
                // Cleared so the next slot rebuilds the full candidate range instead of appending
                // to this one.
                rIndexList.Clear();
            }
        }
        
        // The dictionary and the list receive the same object, keeping the two views in step.
        myShipDataDic.Add(newShipData.id, newShipData);
        myData.myShipDataList.Add(newShipData);
        
        SaveData();
         
        return newShipData;
    }
    
    //선원을 추가한다.
    public void AddSailor(ESailor sailor, int count)
    {
        // Adds count copies of a sailor. An existing entry gains haveCount and is flagged new. A
        // missing type gets a new OnCall entry whose level stays 0 and isHave false by default.
        // SailorDataManager.HaveCheck is called first, before any inventory change; the result is
        // then saved and AddCrewAction fires.
        SailorDataManager.Instance.HaveCheck(sailor);
        
        if (mySailorDataDic.ContainsKey(sailor))
        {
            var data = mySailorDataDic[sailor];
            data.haveCount += count;
            data.isNew = true;
            // Matches by baseData.id rather than sailorType. Since the list and dictionary share
            // entry objects, this assignment leaves the same reference in place.
            for (int i = 0; i < myData.mySailorDataList.Count; i++)
            {
                if (myData.mySailorDataList[i].baseData.id == sailor)
                    myData.mySailorDataList[i] = data;
            }
        }
        else
        {
            var data = new MySailorInventory();
            data.status    = ESailorStatus.OnCall;
            data.sailorType = sailor;
            data.haveCount = count;
            data.isNew = true;
            data.baseData  = SailorDataManager.Instance.GetSailorBaseData(sailor);
            mySailorDataDic.Add(sailor, data);
            myData.mySailorDataList.Add(data);
        }
        
        SaveData();
        
        AddCrewAction?.Invoke();
    }

    //선원을 1레벨 상승시킨다.
    public bool UpgradeSailor(ESailor key)
    {
        // Raises a sailor one level, marks it owned and spends the NextNeedCount for its current
        // level. Example: a B-class sailor at level 1 with haveCount 7 pays 6, leaving 1, and
        // reaches level 2. It returns false only when the type has no inventory entry.
        if (mySailorDataDic.ContainsKey(key))
        {
            var data = mySailorDataDic[key];
            if(data.isHave == false)
                data.isHave = true;

            // Order matters: NextNeedCount reads level, so the cost must be taken before level is
            // incremented.
            data.haveCount -= data.NextNeedCount;
            data.level++;
            
            for (int i = 0; i < myData.mySailorDataList.Count; i++)
            {
                if (myData.mySailorDataList[i].baseData.id == key)
                    myData.mySailorDataList[i] = data;
            }
            
            // Totals are refreshed before the save and the event, so UpgradeCrewAction listeners
            // already see the new values.
            AbilityRefresh();
            SaveData();
            
            UpgradeCrewAction?.Invoke();
            
            AudioManager.Instance.PlaySFX("ui_upgrade");
            
            return true;
        }
        
        Debug.Log("Dont Have Weapon");
        return false;
    }

    //선박을 스크랩한다.
    public void RemoveShip(int id)
    {
        // Removes the record from both the list and the dictionary. An unknown id changes nothing,
        // but SaveData still runs.
        if (myShipDataDic.ContainsKey(id))
        {
            // The list is searched with the dictionary's object, which works because both hold the
            // same reference.
            myData.myShipDataList.Remove(myShipDataDic[id]);
            myShipDataDic.Remove(id);
        }
        SaveData();
    }
    
    //선원 보유 데이터를 가져온다.
    public MySailorInventory GetMySailorData(ESailor key)
    {
        // Returns the live entry, so changes made to it by a caller reach storage at the next
        // SaveData; an unknown type gives null.
        if (mySailorDataDic.ContainsKey(key))
        {
            return mySailorDataDic[key];
        }

        return null;
    }
    
    //선박 보유 데이터를 가져온다.
    public MyShipInventory GetMyShipData(int id)
    {
        // Also returns the live record, which is the key myShips expects in GetShipBaseData; an
        // unknown id gives null.
        if (myShipDataDic.ContainsKey(id))
        {
            return myShipDataDic[id];
        }

        return null;
    }

    //아군 선박을 추가한다,
    public void AddSubShip(ShipBase ship)
    {
        // Registers a spawned ship under its InvenShipData record. A second ship with the same
        // record is ignored, and the first stays registered.
        if (!myShips.ContainsKey(ship.InvenShipData))
        {
            myShips.Add(ship.InvenShipData, ship);
        }
    }
    
    //아군 선박 스크립트를 가져온다.
    public ShipBase GetShipBaseData(MyShipInventory key)
    {
        // Gives null when the record has no spawned ship, including when an equal but different
        // record object is passed.
        if (myShips.ContainsKey(key))
        {
            return myShips[key];
        }

        return null;
    }
    
    //스폰된 모든 선박을 제거한다.
    public void SpawnShipClear()
    {
        // Values are copied first, and the dictionary is cleared only after the loop. The null
        // check uses Unity's overloaded comparison, so ships whose objects were already destroyed
        // are skipped.
        var list = myShips.Values.ToList();

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                Destroy(list[i].gameObject);
            }
        }
        
        myShips.Clear();
    }
}

/// <summary>
/// Root saved as a single JSON string by JsonUtility. Only public fields are written, so computed
/// properties such as NextNeedCount, UpgradePrice and UseTotalPoint never reach storage.
/// </summary>
[System.Serializable]
public class MyInventoryData
{
    public List<MyShipInventory>   myShipDataList   = new List<MyShipInventory>();
    public List<MySailorInventory> mySailorDataList = new List<MySailorInventory>();
    public List<MyFormationData>   myFormationList  = new List<MyFormationData>();
}

/// <summary>
/// One owned ship; its three-slot arrays are indexed by the same slot number as the loop in
/// AddNewShip, and -1 in equipSailerId or lineIndex marks an empty slot.
/// </summary>
[System.Serializable]
public class MyShipInventory
{
    public int        id;
    public EShipType  shipType;
    public int[] equipSailerId = new int[3];   //3개
    public int[] lineIndex = new int[3];        //3개
    public int[] lineTempIndex = new int[3];    //3개
}
/// <summary>
/// One sailor type's inventory state; level and haveCount drive both the ability value and the
/// upgrade cost.
/// </summary>
[System.Serializable]
public class MySailorInventory
{
    public ESailor        sailorType;
    public ESailorStatus status;    //탐색중인지 Or 대기중인지 등등.
    public SailorBaseData baseData;
    public bool           isNew;
    public bool           isHave;
    public int            level;
    public int            haveCount;
    //탐색 시간은 long으로 6개월까지 가지고 놀 수 있다.
    public long  exploreStartTick;                                       //탐색 시작 시간
    public long  exploreEndTick;                                         //탐색 종료 시간
    public int   exploreGrade;                                           //탐색 종류

    /// <summary>
    /// Copies needed to reach the next level, chosen by grade and current level; level 5 or more,
    /// and unknown grades, give 0. Example: A-class needs 2, 4, 6, 8, 10 from level 0 to 4, so 30
    /// copies in total reach level 5.
    /// </summary>
    public int NextNeedCount
    {
        get
        {
            int result = 0;
            switch (baseData.grade)
            {
                //S랭크
                case EGrade.sClass:
                    if (baseData.abilityType == ESailorAbility.Skill_SubshipUnLimit ||
                        baseData.abilityType == ESailorAbility.Skill_SubshipUnLimit)
                    {
                        // These S-class sailors need 2 copies and then 5 per level, 22 in all to
                        // reach level 5.
                        switch (level)
                        {
                            case 0: result = 2; break;
                            case 1: result = 5; break;
                            case 2: result = 5; break;
                            case 3: result = 5; break;
                            case 4: result = 5; break;
                        }
                    }
                    else
                    {
                        // Other S-class sailors need 1, 3, 5, 7, 9, so 25 in all.
                        switch (level)
                        {
                            case 0: result = 1;  break;
                            case 1: result = 3;  break;
                            case 2: result = 5;  break;
                            case 3: result = 7;  break;
                            case 4: result = 9; break;
                        }
                    }
                    break;
                
                //A랭크
                case EGrade.aClass:
                    switch (level)
                    {
                        case 0: result = 2;  break;
                        case 1: result = 4;  break;
                        case 2: result = 6;  break;
                        case 3: result = 8;  break;
                        case 4: result = 10; break;
                    }
                    break;
                
                //B랭크
                case EGrade.bClass:
                    switch (level)
                    {
                        case 0: result = 3;  break;
                        case 1: result = 6;  break;
                        case 2: result = 9;  break;
                        case 3: result = 12;  break;
                        case 4: result = 15; break;
                    }
                    break;
                
                //C랭크
                case EGrade.cClass:
                    switch (level)
                    {
                        case 0: result = 5;  break;
                        case 1: result = 10;  break;
                        case 2: result = 15;  break;
                        case 3: result = 20;  break;
                        case 4: result = 25; break;
                    }
                    break;
                default:
                    break;
            }	
            return result;
        }
    }
    
    /// <summary>
    /// Loads the CrewUpgradePrice asset from Resources on every read and clamps level into its
    /// rows: with a 5-row table, level 7 reads row 4. The grade picks the column, and unknown
    /// grades give 0.
    /// </summary>
    public long UpgradePrice
    {
        get
        {
            var price = Resources.Load<CrewUpgradePrice>("Data/CrewUpgradePrice");

            var correctLv = Mathf.Clamp(this.level, 0, price.dataArray.Length - 1);
            long priceValue = 0;
            switch (baseData.grade)
            {
                case EGrade.aClass:
                    priceValue= price.dataArray[correctLv].Ranka;
                    break;
                case EGrade.bClass:
                    priceValue = price.dataArray[correctLv].Rankb;
                    break;
                case EGrade.cClass:
                    priceValue = price.dataArray[correctLv].Rankc;
                    break;
                case EGrade.sClass:
                    priceValue = price.dataArray[correctLv].Ranks;
                    break;
            }
            return priceValue;
        }
    }
}
/// <summary>
/// Formation point split saved with the inventory; the loaders make sure at least three exist.
/// </summary>
[System.Serializable]
public class MyFormationData
{
    public int attackPoint;
    public int healthPoint;
    public int speedPoint;

    /// <summary>
    /// Derived and therefore not serialized; for example, 3 attack, 2 health and 1 speed give 6.
    /// </summary>
    public int UseTotalPoint => attackPoint + healthPoint + speedPoint;
}

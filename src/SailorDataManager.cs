/*
 * Loads the crew sheet from Resources once in Awake, indexes each row by crew type, and sorts the
 * types into one list per skill ability. Callers can then look up a row or ask which crew types
 * carry a skill. The static Instance is set in Awake, so other code cannot use it before then. The
 * found state is written per crew type to ObscuredPrefs.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Crew table from Resources, and the crew types behind each skill.
/// </summary>
public class SailorDataManager : MonoBehaviour
{
    public static SailorDataManager Instance;

    public List<ESailor> skill_avoidEnvironment = new List<ESailor>();
    public List<ESailor> skill_enemyHealthDown = new List<ESailor>();
    public List<ESailor> skill_subshipUnLimit = new List<ESailor>();

    private Dictionary<ESailor, SailorBaseData> sailorDic = new Dictionary<ESailor, SailorBaseData>(new ESailorComparer());

    private const string HAVEKEY = "Sailor_{0}_Have";

    private void Awake()
    {
        Instance = this;
        SailorSheet sheet = Resources.Load<SailorSheet>("Data/SailorData");
        foreach (SailorBaseData data in sheet.dataArray)
        {
            // Indexer assignment means a repeated id keeps the later row in the dictionary, but it
            // is added to the skill lists once per row.
            sailorDic[data.id] = data;
            // Any ability other than these three goes into no list.
            switch (data.abilityType)
            {
                case ESailorAbility.Skill_AvoidEnvironment:
                    skill_avoidEnvironment.Add(data.id);
                    break;
                case ESailorAbility.Skill_EnemyHealthDown:
                    skill_enemyHealthDown.Add(data.id);
                    break;
                case ESailorAbility.Skill_SubshipUnLimit:
                    skill_subshipUnLimit.Add(data.id);
                    break;
            }
        }
    }

    public SailorBaseData GetSailorBaseData(ESailor id)
    {
        SailorBaseData data;
        // For an unknown id, TryGetValue leaves data null, so the caller gets null.
        sailorDic.TryGetValue(id, out data);
        return data;
    }

    /// <summary>
    /// Records that this crew type has been found at least once.
    /// </summary>
    public void HaveCheck(ESailor id)
    {
        // The key takes the enum's name, and this call does not call Save.
        ObscuredPrefs.SetBool(string.Format(HAVEKEY, id), true);
    }
}

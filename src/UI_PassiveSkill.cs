/*
 * Shows hazard icons for bushes, fog and rocks, each as a pair. Index 0 is the plain icon and
 * index 1 the variant shown when the first sailor in the avoid-environment skill list is owned at
 * a high enough level. Passing false hides every icon in that group, and isSkillActive reports
 * whether the skilled variant was chosen.
 */
using UnityEngine;

public class UI_PassiveSkill : MonoBehaviour {

    [SerializeField]
    private GameObject[] bushs;
    [SerializeField]
    private GameObject[] fogs;
    [SerializeField]
    private GameObject[] rocks;

    public void BushSetActive(bool active, out bool isSkillActive)
    {
        isSkillActive = false;
        if (!active)
        {
            foreach(GameObject g in bushs)
            {
                g.SetActive(false);
            }
            return;
        }
        
        var list = SailorDataManager.Instance.skill_avoidEnvironment;
        // With an empty skill list no icon is touched and isSkillActive stays false.
        if(list.Count > 0)
        {
            MySailorInventory data = MyInventoryDataManager.Instance.GetMySailorData(list[0]);
            // Thresholds differ per hazard: fog needs level 1, rocks level 2 and bushes level 3. A
            // level-2 sailor therefore unlocks the fog and rock variants but not the bush one.
            if(data.isHave && data.level >= 3)
            {
                // Each pair method requires at least two entries in its array.
                bushs[0].SetActive(false);
                bushs[1].SetActive(true);
                isSkillActive = true;
            }
            else
            {
                bushs[0].SetActive(true);
                bushs[1].SetActive(false);
            }
        }
    }
    public void FogSetActive(bool active, out bool isSkillActive)
    {
        isSkillActive = false;
        if (!active)
        {
            foreach (GameObject g in fogs)
            {
                g.SetActive(false);
            }
            return;
        }

        var list = SailorDataManager.Instance.skill_avoidEnvironment;
        if (list.Count > 0)
        {
            MySailorInventory data = MyInventoryDataManager.Instance.GetMySailorData(list[0]);
            if (data.isHave && data.level >= 1)
            {
                fogs[0].SetActive(false);
                fogs[1].SetActive(true);
                isSkillActive = true;
            }
            else
            {
                fogs[0].SetActive(true);
                fogs[1].SetActive(false);
            }
        }
    }
    public void RockSetActive(bool active, out bool isSkillActive)
    {
        isSkillActive = false;
        if (!active)
        {
            foreach (GameObject g in rocks)
            {
                g.SetActive(false);
            }
            return;
        }
        
        var list = SailorDataManager.Instance.skill_avoidEnvironment;
        if (list.Count > 0)
        {
            MySailorInventory data = MyInventoryDataManager.Instance.GetMySailorData(list[0]);
            if (data.isHave && data.level >= 2)
            {
                rocks[0].SetActive(false);
                rocks[1].SetActive(true);
                isSkillActive = true;
            }
            else
            {
                rocks[0].SetActive(true);
                rocks[1].SetActive(false);
            }
        }
    }
}

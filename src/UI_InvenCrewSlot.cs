using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A crew card: name, grade, level and the cards toward the next level.
/// </summary>
public class UI_InvenCrewSlot : MonoBehaviour
{
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text gradeText;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Text countText;
    [SerializeField]
    private GameObject newObj;

    public void SetData(MySailorInventory data)
    {
        nameText.text = data.baseData.defaultName;
        gradeText.text = data.baseData.grade.ToString().Substring(0, 1).ToUpper();
        levelText.text = "Lv." + data.level;
        countText.text = data.haveCount + " / " + data.NextNeedCount;
        newObj.SetActive(data.isNew);
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel shown near an island that is not captured yet, offering to attack it.
/// </summary>
public class UI_IslandStatus : MonoBehaviour
{
    [SerializeField]
    private Text islandNameText;
    [SerializeField]
    private Text levelText;

    private Island island;

    public void SetIsland(Island island)
    {
        this.island = island;
        islandNameText.text = LanguageManager.Instance.translate("key_island") + " " + (island.status.islandId + 1).ToString();
        IslandSheetDataData row = EnemySpawnManager.Instance.islandSheet.dataArray[island.status.islandId];
        levelText.text = "Lv." + row.Enemylevelmin + " - " + row.Enemylevelmax;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The panel's attack button.
    /// </summary>
    public void Attack()
    {
        GameManager.Instance.AttackIsland(island);
        gameObject.SetActive(false);
    }
}

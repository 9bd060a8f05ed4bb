/*
 * Rebuilds the list of reward entries for an island. Each call destroys the entries it made
 * before, then makes one entry from the prefab for each reward in the status.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rewards of an island, one entry each.
/// </summary>
public class IslandRewardGrid : MonoBehaviour
{
    [SerializeField]
    private GameObject rewardSrc;

    private List<GameObject> rewardList = new List<GameObject>();

    public void SetRewardData(IslandStatus status)
    {
        // Clearing first keeps repeated calls from piling up entries.
        foreach (GameObject reward in rewardList)
        {
            Destroy(reward);
        }
        rewardList.Clear();
        foreach (IslandRewardData data in status.rewardList)
        {
            UI_WorldMapPopupReward reward = Instantiate(rewardSrc, transform).GetComponent<UI_WorldMapPopupReward>();
            reward.SetData(data);
            rewardList.Add(reward.gameObject);
        }
    }
}

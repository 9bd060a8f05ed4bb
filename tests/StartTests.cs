/*
 * Starts in port with a single escort and holds a downward drag for sixty seconds. It then checks
 * that the fleet has left the island, the tutorial is marked watched, at least three enemies were
 * killed and enemies are still spawned.
 */
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void FleetLeavesPortAndWavesComeForAMinute()
    {
        Assert.True(GameManager.Instance.IsInIsland);
        Assert.Single(GameManager.Instance.playerShipController.subShipList);

        Steer(Vector2.down);
        Run(60f);
        Release();

        Assert.False(GameManager.Instance.IsInIsland);
        Assert.True(PlayerInfo.Instance.myData.isWatchedTutorial);
        Assert.True(PlayerInfo.Instance.myData.enemyKillCount >= 3);
        Assert.NotEmpty(EnemySpawnManager.Instance.spawnEnemyList);
    }
}

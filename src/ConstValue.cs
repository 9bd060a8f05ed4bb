/// <summary>
/// Game-wide thresholds and times.
/// </summary>
public static class ConstValue
{
    // Seconds the flagship needs to heal from empty to full (escorts: HealthRegenerationTimeSub).
    public const float HealthRegenerationTime = 400f;
    public const float HealthRegenerationTimeSub = 60f;

    // Islands counted by ClearIslandCount.
    public const int islandCount = 60;

    // Cleared islands needed for 4, 5, 6 and 7 escorts.
    public const int island_clear_4 = 5;
    public const int island_clear_5 = 10;
    public const int island_clear_6 = 20;
    public const int island_clear_7 = 30;

    // Formation lines a ship can take in one slot.
    public const int Line_Max = 9;

    // Seconds until the free reward box is ready again.
    public const float rewardFreeBoxTime = 1800f;
}

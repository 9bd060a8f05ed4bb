/// <summary>
/// The achievement rows.
/// </summary>
public enum EAchievement
{
    Attendance,
    Level,
    GetCrew,
    GetIsland,
    KillEnemy,
    GetFlag,
    KillBoss
}

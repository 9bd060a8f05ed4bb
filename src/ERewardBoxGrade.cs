/// <summary>
/// Grade of a reward chest held in a chest slot; None is an empty grade.
/// </summary>
public enum ERewardBoxGrade
{
    None,
    Gold
}

/// <summary>
/// What a crew member or a flag improves: one of the four ship stats or a special skill.
/// </summary>
public enum ESailorAbility
{
    ATTACK,
    COOLTIME,
    ACCELERATION,
    ROTATION,
    Skill_SubshipUnLimit,
    Skill_AvoidEnvironment,
    Skill_EnemyHealthDown
}

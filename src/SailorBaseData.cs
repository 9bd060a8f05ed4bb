using System;

/// <summary>
/// Fixed data of one crew type.
/// </summary>
[Serializable]
public class SailorBaseData
{
    public ESailor id;
    public EGrade grade;
    public ESailorAbility abilityType;
    public string defaultName;
}

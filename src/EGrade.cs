/// <summary>
/// Crew grades, from the rarest S down to C.
/// </summary>
public enum EGrade
{
    sClass,
    aClass,
    bClass,
    cClass
}

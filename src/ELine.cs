/// <summary>
/// Formation line layouts around the flagship.
/// </summary>
public enum ELine
{
    LineType_01
}

using System.Collections.Generic;

/// <summary>
/// Compares crew types without boxing them.
/// </summary>
public class ESailorComparer : IEqualityComparer<ESailor>
{
    public bool Equals(ESailor x, ESailor y)
    {
        return x == y;
    }

    public int GetHashCode(ESailor obj)
    {
        return (int)obj;
    }
}

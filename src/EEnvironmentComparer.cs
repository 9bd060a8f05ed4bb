using System.Collections.Generic;

/// <summary>
/// Compares environment ids without boxing them.
/// </summary>
public class EEnvironmentComparer : IEqualityComparer<EEnvironment>
{
    public bool Equals(EEnvironment x, EEnvironment y)
    {
        return x == y;
    }

    public int GetHashCode(EEnvironment obj)
    {
        return (int)obj;
    }
}

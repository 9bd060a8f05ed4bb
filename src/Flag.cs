using UnityEngine;

/// <summary>
/// The flag on a ship model.
/// </summary>
public class Flag : MonoBehaviour
{
    public Material flagMaterial { get; private set; }

    public void SetFlag(Material material)
    {
        flagMaterial = material;
    }
}

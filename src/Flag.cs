using UnityEngine;

/// <summary>
/// The flag on a ship model.
/// </summary>
public class Flag : MonoBehaviour
{
    [HideInInspector] public Material flagMaterial;

    public void SetFlag(Material material)
    {
        flagMaterial = material;
    }
}

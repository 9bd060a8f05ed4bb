using UnityEngine;

/// <summary>
/// The chest bird, which comes with the third chest slot perched over the flagship; modelTrans turns the bird.
/// </summary>
public class ChestBird : MonoBehaviour
{
    public Transform modelTrans;
}

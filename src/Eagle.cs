using UnityEngine;

/// <summary>
/// The eagle perched over the flagship; modelTrans turns the bird.
/// </summary>
public class Eagle : MonoBehaviour
{
    public Transform modelTrans;
}

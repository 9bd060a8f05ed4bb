using UnityEngine;

/// <summary>
/// The parrot perched over the flagship; modelTrans turns the bird.
/// </summary>
public class Pirrot : MonoBehaviour
{
    public Transform modelTrans;
}

using UnityEngine;

/// <summary>
/// Closes the popup it sits on.
/// </summary>
public class PopupAction : MonoBehaviour
{
    public void Close()
    {
        gameObject.SetActive(false);
    }
}

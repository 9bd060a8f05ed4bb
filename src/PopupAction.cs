using UnityEngine;

/// <summary>
/// Opens and closes the popup it sits on.
/// </summary>
public class PopupAction : MonoBehaviour
{
    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}

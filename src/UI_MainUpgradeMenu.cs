using DG.Tweening;
using UnityEngine;

/// <summary>
/// The bottom upgrade menu. It slides up to open (y at its own height) and down to close, and keeps
/// the drag handle's isOpen in step.
/// </summary>
public class UI_MainUpgradeMenu : MonoBehaviour
{
    [SerializeField]
    private RectTransform downMenuTrans;
    [SerializeField]
    private UI_DownMenuDrag menuDrag;
    [SerializeField]
    private GameObject panel;
    [SerializeField]
    private GameObject newObj;

    public void SetPanelActive(bool active)
    {
        panel.SetActive(active);
    }

    /// <summary>
    /// Opens with the new mark cleared.
    /// </summary>
    public void Open()
    {
        newObj.SetActive(false);
        JustOpenMove();
    }

    public void Close()
    {
        JustCloseMove();
    }

    /// <summary>
    /// Shows the panel and slides up.
    /// </summary>
    public void JustOpenMove()
    {
        SetPanelActive(true);
        menuDrag.isOpen = true;
        downMenuTrans.DOKill();
        downMenuTrans.DOAnchorPosY(downMenuTrans.sizeDelta.y, 0.2f);
    }

    /// <summary>
    /// Slides down and hides the panel when it gets there.
    /// </summary>
    public void JustCloseMove()
    {
        menuDrag.isOpen = false;
        downMenuTrans.DOKill();
        downMenuTrans.DOAnchorPosY(0, 0.2f).OnComplete(() =>
        {
            SetPanelActive(false);
        });
    }

    /// <summary>
    /// Marks the menu when something new was unlocked.
    /// </summary>
    public void NewOpen()
    {
        newObj.SetActive(true);
    }
}

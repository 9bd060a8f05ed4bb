/*
 * Lets a single pointer drag a bottom menu panel vertically, then decides on release whether the
 * menu opens or closes. Pressing records the pointer id and greys the handle. Dragging moves the
 * panel by the pointer's vertical delta, clamped between zero and the panel height. Releasing
 * converts the pointer to pivotTrans local coordinates, compares its height against a threshold
 * that depends on isOpen, and then resets the drag state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_DownMenuDrag : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    [SerializeField]
    private Image myImage;

    [SerializeField]
    private RectTransform pivotTrans;

    [SerializeField]
    private RectTransform downMenuTrans;
    [SerializeField]
    private UI_MainUpgradeMenu menu;

    Vector2 lastPos;

    bool isNotIntoDrag = true;

    public bool isOpen;

    /// <summary>
    /// The value -99 means no pointer is being tracked; events from any other pointer are ignored
    /// until the tracked one is released.
    /// </summary>
    int pointerId = -99;

    Camera myUiCamera;

    void Awake()
    {
        myUiCamera = GetComponentInParent<Camera>();
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (pointerId != -99) return;
        pointerId = eventData.pointerId;
        if (isOpen)
        {
            menu.SetPanelActive(true);
        }
        myImage.color = Color.gray;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (pointerId != eventData.pointerId) return;
        Vector2 chkPos = GetLocalPos(eventData.position);

        Vector3 cur = downMenuTrans.anchoredPosition3D;
        cur.y = Mathf.Clamp(downMenuTrans.anchoredPosition.y + eventData.delta.y, 0, downMenuTrans.sizeDelta.y);

        isNotIntoDrag = false;
        lastPos = chkPos;
        downMenuTrans.anchoredPosition3D = cur;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (pointerId != eventData.pointerId) return;
        Vector2 chkPos = GetLocalPos(eventData.position);

        if (isOpen)
        {
            // Example with a panel height of 1000: an open menu stays open when released above
            // 450, and a closed one opens when released above 600.
            if (chkPos.y > downMenuTrans.sizeDelta.y * 0.45f)
            {
                menu.Open();
            }
            else
            {
                menu.JustCloseMove();
            }
        }
        else
        {
            if (chkPos.y > downMenuTrans.sizeDelta.y * 0.6f)
            {
                menu.JustOpenMove();
            }
            else
            {
                menu.Close();
            }
        }

        // A press with no drag in between calls Open or Close again according to isOpen, after the
        // threshold choice above.
        if (isNotIntoDrag)
        {
            if (isOpen)
            {
                menu.Open();
            }
            else
            {
                menu.Close();
            }
        }

        myImage.color = Color.white;
        pointerId = -99;
        lastPos = Vector2.zero;
        isNotIntoDrag = true;
    }

    Vector2 GetLocalPos(Vector2 screenPos)
    {
        Vector2 localPos;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(pivotTrans, screenPos, myUiCamera, out localPos))
        {
            return localPos;
        }
        return Vector2.zero;
    }
}

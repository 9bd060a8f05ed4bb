/*
 * Turns one pointer's press, drag and release on the pad into steering callbacks. While the
 * pointer is held, it repeats the current drag to touchingFixedUpdateAction every physics step.
 * The first pointer down claims the pad by id, and other pointers are ignored until it lifts. The
 * drag is measured from the point of the press. Each handler calls its delegate only when one is
 * assigned.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The on-screen steering pad. It follows one pointer: strength is the drag length over the pad
/// radius (0..1), vecNormal its direction and vecControl the clamped drag. A second tap within
/// doubleTouchTime raises doubleTouch with the screen position.
/// </summary>
public class TouchPad : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public static TouchPad Instance;

    public delegate void TouchAction(float strength, Vector3 vecNormal, Vector3 vecControl);

    public TouchAction dragAction;
    public TouchAction pointerDownAction;
    public TouchAction pointerUpAction;
    public TouchAction touchingFixedUpdateAction;
    public Action<Vector2> doubleTouch;

    [SerializeField]
    private float radius = 150f;
    [SerializeField]
    private float doubleTouchTime = 0.3f;

    /// <summary>
    /// -99 marks the pad as free.
    /// </summary>
    private int pointerId = -99;
    private Vector2 startPos;
    private Vector3 vecControl;
    private float strength;
    /// <summary>
    /// Starting at -99 keeps the first tap from counting as a double tap.
    /// </summary>
    private float lastDownTime = -99f;

    private void Awake()
    {
        Instance = this;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (pointerId != -99) return;
        pointerId = eventData.pointerId;
        startPos = eventData.position;
        strength = 0f;
        vecControl = Vector3.zero;
        if (pointerDownAction != null)
        {
            pointerDownAction(strength, Vector3.zero, vecControl);
        }
        // Only the claiming press gets here. Unscaled time keeps this working while the game is
        // paused or slowed; with the default 0.3, taps 0.2 seconds apart raise doubleTouch.
        if (Time.unscaledTime - lastDownTime <= doubleTouchTime && doubleTouch != null)
        {
            doubleTouch(eventData.position);
        }
        lastDownTime = Time.unscaledTime;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (pointerId != eventData.pointerId) return;
        // With radius 150, a 300-pixel drag clamps to 150 and gives strength 1, and a 75-pixel
        // drag gives 0.5.
        vecControl = Vector2.ClampMagnitude(eventData.position - startPos, radius);
        strength = vecControl.magnitude / radius;
        if (dragAction != null)
        {
            dragAction(strength, vecControl.normalized, vecControl);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (pointerId != eventData.pointerId) return;
        if (pointerUpAction != null)
        {
            // Reports the last drag values before they are cleared; a pad never dragged reports
            // zero vectors.
            pointerUpAction(strength, vecControl.normalized, vecControl);
        }
        pointerId = -99;
        strength = 0f;
        vecControl = Vector3.zero;
    }

    private void FixedUpdate()
    {
        if (pointerId != -99 && touchingFixedUpdateAction != null)
        {
            touchingFixedUpdateAction(strength, vecControl.normalized, vecControl);
        }
    }
}

/*
 * Keeps a map element at a constant on-screen size by dividing its starting scale by the pivot's x
 * scale whenever that changes, checked after updates each frame. SetPosition and SetRotation map
 * world x/z and yaw onto the RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_WorldMapSameScale : MonoBehaviour {
    [HideInInspector]
    public Transform transform;
    public Transform targetScalePivot;

    private RectTransform rectTransform;
    void Awake()
    {
        transform = GetComponent<Transform>();
        rectTransform = GetComponent<RectTransform>();
    }
    float startScale;
    void Start()
    {
        startScale = transform.localScale.x;
    }

    float prevScale;
    void LateUpdate()
    {
        if (targetScalePivot != null)
        {
            float s = targetScalePivot.localScale.x;
            // prevScale starts at 0, so the first frame with a pivot always applies the scale.
            if (prevScale != s)
            {
                // Example: a start scale of 1 with the pivot zoomed to 2 gives 0.5, cancelling the
                // zoom. The pivot scale must not be 0.
                float scaleRate = 1f / (s);
                transform.localScale = Vector3.one * startScale * scaleRate;
            }
            prevScale = s;
        }
    }

    public void SetPosition(Vector3 pos)
    {
        if(rectTransform != null)
        {
            rectTransform.anchoredPosition = new Vector2(pos.x, pos.z);
        }
        else
        {
            rectTransform = GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(pos.x, pos.z);
        }
    }
    public void SetRotation(float angle)
    {
        if (rectTransform != null)
        {
            rectTransform.localRotation = Quaternion.Euler(0, 0, -angle);
        }
    }


}

/*
 * Screen-space marker that follows a world position and fades in and out with DOTween.
 * FishingIconManager creates it, and callers move it with SetPosition and show or hide it with
 * SetActive. SetActive fades the canvas group over 0.4 seconds and deactivates the object only
 * after a fade-out ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FishingIcon : MonoBehaviour
{
    [HideInInspector] public RectTransform rectTransform;
    Camera mainCamera;
    Vector2 sizeDelta;
    [HideInInspector] public bool isActive = true;
    CanvasGroup canvasGroup = null;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        canvasGroup = GetComponent<CanvasGroup>();
    }

    void Start()
    {
        mainCamera = Camera.main;
        sizeDelta = GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta;
        // isActive is forced true first so the SetActive(false) below passes its guard and fades
        // the new icon out, leaving it hidden until shown.
        isActive = true;
        SetActive(false);
    }

    public void SetActive(bool active)
    {
        // Repeated calls with the same state return here, so a running fade is not restarted.
        if (isActive == active)
            return;

        isActive = active;

        if (isActive == true)
        {
            gameObject.SetActive(true);
            // Killing the earlier fade drops its OnComplete, so a fade-out still running cannot
            // deactivate the icon after it is shown again.
            canvasGroup.DOKill();
            canvasGroup.alpha = 0f;
            canvasGroup.DOFade(1, 0.4f);
        }
        else
        {
            canvasGroup.DOKill();
            canvasGroup.DOFade(0, 0.4f).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }

    public void SetPosition(Vector3 pos)
    {
        if (mainCamera == null)
        {
            mainCamera = Camera.main;
            // When the camera was missing, this call only fetches it and does not move the icon;
            // the next call places it.
            return;
        }

        if (mainCamera.gameObject.activeSelf == false)
        {
            return;
        }

        Vector3 viewport = mainCamera.WorldToViewportPoint(pos);
        // Viewport coordinates run from 0 to 1 and are scaled by the canvas size read in Start,
        // e.g. viewport (0.5, 0.25) on a 1080 × 1920 canvas gives (540, 480).
        Vector2 screenPos = new Vector2(viewport.x * sizeDelta.x, viewport.y * sizeDelta.y);
        rectTransform.anchoredPosition = screenPos;
    }
}

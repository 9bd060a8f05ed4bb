/*
 * Health bar drawn on a UI canvas over a world object. HpBarManager creates it and colors it once
 * with SetType. The owner sets its gauge ratio and moves it with SetPosition, which converts the
 * world point through the main camera into canvas coordinates. If no main camera exists at Awake,
 * a coroutine polls every frame until one appears, and positioning is skipped meanwhile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HpBar : MonoBehaviour
{
    [SerializeField] Image topBarImage = null;
    [HideInInspector] public RectTransform rectTransform;
    Camera mainCamera;
    Vector2 sizeDelta;
    Color playerColor = myColor.GetColor(0, 188, 64, 255);
    Color enemyColor = myColor.GetColor(255, 0, 0, 255);

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        mainCamera = Camera.main;
        // The canvas size is read once here and used to scale viewport coordinates; later canvas
        // resizes are not picked up.
        sizeDelta = GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta;
        if (mainCamera == null)
        {
            StartCoroutine(CameraWait());
        }
    }

    IEnumerator CameraWait()
    {
        while (true)
        {
            mainCamera = Camera.main;
            if (mainCamera != null)
                break;
            yield return null;
        }
    }

    /// <summary>
    /// 바의 타입을 지정해준다. 이건 한번만 수행한다.
    /// </summary>
    public void SetType(ELayerType type)
    {
        // Only Enemy and Player set a color; any other layer type keeps the image's existing
        // color.
        switch (type)
        {
            case ELayerType.Enemy:
                topBarImage.color = enemyColor;
                break;
            case ELayerType.Player:
                topBarImage.color = playerColor;
                break;
        }
    }

    public void SetGauge(float ratio)
    {
        // ratio is the filled fraction, from 0 for empty to 1 for full.
        topBarImage.fillAmount = ratio;
    }

    public void SetPosition(Vector3 pos)
    {
        // Skipped while the camera is missing or inactive, so the bar stays where it was.
        if (mainCamera == null || mainCamera.gameObject.activeSelf == false)
        {
            return;
        }

        Vector3 viewport = mainCamera.WorldToViewportPoint(pos);
        Vector2 screenPos = new Vector2(viewport.x * sizeDelta.x, viewport.y * sizeDelta.y);
        rectTransform.anchoredPosition = screenPos;
    }

}

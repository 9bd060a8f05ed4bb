using DG.Tweening;
using UnityEngine;

/// <summary>
/// The fog overlay: fades in when shown and fades out on Off before hiding.
/// </summary>
public class UI_Smoke : MonoBehaviour
{
    private CanvasGroup myCanvasGroup;

    private void Awake()
    {
        myCanvasGroup = GetComponent<CanvasGroup>();
    }

    private void OnEnable()
    {
        myCanvasGroup.DOKill();
        myCanvasGroup.alpha = 0f;
        myCanvasGroup.DOFade(1, 0.6f);
    }

    public void Off()
    {
        myCanvasGroup.DOKill();
        myCanvasGroup.DOFade(0, 0.6f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}

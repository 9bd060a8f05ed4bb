/*
 * Singleton that creates health bars under a shared pivot and fades the whole layer. Generate
 * picks the big or small prefab, instantiates it and colors it by layer type. SetActive fades the
 * canvas group over 0.6 seconds and turns pivot off only after a fade-out finishes.
 */
using DG.Tweening;
using UnityEngine;

public class HpBarManager : MonoBehaviour
{
    public static HpBarManager Instance;

    [SerializeField] Transform pivot = null;
    [SerializeField] GameObject barBigSrc = null;
    [SerializeField] GameObject barSmallSrc = null;
    CanvasGroup myCanvasGroup = null;

    private void Awake()
    {
        Instance = this;
        myCanvasGroup = GetComponent<CanvasGroup>();
    }

    public HpBar Generate(ELayerType type, bool isBig = false)
    {
        GameObject bar = null;
        if (isBig)
        {
            bar = barBigSrc;
        }
        else
        {
            bar = barSmallSrc;
        }
        HpBar hpBar = Instantiate(bar, pivot).GetComponent<HpBar>();
        hpBar.SetType(type);
        return hpBar;
    }

    public void SetActive(bool active)
    {
        // Killing the running fade first drops a pending fade-out's OnComplete, so a quick hide
        // then show does not leave pivot disabled. There is no same-state check, so showing while
        // already visible restarts the fade from 0.
        myCanvasGroup.DOKill();
        if (active)
        {
            pivot.gameObject.SetActive(true);
            myCanvasGroup.alpha = 0f;
            myCanvasGroup.DOFade(1, 0.6f);
        }
        else
        {
            myCanvasGroup.DOFade(0, 0.6f).OnComplete(() =>
            {
                pivot.gameObject.SetActive(false);
            });
        }
    }
}

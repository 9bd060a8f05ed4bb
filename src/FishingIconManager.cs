/*
 * Singleton set in Awake that creates fishing icons from the prefab as children of pivot and
 * returns their FishingIcon component for the caller to keep.
 */
using UnityEngine;
using DG.Tweening;
public class FishingIconManager : MonoBehaviour
{
    public static FishingIconManager Instance;
    [SerializeField] Transform pivot = null;
    [SerializeField] GameObject fishIconSrc = null;
    CanvasGroup myCanvasGroup = null;

    private void Awake()
    {
        Instance = this;
        myCanvasGroup = GetComponent<CanvasGroup>();
    }

    public FishingIcon Generate()
    {
        return Instantiate(fishIconSrc, pivot).GetComponent<FishingIcon>();
    }
}

using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the camera by turning it a little at random, then puts it back.
/// </summary>
public class CameraShakeManager : MonoBehaviour
{
    public static CameraShakeManager Instance;

    [SerializeField]
    private Transform cameraTrans;

    private Quaternion startRotation;
    private Coroutine shakeCoroutine;

    private void Awake()
    {
        Instance = this;
        startRotation = cameraTrans.localRotation;
    }

    /// <summary>
    /// strength is the largest tilt in degrees; it fades out over duration seconds.
    /// </summary>
    public void CameraShakeRotate(float duration, float strength)
    {
        if (shakeCoroutine != null)
        {
            StopCoroutine(shakeCoroutine);
        }
        shakeCoroutine = StartCoroutine(ShakeRotate(duration, strength));
    }

    private IEnumerator ShakeRotate(float duration, float strength)
    {
        float time = 0f;
        while (time < duration)
        {
            time += Time.deltaTime;
            float power = strength * (1f - time / duration);
            cameraTrans.localRotation = startRotation * Quaternion.Euler(Random.Range(-power, power), Random.Range(-power, power), 0f);
            yield return null;
        }
        cameraTrans.localRotation = startRotation;
        shakeCoroutine = null;
    }
}

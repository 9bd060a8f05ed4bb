using UnityEngine;

/// <summary>
/// The camera rig: stays on the target it follows.
/// </summary>
public class FollowTarget : MonoBehaviour
{
    public static FollowTarget Instance;

    private Transform target;

    private void Awake()
    {
        Instance = this;
    }

    public void SetTarget(Transform target)
    {
        this.target = target;
    }

    private void LateUpdate()
    {
        if (target != null)
        {
            transform.position = target.position;
        }
    }
}

/*
 * Tracks the screen orientation after each frame's updates and, when it switches between any
 * landscape variant and portrait, resizes the main camera's orthographic view and fires the
 * matching event. The static Instance set in Awake lets other scripts add listeners through the
 * Add methods or query IsPortrait.
 */
using UnityEngine;
using UnityEngine.Events;

public class OrientationCheck : MonoBehaviour {
    public static OrientationCheck Instance;
    public UnityEvent landscapeEvent = new UnityEvent();
    public UnityEvent portraitEvent = new UnityEvent();

    ScreenOrientation curr;
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        curr = Screen.orientation;
    }
    
    
    void LateUpdate()
    {
        if(Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight || Screen.orientation == ScreenOrientation.Landscape)
        {
            // All three landscape values count as one state, so turning from left to right fires
            // nothing, and LandscapeLeft is stored as the marker. Orientations in neither branch
            // leave curr unchanged.
            if(curr != ScreenOrientation.LandscapeLeft && curr != ScreenOrientation.LandscapeRight && curr != ScreenOrientation.Landscape)
            {
                Camera.main.orthographicSize = 30;
                curr = ScreenOrientation.LandscapeLeft;
                landscapeEvent.Invoke();
            }
        }
        else if(Screen.orientation == ScreenOrientation.Portrait)
        {
            if(curr != ScreenOrientation.Portrait)
            {
                curr = Screen.orientation;
                Camera.main.orthographicSize = 45;
                portraitEvent.Invoke();
            }
        }
    }
    
    public bool IsPortrait
    {
        get { return Screen.orientation == ScreenOrientation.Portrait; }
    }

    public void AddLandscapeEvent(UnityAction ac)
    {
        landscapeEvent.AddListener(ac);
    }

    public void AddPortraitEvent(UnityAction ac)
    {
        portraitEvent.AddListener(ac);
    }
}

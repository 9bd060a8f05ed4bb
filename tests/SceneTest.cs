using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays on a fresh engine and its own save folder, with the main scene loaded and run
/// until the fleet has docked.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "seabattle-tests", Guid.NewGuid().ToString("N"));

    protected SceneTest()
    {
        Load();
    }

    /// <summary>
    /// Starts the game again on the same save, as a restart of the app would.
    /// </summary>
    protected void Load()
    {
        Engine.Reset(dataPath);
        MainScene.Load();
        Run(0.1f);
    }

    protected static void Run(float seconds)
    {
        Engine.Run(seconds);
    }

    protected static PointerEventData Pointer(Vector2 position, Vector2 delta = default(Vector2))
    {
        return new PointerEventData(null) { pointerId = 0, position = position, delta = delta };
    }

    /// <summary>
    /// Holds the steering pad dragged toward a screen direction.
    /// </summary>
    protected static void Steer(Vector2 direction)
    {
        Vector2 start = new Vector2(540, 400);
        TouchPad.Instance.OnPointerDown(Pointer(start));
        TouchPad.Instance.OnDrag(Pointer(start + direction.normalized * 150f));
    }

    protected static void Release()
    {
        TouchPad.Instance.OnPointerUp(Pointer(new Vector2(540, 400)));
    }

    public void Dispose()
    {
        Engine.Reset(dataPath);
        Directory.Delete(dataPath, true);
    }
}

// Small working replacement for the TouchKit gesture library, written from the scripts' calls:
// it reads the engine's touches every frame and recognises pans and swipes that start inside a
// recogniser's boundary frame (screen points, origin bottom left).
using System;
using System.Collections.Generic;
using UnityEngine;

public class TKRect
{
    public float x, y, width, height;

    public TKRect(float x, float y, float width, float height)
    {
        this.x = x; this.y = y; this.width = width; this.height = height;
    }

    public bool Contains(Vector2 p) => p.x >= x && p.x <= x + width && p.y >= y && p.y <= y + height;
}

[Flags]
public enum TKSwipeDirection { Left = 1, Right = 2, Up = 4, Down = 8 }

public abstract class TKAbstractGestureRecognizer
{
    public TKRect boundaryFrame;
    public int minimumNumberOfTouches = 1;
    protected bool tracking;
    protected Vector2 location;

    public Vector2 touchLocation() => location;

    internal void Feed(Touch[] touches)
    {
        if (touches.Length == 0) { tracking = false; return; }
        Touch t = touches[0];
        if (t.phase == TouchPhase.Began)
        {
            tracking = touches.Length >= minimumNumberOfTouches && (boundaryFrame == null || boundaryFrame.Contains(t.position));
            if (tracking) { location = t.position; Began(); }
            return;
        }
        if (!tracking) return;
        Vector2 previous = location;
        location = t.position;
        if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
        {
            tracking = false;
            Ended(previous);
        }
        else if (location != previous) Moved(previous);
    }

    protected virtual void Began() { }
    protected abstract void Moved(Vector2 previous);
    protected abstract void Ended(Vector2 previous);
}

/// <summary>Reports each move of a finger and its release.</summary>
public class TKPanRecognizer : TKAbstractGestureRecognizer
{
    public event Action<TKPanRecognizer> gestureRecognizedEvent;
    public event Action<TKPanRecognizer> gestureCompleteEvent;
    public Vector2 deltaTranslation;

    protected override void Moved(Vector2 previous)
    {
        deltaTranslation = location - previous;
        gestureRecognizedEvent?.Invoke(this);
    }

    protected override void Ended(Vector2 previous)
    {
        if (location != previous) Moved(previous);
        gestureCompleteEvent?.Invoke(this);
    }
}

/// <summary>Reports a quick, long enough, mostly straight stroke when it ends.</summary>
public class TKSwipeRecognizer : TKAbstractGestureRecognizer
{
    public event Action<TKSwipeRecognizer> gestureRecognizedEvent;
    public TKSwipeDirection completedSwipeDirection;
    public float minimumDistance = 50f;
    public float timeToSwipe = 0.5f;
    Vector2 start;
    float startTime;

    protected override void Began() { start = location; startTime = Time.unscaledTime; }
    protected override void Moved(Vector2 previous) { }

    protected override void Ended(Vector2 previous)
    {
        Vector2 d = location - start;
        float ax = Math.Abs(d.x), ay = Math.Abs(d.y);
        if (Time.unscaledTime - startTime > timeToSwipe || d.magnitude < minimumDistance || (ax < 2 * ay && ay < 2 * ax)) return;
        if (ax > ay) completedSwipeDirection = d.x > 0 ? TKSwipeDirection.Right : TKSwipeDirection.Left;
        else completedSwipeDirection = d.y > 0 ? TKSwipeDirection.Up : TKSwipeDirection.Down;
        gestureRecognizedEvent?.Invoke(this);
    }
}

/// <summary>
/// Lives on an object of the current scene, so a scene load drops the scene's recognisers with it.
/// </summary>
public class TouchKit : MonoBehaviour
{
    static TouchKit instance;
    readonly List<TKAbstractGestureRecognizer> recognizers = new List<TKAbstractGestureRecognizer>();

    public static void addGestureRecognizer(TKAbstractGestureRecognizer recognizer)
    {
        if (instance == null) instance = new GameObject("TouchKit").AddComponent<TouchKit>();
        instance.recognizers.Add(recognizer);
    }

    void Update()
    {
        Touch[] touches = Input.touches;
        foreach (var r in recognizers.ToArray()) r.Feed(touches);
    }
}

// Stand-in for TouchKit (gesture recognizers): recognises pans, taps and rotations from touches the host hands in.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum TKGestureRecognizerState
{
    Possible,
    Began,
    RecognizedAndStillRecognizing,
    Recognized,
    FailedOrEnded
}

public static class TouchKit
{
    public const float PanThreshold = 5f;
    public const float TapDistance = 10f;

    static readonly List<TKAbstractGestureRecognizer> recognizers = new List<TKAbstractGestureRecognizer>();

    // Where each finger now down began, by finger id.
    internal static readonly Dictionary<int, Vector2> Touches = new Dictionary<int, Vector2>();

    public static void addGestureRecognizer(TKAbstractGestureRecognizer recognizer)
    {
        if (!recognizers.Contains(recognizer))
        {
            recognizers.Add(recognizer);
        }
    }

    public static void removeGestureRecognizer(TKAbstractGestureRecognizer recognizer)
    {
        recognizers.Remove(recognizer);
    }

    // Forgets the recognizers and the fingers down (between tests).
    public static void Reset()
    {
        recognizers.Clear();
        Touches.Clear();
    }

    public static void TouchBegan(int fingerId, Vector2 position)
    {
        Touches[fingerId] = position;
        Dispatch(position, r => r.Began(fingerId, position));
    }

    public static void TouchMoved(int fingerId, Vector2 position)
    {
        if (Touches.ContainsKey(fingerId))
        {
            Dispatch(position, r => r.Moved(fingerId, position));
        }
    }

    public static void TouchEnded(int fingerId, Vector2 position)
    {
        if (Touches.ContainsKey(fingerId))
        {
            Dispatch(position, r => r.Ended(fingerId, position));
            Touches.Remove(fingerId);
        }
    }

    static void Dispatch(Vector2 position, Action<TKAbstractGestureRecognizer> send)
    {
        // Every touch event also overwrites Input.mousePosition with the touch position, so code
        // that reads the mouse sees the touch. In Unity that property is read-only and always
        // reports the real mouse.
        Input.mousePosition = new Vector3(position.x, position.y, 0f);
        foreach (var recognizer in recognizers.ToArray())
        {
            send(recognizer);
        }
    }
}

public abstract class TKAbstractGestureRecognizer
{
    public TKGestureRecognizerState state = TKGestureRecognizerState.Possible;

    protected Vector2 start;
    protected Vector2 location;

    public Vector2 touchLocation()
    {
        return location;
    }

    public Vector2 startTouchLocation()
    {
        return start;
    }

    internal abstract void Began(int fingerId, Vector2 position);
    internal abstract void Moved(int fingerId, Vector2 position);
    internal abstract void Ended(int fingerId, Vector2 position);
}

// One finger moved at least PanThreshold from where it began; a second finger ends it.
public class TKPanRecognizer : TKAbstractGestureRecognizer
{
    public event Action<TKPanRecognizer> gestureRecognizedEvent;
    public event Action<TKPanRecognizer> gestureCompleteEvent;

    public Vector2 deltaTranslation;

    int finger = -1;
    Vector2 last;

    internal override void Began(int fingerId, Vector2 position)
    {
        if (TouchKit.Touches.Count == 1)
        {
            finger = fingerId;
            start = location = last = position;
            state = TKGestureRecognizerState.Possible;
        }
        else if (finger != -1)
        {
            Finish();
        }
    }

    internal override void Moved(int fingerId, Vector2 position)
    {
        if (fingerId != finger)
        {
            return;
        }
        location = position;
        if (state == TKGestureRecognizerState.Possible && Vector2.Distance(position, start) < TouchKit.PanThreshold)
        {
            return;
        }
        state = state == TKGestureRecognizerState.Possible ? TKGestureRecognizerState.Began : TKGestureRecognizerState.RecognizedAndStillRecognizing;
        deltaTranslation = position - last;
        last = position;
        gestureRecognizedEvent?.Invoke(this);
    }

    internal override void Ended(int fingerId, Vector2 position)
    {
        if (fingerId == finger)
        {
            location = position;
            Finish();
        }
    }

    void Finish()
    {
        finger = -1;
        var recognized = state != TKGestureRecognizerState.Possible;
        state = TKGestureRecognizerState.FailedOrEnded;
        if (recognized)
        {
            gestureCompleteEvent?.Invoke(this);
        }
    }
}

// One finger that ends within TapDistance of where it began without ever starting a pan.
public class TKTapRecognizer : TKAbstractGestureRecognizer
{
    public event Action<TKTapRecognizer> gestureRecognizedEvent;

    int finger = -1;

    internal override void Began(int fingerId, Vector2 position)
    {
        finger = TouchKit.Touches.Count == 1 ? fingerId : -1;
        start = location = position;
        state = finger == -1 ? TKGestureRecognizerState.FailedOrEnded : TKGestureRecognizerState.Possible;
    }

    internal override void Moved(int fingerId, Vector2 position)
    {
        if (fingerId == finger)
        {
            location = position;
            if (Vector2.Distance(position, start) >= TouchKit.PanThreshold)
            {
                finger = -1;
                state = TKGestureRecognizerState.FailedOrEnded;
            }
        }
    }

    /// <summary>
    /// Only the distance at the end decides a tap here, with no time limit and no required tap
    /// count. TouchKit's own tap recognizer also rejects touches that are held too long.
    /// </summary>
    internal override void Ended(int fingerId, Vector2 position)
    {
        if (fingerId != finger)
        {
            return;
        }
        finger = -1;
        location = position;
        if (Vector2.Distance(position, start) >= TouchKit.TapDistance)
        {
            state = TKGestureRecognizerState.FailedOrEnded;
            return;
        }
        state = TKGestureRecognizerState.Recognized;
        gestureRecognizedEvent?.Invoke(this);
    }
}

// Two fingers down at once; each move reports where the moving finger began and where it is now.
public class TKRotationRecognizer : TKAbstractGestureRecognizer
{
    /// <summary>
    /// No angle is computed: listeners get only the moving finger's start and current positions.
    /// TouchKit's own rotation recognizer reports a deltaRotation instead.
    /// </summary>
    public event Action<TKRotationRecognizer> gestureRecognizedEvent;
    public event Action<TKRotationRecognizer> gestureCompleteEvent;

    readonly List<int> fingers = new List<int>();

    internal override void Began(int fingerId, Vector2 position)
    {
        if (TouchKit.Touches.Count == 2)
        {
            fingers.Clear();
            fingers.AddRange(TouchKit.Touches.Keys);
            state = TKGestureRecognizerState.Possible;
        }
    }

    internal override void Moved(int fingerId, Vector2 position)
    {
        if (!fingers.Contains(fingerId))
        {
            return;
        }
        start = TouchKit.Touches[fingerId];
        location = position;
        state = state == TKGestureRecognizerState.Possible ? TKGestureRecognizerState.Began : TKGestureRecognizerState.RecognizedAndStillRecognizing;
        gestureRecognizedEvent?.Invoke(this);
    }

    internal override void Ended(int fingerId, Vector2 position)
    {
        if (!fingers.Contains(fingerId))
        {
            return;
        }
        fingers.Clear();
        var recognized = state != TKGestureRecognizerState.Possible;
        state = TKGestureRecognizerState.FailedOrEnded;
        if (recognized)
        {
            gestureCompleteEvent?.Invoke(this);
        }
    }
}

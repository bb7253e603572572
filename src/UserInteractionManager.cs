/*
 * OnEnable builds a pan, a rotation and a tap recognizer and registers them with TouchKit, and
 * OnDisable removes those same instances. Rotation and tap go straight to their UnityEvents. Pans
 * go through OnPanRecognized, which keeps dragging and dragTarget across the frames of one gesture
 * until OnPanComplete clears them.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Hands the gestures TouchKit recognises to the scene's targets, and the drag messages to the
/// object under the touch. Nothing is handed on while IsInteractable is false.
/// </summary>
public class UserInteractionManager : Singleton<UserInteractionManager>
{
    [System.Serializable]
    public class PanUnityEvent : UnityEvent<TKPanRecognizer>
    {
    }

    [System.Serializable]
    public class RotationUnityEvent : UnityEvent<TKRotationRecognizer>
    {
    }

    [System.Serializable]
    public class TapUnityEvent : UnityEvent<TKTapRecognizer>
    {
    }

    public PanUnityEvent OnPan;
    public UnityEvent OnPanEnd;
    public RotationUnityEvent OnRotation;
    public TapUnityEvent OnTap;

    private bool isInteractable = true;
    public bool IsInteractable
    {
        get { return isInteractable; }
        set { isInteractable = value; }
    }

    private TKPanRecognizer pan;
    private TKRotationRecognizer rotation;
    private TKTapRecognizer tap;
    private GameObject dragTarget;
    private bool dragging;

    private void OnEnable()
    {
        pan = new TKPanRecognizer();
        pan.gestureRecognizedEvent += OnPanRecognized;
        pan.gestureCompleteEvent += OnPanComplete;
        rotation = new TKRotationRecognizer();
        // The interactable check runs each time the gesture fires, so a change to IsInteractable
        // takes effect at once.
        rotation.gestureRecognizedEvent += recognizer => { if (isInteractable) OnRotation.Invoke(recognizer); };
        tap = new TKTapRecognizer();
        tap.gestureRecognizedEvent += recognizer => { if (isInteractable) OnTap.Invoke(recognizer); };
        TouchKit.addGestureRecognizer(pan);
        TouchKit.addGestureRecognizer(rotation);
        TouchKit.addGestureRecognizer(tap);
    }

    private void OnDisable()
    {
        TouchKit.removeGestureRecognizer(pan);
        TouchKit.removeGestureRecognizer(rotation);
        TouchKit.removeGestureRecognizer(tap);
    }

    /// <summary>
    /// The object under the start of the pan gets OnTargetMouseDown once, then OnMouseDrag on each
    /// move, with itself as the target.
    /// </summary>
    private void OnPanRecognized(TKPanRecognizer recognizer)
    {
        if (!isInteractable)
        {
            return;
        }

        // dragging stays true until OnPanComplete, so the lookup and OnTargetMouseDown happen once
        // per gesture. A pan that begins while not interactable leaves it false, so a target is
        // picked later if interaction returns mid-gesture.
        if (!dragging)
        {
            dragging = true;
            // The start of the pan is used, not the current touch, and OverlapPoint yields a
            // single collider even where several overlap.
            Collider2D touched = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(recognizer.startTouchLocation()));
            dragTarget = touched != null ? touched.gameObject : null;
            if (dragTarget != null)
            {
                dragTarget.SendMessage("OnTargetMouseDown", dragTarget, SendMessageOptions.DontRequireReceiver);
            }
        }
        if (dragTarget != null)
        {
            dragTarget.SendMessage("OnMouseDrag", dragTarget, SendMessageOptions.DontRequireReceiver);
        }
        OnPan.Invoke(recognizer);
    }

    private void OnPanComplete(TKPanRecognizer recognizer)
    {
        // Cleared even while not interactable, so a gesture ending then leaves no stale target for
        // the next one.
        dragging = false;
        dragTarget = null;
        if (isInteractable)
        {
            OnPanEnd.Invoke();
        }
    }
}

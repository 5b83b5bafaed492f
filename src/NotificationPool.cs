/*
 * Queues notifications and shows them one at a time. Each one starts just above the top of the
 * screen, bounces down into view, waits, slides back up, and is destroyed, and then the next one
 * starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationPool
{
    private List<INotification> _pool = new List<INotification>();
    private float _showDelay = 3f;
    private float _actionsDuration = 0.5f;

    /// <summary>
    /// Clamped to at least 1 second; ActionsDuration is clamped to at least 0.1 seconds.
    /// </summary>
    public float ShowDelay { get { return _showDelay; } set { _showDelay = Mathf.Max(1f, value); } }
    public float ActionsDuration { get { return _actionsDuration; } set { _actionsDuration = Mathf.Max(0.1f, value); } }

    public void ShowNotification(INotification notification)
    {
        notification.Visible = false;
        _pool.Add(notification);
        // Only the first queued item starts the chain; later items wait for the final callback of
        // the one before them.
        if (_pool.Count == 1)
            ShowNext();
    }

    private void ShowNext()
    {
        if (_pool.Count == 0)
            return;
        INotification notification = _pool[0];

        Vector2 size = notification.ContentSize;
        // Placed one content height above the top, so moving down by size.y brings it fully into
        // view.
        notification.Position = new Vector3(Help.ScreenCenter.x, Help.TargetScreenMax.y + size.y, 0);
        notification.Visible = true;

        notification.RunAction(new Alpha.ActionSequence
            (
                new Alpha.ActionEaseBounceOut(new Alpha.ActionPositionBy(0, -size.y, 0, _actionsDuration)),
                new Alpha.ActionDelay(_showDelay),
                new Alpha.ActionEaseExponentialOut(new Alpha.ActionPositionBy(0, size.y, 0, _actionsDuration)),
                new Alpha.ActionCallFunc((Alpha.IActionTarget target) => 
                {
                    // The head is removed only after its animation ends, so _pool[0] is always the
                    // notification currently on screen.
                    _pool.RemoveAt(0);
                    Object.Destroy((notification as MonoBehaviour).gameObject);
                    ShowNext();
                })
            ));
    }
}

/*
 * Action target that also reports the two-dimensional size of its content.
 */
using UnityEngine;
using Alpha;

public interface INotification : IActionTarget
{
    Vector2 ContentSize { get; }
}

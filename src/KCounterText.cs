/*
 * Number label that can animate to a new value. Setting Value jumps straight to it, while
 * ChangeValue starts a half-second count that Update advances each frame, formatting every step
 * with Formatter when one is set.
 */
using UnityEngine;

[AddComponentMenu("K HUD/KCounterText")]
public class KCounterText : KText
{
    private int _actualValue;
    private int _currentValue;
    private int _startedValue;

    public System.Func<int, string> Formatter;

    public int Value
    {
        get { return _actualValue; }
        set
        {
            _actualValue = _currentValue = value;
            _progress = 0f;
            Text = Formatter == null ? value + string.Empty : Formatter(value);
        }
    }

    private float _progress;
     
    public void ChangeValue(int value)
    {
        _progress = 1.0f;
        _actualValue = value;
        // The count starts from the number on screen, so a change made during an animation carries
        // on from there.
        _startedValue = _currentValue;
    }

    private void Update()
    {
        if(_progress <= 0)
            return;

        // Progress falls by 2 per second, so the count takes 0.5 s.
        _progress -= Time.deltaTime*2;
        if (_progress > 0)
        {
            // Linear step from the start value: from 100 to 200 at progress 0.25 it shows 100 +
            // (int)(100 × 0.75) = 175.
            _currentValue = _startedValue + (int)((_actualValue - _startedValue)*(1.0f - _progress));
        }
        else
        {
            _currentValue = _actualValue;
        }

        Text = Formatter == null ? _currentValue + string.Empty : Formatter(_currentValue);
    }
}

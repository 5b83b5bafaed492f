/*
 * Simple button that flips horizontally on each press unless IsManualFlip is set. Its Color getter
 * and setter run Load first when needed, so the sprite exists before it is used.
 */
using Alpha;
using UnityEngine;

public class KFullwidthButton : KSimpleButton
{
    public bool IsManualFlip;

    public override void Load()
    {
        base.Load();
        OnPressed += (sender, e) =>
        {
            if (!IsManualFlip)
            {
                Animations.HorizontalFlip(this);
            }
        };
    }

    public override Color Color
    {
        get
        {
            if (!_isLoaded)
                Load();

            return _sprite.Color;
        }
        set
        {
            if (!_isLoaded)
                Load();
            
            _sprite.Color = value;
            if(Label != null)
            {
                // Only the label's alpha follows the button; its RGB is kept.
                Label.Color = new Color(Label.Color.r, Label.Color.g, Label.Color.b, value.a);
            }  
        }
    }
}

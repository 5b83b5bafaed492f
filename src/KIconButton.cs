/*
 * Simple button with a KSprite icon child, built after the base Load from CollectionPath and
 * IconName. SortingOrder, Layer and the alpha of Color are passed to the icon once it exists.
 */
using UnityEngine;

public class KIconButton : KSimpleButton
{
    public string CollectionPath;
    public string IconName;
    public KSprite Icon;

    /// <summary>
    /// Reading FontPath through this type always gives an empty string, but KButton's Load still
    /// reads its own field.
    /// </summary>
    [System.Obsolete("Hide text 'case you don't need it if you use this button")]
    public new string FontPath { get { return string.Empty; } }

    public override int SortingOrder
    {
        get
        {
            return base.SortingOrder;
        }
        set
        {
            base.SortingOrder = value;
            if (Icon != null)
                Icon.SortingOrder = value;
        }
    }

    public override int Layer
    {
        get
        {
            return base.Layer;
        }
        set
        {
            base.Layer = value;
            if (Icon != null)
                Icon.Layer = value;
        }
    }

    public override void Load()
    {
        base.Load();

        // The icon is offset by -0.1 on z and takes the button's order and layer.
        Icon = new GameObject("Icon").AddComponent<KSprite>();
        Icon.transform.parent = this.transform;
        Icon.transform.localPosition = new Vector3(0f, 0f, -0.1f);
        Icon.SortingOrder = SortingOrder;
        Icon.Layer = Layer;
        Icon.Load(CollectionPath, IconName);
    }

    public override Color Color
    {
        get
        {
            return base.Color;
        }
        set
        {
            base.Color = value;
            // Icon must already exist, so Load has to run before Color is set; only alpha is
            // passed to the icon.
            Icon.Color = new Color(Icon.Color.r, Icon.Color.g, Icon.Color.b, value.a);
        }
    }
}

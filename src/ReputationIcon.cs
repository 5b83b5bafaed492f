using System;
using UnityEngine;

public class ReputationIcon : KSprite
{
    public const int SIZE = 90;

    private KSlicedSprite _mesh;
    private KText _text;

    public override void Load()
    {
        throw new NotSupportedException("Loading ReputationIcon without parameters doesn't supported!");
    }

    public void Load(Faction faction, int reputation, bool isShade)
    {
        reputation = reputation > 0 ? reputation : 0;
        transform.Translate(0, 0, -0.1f);

        base.Load("Atlases/Gameplay/Gameplay", faction.KeyName);
        SetInnerScale(0.45f, 0.45f);

        _mesh = new GameObject("Back").AddComponent<KSlicedSprite>();
        _mesh.transform.parent = transform;
        _mesh.transform.localPosition = new Vector3(0, 0, 0.1f);
        _mesh.Load("Atlases/Gameplay/Gameplay", "Rect");
        _mesh.Size = new Vector3(SIZE, SIZE, 0);
        _mesh.Color = faction.Reputation + reputation > 10
                        ? Palette.Gold
                        : (faction.Reputation + reputation <= 3 ? Palette.Red : Palette.Teal);
        if (isShade)
            _mesh.Color = new Color(_mesh.Color.r + 0.05f, _mesh.Color.g + 0.05f, _mesh.Color.b + 0.05f, _mesh.Color.a);

        _text = new GameObject("Text").AddComponent<KText>();
        _text.transform.parent = transform;
        _text.transform.localPosition = new Vector3(45f, -45f, -2f);
        _text.FontPath = "Fonts/Rodchenko";
        _text.HorizontalAlignment = TextLabel.HorizontalAlignment.Right;
        _text.VerticalAlignment = TextLabel.VerticalAlignment.Top;
        _text.FontSize = 40;
        _text.Text = reputation == 0 ? "0" : reputation.ToString("+0");
    }

    public override Vector2 Size
    {
        get { return _mesh.Size; }
    }

    public override Color Color
    {
        get { return base.Color; }
        set
        {
            base.Color = value;

            if (_mesh != null)
                _mesh.Color = new Color(_mesh.Color.r, _mesh.Color.g, _mesh.Color.b, value.a);

            if (_text != null)
                _text.Color = new Color(_text.Color.r, _text.Color.g, _text.Color.b, value.a);
        }
    }
}

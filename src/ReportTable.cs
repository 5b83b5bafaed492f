/*
 * Holds one report row per faction in display order, stacked downward by the static
 * FactionReport.Height, which must be set before Create. The indexer, Length and the animations
 * need Create to have run; Count returns 0 before that. Rows flip in top-down and out bottom-up.
 */
using UnityEngine;

public class ReportTable : UnityObject
{
    private FactionReport[] _items;

    public FactionReport this[int i]
    {
        get { return _items[i]; }
        set { _items[i] = value; }
    }

    public int Length
    {
        get { return _items.Length; }
    }

    public int Height
    {
        get { return FactionReport.Height * GameSession.Current.Factions.Length; }
    }

    public int Count
    {
        get { return _items == null ? 0 : _items.Length; }
    }

    public void Create(Faction passionFaction, int[] changes, bool live = true)
    {
        _items = new FactionReport[GameSession.Current.Factions.Length];
        for (int i = 0; i < _items.Length; i++)
        {
            Faction f = GameSession.Current.Factions.Ordered(i);
            // During a war the military faction gets a WarReport row.
            if (GameSession.Current.Disasters.War.IsActive
                && f == GameSession.Current.Factions.Military)
                _items[i] = new GameObject(i.ToString()).AddComponent<WarReport>();
            else
                _items[i] = new GameObject(i.ToString()).AddComponent<FactionReport>();

            _items[i].transform.parent = transform;
            // With a height of 100, row 2 sits at y -200.
            _items[i].transform.localPosition = new Vector3(0f, FactionReport.Height * -i, -0.1f);
            // Rows alternate white and light gray, take their change from faction slot ORDER[i]
            // and highlight only the passion faction.
            _items[i].Load(f, i % 2 == 0 ? Color.white : Palette.LightGray, changes == null ? 0 : changes[Factions.ORDER[i]], live, passionFaction != null && passionFaction == f);
        }
    }

    public void AnimateIn(float delay)
    {
        for (int i = 0; i < _items.Length; i++)
            Animations.HorizontalFlipIn(_items[i], delay * (i + 2), null, 1f);
    }

    public void AnimateOut(float delay)
    {
        int seq = 0;
        // seq counts up while i counts down, so the bottom row leaves first at delay 0.
        for (int i = _items.Length - 1; i >= 0; i--, seq++)
            Animations.HorizontalFlipOut(_items[i], delay * seq, null);
    }
}

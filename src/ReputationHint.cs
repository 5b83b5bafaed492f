/*
 * Shows one ReputationIcon for each faction with a positive value in repPattern, which is indexed
 * by faction. It centres the row of icons and drops each one in after a random delay of up to 0.5
 * s.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ReputationHint : UnityObject
{
    private List<ReputationIcon> _icons;

    public void Create(int[] repPattern, bool fromLeft)
    {
        _icons = new List<ReputationIcon>();
        for (int i = 0; i < GameSession.Current.Factions.Length; i++)
        {
            if (repPattern[i] <= 0)
                continue;

            ReputationIcon icon = new GameObject(i.ToString()).AddComponent<ReputationIcon>();
            icon.transform.parent = transform;
            icon.transform.localPosition = new Vector3(0, 0, -0.5f);
            icon.Load(GameSession.Current.Factions[i], repPattern[i], i % 2 == 0);
            _icons.Add(icon);
        }

        // With no positive entries, nothing is laid out or animated.
        if (_icons.Count == 0)
            return;

        // Two icons move apart by half the other's width plus one unit.
        if (_icons.Count == 2)
        {
            _icons[0].transform.Translate((_icons[1].Size.x + 1) * 0.5f, 0, 0);
            _icons[1].transform.Translate((_icons[0].Size.x + 1) * -0.5f, 0, 0);
        }
        else
        {
            // The first icon moves right by half the total width less its own half; each next one
            // goes left by the two half widths plus a one-unit gap. With three 90-wide icons: (270
            // + 2 - 90) / 2 = 91, then 0, then -91, centred on 0.
            _icons[0].transform.Translate((_icons[0].Size.x * _icons.Count + _icons.Count - 1 - _icons[0].Size.x) * 0.5f, 0, 0.1f);
            for (int i = 1; i < _icons.Count; i++)
                _icons[i].transform.localPosition = new Vector3(_icons[i - 1].transform.localPosition.x - (_icons[i - 1].Size.x + _icons[i].Size.x) * 0.5f - 1, 0, -0.5f);
        }

        AnimateIn(fromLeft);
    }

    private void AnimateIn(bool fromLeft)
    {
        for (int i = 0; i < _icons.Count; i++)
            Animations.DropDown(_icons[i], (float)(Help.Random.NextDouble() * 0.5), null, null);
    }
}

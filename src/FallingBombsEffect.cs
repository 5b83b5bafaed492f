/*
 * Emits bomb-shadow sprites while EmissionEnabled is true and moves each one diagonally across and
 * off the screen over Duration seconds. Each bomb then goes back to a reusable pool. Awake
 * prefills five sprites and sizes the emission strip from the target screen, and Update tries to
 * spawn one bomb per EmissionTime. A spawn is skipped when three random spots all overlap live
 * bombs. _spawned holds bombs the Color setter and overlap checks see, and _pool holds hidden ones
 * ready for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Alpha;

public class FallingBombsEffect : KGUI
{
    #region Private members
    private float _emissionTimer;
    private bool _emissionEnabled;
    private Vector3 _actionOffset;
    private Queue<KSprite> _pool = new Queue<KSprite>();
    private List<KSprite> _spawned = new List<KSprite>();
    #endregion
    #region Public members
    public float EmissionTime = 0.5f;
    public float Duration = 15f;
    public Vector2 BombSize;
    public float EmissionWidth;
    #endregion
    void Awake()
    {
        KSprite bomb = null;
        for (int i = 0; i < 5; i++)
        {
            bomb = CreateBomb();
            _pool.Enqueue(bomb);
        }
        // BombSize is taken from the last prefilled sprite, and every bomb is treated as that
        // size.
        BombSize = bomb.Size;
        _size = Help.TargetScreenSize;
        // The offset moves each bomb left as far as it moves down, giving a 45-degree path. For a
        // 1280x720 screen with a 100-high bomb, the offset is (-820, -820, 0) and EmissionWidth is
        // 2000, so the strip is wider than the screen by its height, matching the leftward drift.
        _actionOffset = new Vector3(-_size.y - BombSize.y, -_size.y - BombSize.y, 0f);
        EmissionWidth = _size.x + _size.y;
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
            for (int i = 0; i < _spawned.Count; i++)
                _spawned[i].Color = value;
        }
    }
    public bool EmissionEnabled
    {
        get
        {
            return _emissionEnabled;
        }
        set
        {
            // Assigning the current value does nothing, so fades are not restarted.
            if (_emissionEnabled == value) return;

            _emissionEnabled = value;
            if (!_emissionEnabled)
            {
                // Disabling fades live bombs to transparent over 0.5 s and clears _spawned. The
                // Color setter and the overlap checks then no longer see them.
                for (int i = 0; i < _spawned.Count; i++)
                    _spawned[i].RunAction(new ActionOpacityTo(0f, 0.5f));
                _spawned.Clear();
            }
        }
    }

    /// <summary>
    /// Tries up to three random x values on the spawn row and accepts the first one whose box does
    /// not overlap any live bomb. A spot is clear when it is at least a bomb width apart in x or a
    /// bomb height apart in y. On failure pos is zero and false is returned.
    /// </summary>
    bool GetRandomPosition(out Vector3 pos)
    {
        pos = Vector3.zero;
        pos.y = -BombSize.y * 0.5f;

        bool result = false;
        for (int j = 0; !result && j < 3; j++)
        {
            // x is centered on zero, so a width of 2000 gives roughly -1000 to 1000.
            pos.x = -EmissionWidth * 0.5f + Help.Random.Next(0, (int)EmissionWidth);
            result = true;
            for (int i = 0; result && i < _spawned.Count; i++)
            {
                var p = _spawned[i].Position;
                result = (Mathf.Abs(p.x - pos.x) >= BombSize.x) || (Mathf.Abs(p.y - pos.y) >= BombSize.y);
            }
        }
        if (!result)
            pos = Vector3.zero;

        return result;
    }
    private KSprite CreateBomb()
    {
        var sprite = new GameObject("bomb").AddComponent<KSprite>();
        sprite.Load("Atlases/Gameplay/Gameplay", "BombShadow");
        sprite.Sprite.scale = new Vector3(2f, 2f, 2f);
        sprite.ActionsLocalMode = true;
        sprite.transform.parent = this.transform;
        // New sprites are drawn at double scale and start at the effect's color with zero opacity,
        // so pooled bombs are invisible.
        sprite.Color = Help.SetOpacity(this.Color, 0f);

        return sprite;
    }
    private KSprite GetBomb()
    {
        if (_pool.Count != 0) return _pool.Dequeue();
 	    return CreateBomb();
    }
    private KSprite SpawnBomb()
    {
        Vector3 pos;
        if (!GetRandomPosition(out pos)) return null;

        var bomb = GetBomb();
        // Full color is restored because a pooled sprite was left transparent.
        bomb.Color = this.Color;
        bomb.Position = pos;

        _spawned.Add(bomb);
        bomb.gameObject.SetActive(true);
        // After Duration seconds at pos + _actionOffset, the callback returns the bomb to the
        // pool.
        bomb.RunAction(new ActionSequence(
            new ActionPositionTo(pos + _actionOffset, Duration),
            new ActionCallFunc((target) => ReturnBomb(bomb))
        ));

        return bomb;
    }
    private void ReturnBomb(KSprite bomb)
    {
        // The bomb is hidden and deactivated before being enqueued. GetBomb hands out pooled bombs
        // before creating new ones.
        bomb.Color = Help.SetOpacity(this.Color, 0f);
        bomb.gameObject.SetActive(false);
        _spawned.Remove(bomb);
        _pool.Enqueue(bomb);
    }

    void Update()
    {
        if (!_emissionEnabled) return;
        _emissionTimer += Time.deltaTime;
        if (_emissionTimer < EmissionTime) return;
        _emissionTimer = 0f;

        // SpawnBomb returns null when no spot is free, but the timer is already reset, so the next
        // try waits a full EmissionTime.
        SpawnBomb();
    }
}

/*
 * Builds a speech-bubble cloud: a sliced sprite sized to wrap a KGUI content object. The cloud can
 * be mirrored, anchored at its upper-left or lower-left, and given a full-screen press area that
 * dismisses it. Create sets the options and then calls Load, which sizes the sprite and positions
 * the content. AnimateIn and Destroy scale the cloud in and out with elastic easing. Both disable
 * touch until their animation ends.
 */
using System;
using Alpha;
using TouchScript.Gestures;
using UnityEngine;
using Action = System.Action;

public class TalkCloud : UnityObject
{
    public const int ORDER = 3;

    private const float THIN_BORDER = 0.22f;
    /// <summary>
    /// Border as a fraction of the sprite, with the thin value used for the bottom edge.
    /// </summary>
    private float BORDER = 0.4f;
    
    public tk2dSlicedSprite Sprite;
    public KGUI Content;

    private bool _flip;
    private ActionTk2dBaseSpriteTarget _cloudTarget;
    private bool _destroying;

    private bool _thin;
    private tk2dBaseSprite.Anchor _anchor;

    public int Layer
    {
        get { return gameObject.layer; }
        set
        {
            gameObject.layer = value;
            // The content is kept on the same layer as the cloud.
            Content.Layer = value;
        }
    }

    public static TalkCloud Create(GameObject parent, KGUI content, Vector3 localPosition, string atlas, string sprite, Color cloudColor, bool flip = false, bool center = true, bool buildCollider = true, bool thin = true, tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.UpperLeft)
    {
        var cloud = new GameObject("Cloud").AddComponent<TalkCloud>();
        cloud.transform.parent = parent.transform;
        cloud.transform.localPosition = localPosition;
        cloud.Content = content;
        cloud._flip = flip;
        cloud._thin = thin;
        cloud._anchor = anchor;
        cloud.Load(atlas, sprite, cloudColor, center, buildCollider);

        return cloud;
    }

    private void Load(string atlas, string sprite, Color cloudColor, bool center, bool buildCollider)
    {
        Sprite = gameObject.AddComponent<tk2dSlicedSprite>();
        Sprite.SetSprite(Resources.Load<tk2dSpriteCollectionData>(atlas), sprite);
        Sprite.anchor = _anchor;
        Sprite.SetBorder(BORDER, THIN_BORDER, BORDER, BORDER);
        Sprite.color = cloudColor;
        Sprite.SortingOrder = ORDER;

        Bounds bounds = Sprite.GetBounds();

        float minX = bounds.size.x * BORDER;
        float maxX = bounds.size.x * BORDER;
        // All four paddings scale from the sprite's original width. Example: width 50 gives 20, 20
        // and 11 (thin) or 20.
        float minY = bounds.size.x * (_thin ? THIN_BORDER : BORDER);
        float maxY = bounds.size.x * BORDER;

        float paddingX = minX + maxX;
        float paddingY = minY + maxY;

        if (_flip)
            Sprite.FlipX = true;


        Vector3 contentSize = Content.Size;
        // Example: content 200 × 100 with those paddings gives a cloud of 240 × 131.
        Sprite.dimensions = new Vector2(contentSize.x + paddingX, contentSize.y + paddingY);

        Content.transform.parent = Sprite.transform;
        // Only the two left anchors position the content. For any other anchor, the content keeps
        // the position it had when it was reparented.
        switch (_anchor)
        {
            case tk2dBaseSprite.Anchor.UpperLeft:
                // Places the content's centre inside the borders: with the example numbers, (120,
                // -70). When flipped, the whole cloud width is subtracted, because the sprite
                // extends the other way.
                Content.transform.localPosition = new Vector3(contentSize.x * 0.5f + minX - (_flip ? contentSize.x + paddingX : 0), contentSize.y * -0.5f - maxY, -1.1f);
                break;
            case tk2dBaseSprite.Anchor.LowerLeft:
                Content.transform.localPosition = new Vector3(contentSize.x * 0.5f + minX - (_flip ? contentSize.x + paddingX : 0), contentSize.y * 0.5f + minY,-1.1f);
                break;
        }
        

        Content.SortingOrder = ORDER;
        if (!center)
            Content.transform.Translate(contentSize.x * -0.5f, 0, 0);

        _cloudTarget = new ActionTk2dBaseSpriteTarget(Sprite);
        if (buildCollider)
        {
            var collider = gameObject.AddComponent<BoxCollider2D>();
            // The collider covers the target screen size centred on the screen, not on the cloud,
            // so a press anywhere closes it.
            collider.offset = Help.ScreenCenter - new Vector3(transform.position.x, transform.position.y, transform.position.z);
            collider.size = Help.TargetScreenSize;
            var gesture = gameObject.AddComponent<PressGesture>();
            gesture.StateChanged += (sender, e) =>
            {
                if (e.State == Gesture.GestureState.Ended)
                    Destroy((Action)null);
            };
        }
    }

    public void AnimateIn(Action callBack = null)
    {
        SceneController.Instance.TouchEnabled = false;

        transform.localScale = new Vector3(0, 0, 1);
        _cloudTarget.RunAction(new ActionSequence(new ActionEaseElasticOut(new ActionScaleTo(new Vector3(1, 1, 1), 0.5f), (float)Math.PI * 0.25f),
            new ActionCallFunc(fu =>
            {
                    SceneController.Instance.TouchEnabled = true;
                    if (callBack != null)
                        callBack();
            })));
    }

    public void Destroy(Action callBack, float callBackDelay = 0)
    {
        // Repeated calls are ignored once the exit animation has started.
        if (_destroying) return;
        _destroying = true;

        SceneController.Instance.TouchEnabled = false;
        _cloudTarget.RunAction(new ActionSequence(new ActionEaseElasticIn(new ActionScaleTo(new Vector3(0, 0, 1), 0.4f), -(float)Math.PI * 0.25f),
            new ActionDelay(callBackDelay),
            new ActionCallFunc(fu =>
            {
                SceneController.Instance.TouchEnabled = true;

                if (callBack != null)
                    callBack();
                // The callback runs before the object is destroyed, after the optional delay.
                Destroy(gameObject);
            })));
    }

    public Vector3 Size
    {
        get { return Sprite.GetBounds().size; }
    }

    protected void OnDestroy()
    {
        // Stops the cloud's actions when the object is destroyed.
        _cloudTarget.StopAllActions();
    }
}

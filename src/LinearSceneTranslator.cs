/*
 * Slides the old scene out and the new scene in from the opposite side, both moving one target
 * screen width over 0.5 seconds with exponential ease-in-out. The base AnimateTranslation runs
 * only after the new scene's move finishes.
 */
using Alpha;
using UnityEngine;

public class LinearSceneTranslator : SceneTranslator
{
    public enum Type
    {
        Left,
        Right
    }
    private Type _type;
    public LinearSceneTranslator(Type type)
    {
        _type = type;
    }
    public override void AnimateTranslation()
    {
        var dir = _type == Type.Left ? -Help.TargetScreenSize.x : Help.TargetScreenSize.x;
        // Puts the new scene one screen width behind the direction of travel, so moving it by dir
        // brings it back to where it started.
        NewScene.transform.Translate(-dir, 0, 0);
        // animate
        new ActionTransformTarget(OldScene.transform, true).RunAction
        (
            new ActionEaseExponentialInOut
            (
                new ActionPositionBy
                (
                    new Vector3(dir, 0, 0),
                    0.5f
                )
            )
        );
        new ActionTransformTarget(NewScene.transform, true).RunAction
        (
            new ActionSequence
            (
                new ActionFiniteTime[]
                {
                    new ActionEaseExponentialInOut
                    (
                        new ActionPositionBy
                        (
                            new Vector3(dir, 0, 0),
                            0.5f
                        )
                    ),
                    new ActionCallFunc(delegate
                    {
                        // Runs only after the new scene's move ends, so the old scene is destroyed
                        // after both equal-length slides.
                        base.AnimateTranslation();
                    })
                }
            )
        );
    }
}

/*
 * Plays an intro and an outro on nine child sprites, R1–R4 and L1–L5, by rotating each about z
 * with elastic easing. Start wraps each child's tk2dSprite in an action target and rotates the
 * sprites into their shown angles in staggered pairs. Hide later rotates them out in the reverse
 * pair order. OnDestroy stops every running action, but only once Start has filled the fields.
 * Hide therefore relies on Start having already run.
 */
using Alpha;
using System;
using UnityEngine;


public class RevolutionAnimation : UnityObject
{
    private ActionTk2dBaseSpriteTarget R1;
    private ActionTk2dBaseSpriteTarget L1;
    private ActionTk2dBaseSpriteTarget R2;
    private ActionTk2dBaseSpriteTarget L2;
    private ActionTk2dBaseSpriteTarget R3;
    private ActionTk2dBaseSpriteTarget L3;
    private ActionTk2dBaseSpriteTarget R4;
    private ActionTk2dBaseSpriteTarget L4;
    private ActionTk2dBaseSpriteTarget L5;
    private Boolean _isLoaded;


    /// <summary>
    /// Every action waits for its own delay and then rotates to an absolute z angle over 0.5 s with
    /// ElasticOut. The pairs start 0.1 s apart: R1/L1 at 0.3 s, R2/L2 at 0.4 s, R3/L3 at 0.5 s,
    /// R4/L4 at 0.6 s, and L5 last at 0.7 s. The intro therefore ends at 0.7 + 0.5 = 1.2 s.
    /// </summary>
    private void Start()
    {
        // Each named child must sit directly under this transform and carry a tk2dSprite;
        // otherwise the lookup chain fails before any action starts.
        R1 = new ActionTk2dBaseSpriteTarget(transform.FindChild("R1").GetComponent<tk2dSprite>());
        L1 = new ActionTk2dBaseSpriteTarget(transform.FindChild("L1").GetComponent<tk2dSprite>());
        R2 = new ActionTk2dBaseSpriteTarget(transform.FindChild("R2").GetComponent<tk2dSprite>());
        L2 = new ActionTk2dBaseSpriteTarget(transform.FindChild("L2").GetComponent<tk2dSprite>());
        R3 = new ActionTk2dBaseSpriteTarget(transform.FindChild("R3").GetComponent<tk2dSprite>());
        L3 = new ActionTk2dBaseSpriteTarget(transform.FindChild("L3").GetComponent<tk2dSprite>());
        R4 = new ActionTk2dBaseSpriteTarget(transform.FindChild("R4").GetComponent<tk2dSprite>());
        L4 = new ActionTk2dBaseSpriteTarget(transform.FindChild("L4").GetComponent<tk2dSprite>());
        L5 = new ActionTk2dBaseSpriteTarget(transform.FindChild("L5").GetComponent<tk2dSprite>());

        // R1 & L1
        R1.RunAction(new ActionSequence(
            new ActionDelay(0.3f),
            new ActionEaseElasticOut(new ActionRotateTo(new Vector3(0, 0, -90 - 20), 0.5f))
        ));
        L1.RunAction(new ActionSequence(
            new ActionDelay(0.3f),
            new ActionEaseElasticOut(new ActionRotateTo(new Vector3(0, 0, 0), 0.5f))
        ));

        // R2 & L2
        R2.RunAction(new ActionSequence(
            new ActionDelay(0.4f),
            new ActionEaseElasticOut(new ActionRotateTo(new Vector3(0, 0, 90 + 23), 0.5f))
        ));
        L2.RunAction(new ActionSequence(
            new ActionDelay(0.4f),
            new ActionEaseElasticOut(new ActionRotateTo(new Vector3(0, 0, 90 - 2), 0.5f))
        ));

        // R3 & L3
        R3.RunAction(new ActionSequence(
            new ActionDelay(0.5f),
            new ActionEaseElasticOut(new ActionRotateTo(new Vector3(0, 0, 0), 0.5f))
        ));
        L3.RunAction(new ActionSequence(
            new ActionDelay(0.5f),
            new ActionEaseElasticOut(new ActionRotateTo(new Vector3(0, 0, -180 + 37), 0.5f))
        ));

        // R4 & L4
        R4.RunAction(new ActionSequence(
            new ActionDelay(0.6f),
            new ActionEaseElasticOut(new ActionRotateTo(new Vector3(0, 0, 0), 0.5f))
        ));
        L4.RunAction(new ActionSequence(
            new ActionDelay(0.6f),
            new ActionEaseElasticOut(new ActionRotateTo(new Vector3(0, 0, 0), 0.5f))
        ));

        // L5
        L5.RunAction(new ActionSequence(
            new ActionDelay(0.7f),
            new ActionEaseElasticOut(new ActionRotateTo(new Vector3(0, 0, 0), 0.5f))
        ));

        // Set last, so OnDestroy knows all nine targets exist.
        _isLoaded = true;
    }


    /// <summary>
    /// Reverses the intro order with ElasticIn. L5 starts first at 0.3 s, then R4/L4 at 0.4 s,
    /// R3/L3 at 0.5 s and R2/L2 at 0.6 s, with R1/L1 last at 0.7 s. Each rotation again lasts 0.5
    /// s, so the outro also finishes 1.2 s after the call. It reads the targets created in Start,
    /// so it needs Start to have run.
    /// </summary>
    public void Hide()
    {
        // L5
        L5.RunAction(new ActionSequence(
            new ActionDelay(0.3f),
            new ActionEaseElasticIn(new ActionRotateTo(new Vector3(0, 0, 90 - 21), 0.5f))
        ));

        // R4 & L4
        R4.RunAction(new ActionSequence(
            new ActionDelay(0.4f),
            new ActionEaseElasticIn(new ActionRotateTo(new Vector3(0, 0, 90 - 34), 0.5f))
        ));
        L4.RunAction(new ActionSequence(
            new ActionDelay(0.4f),
            new ActionEaseElasticIn(new ActionRotateTo(new Vector3(0, 0, 308), 0.5f))
        ));

        // R3 & L3
        R3.RunAction(new ActionSequence(
            new ActionDelay(0.5f),
            new ActionEaseElasticIn(new ActionRotateTo(new Vector3(0, 0, 67), 0.5f))
        ));
        L3.RunAction(new ActionSequence(
            new ActionDelay(0.5f),
            new ActionEaseElasticIn(new ActionRotateTo(new Vector3(0, 0, 309), 0.5f))
        ));

        // R2 & L2
        R2.RunAction(new ActionSequence(
            new ActionDelay(0.6f),
            new ActionEaseElasticIn(new ActionRotateTo(new Vector3(0, 0, 341), 0.5f))
        ));
        L2.RunAction(new ActionSequence(
            new ActionDelay(0.6f),
            new ActionEaseElasticIn(new ActionRotateTo(new Vector3(0, 0, 357), 0.5f))
        ));

        // R1 & L1
        R1.RunAction(new ActionSequence(
            new ActionDelay(0.7f),
            new ActionEaseElasticIn(new ActionRotateTo(new Vector3(0, 0, 0 + 2), 0.5f))
        ));
        L1.RunAction(new ActionSequence(
            new ActionDelay(0.7f),
            new ActionEaseElasticIn(new ActionRotateTo(new Vector3(0, 0, 127), 0.5f))
        ));
    }


    private void OnDestroy()
    {
        // If the object is destroyed before Start runs, the fields are still null, so there is
        // nothing to stop.
        if (!_isLoaded) return;

        R1.StopAllActions();
        L1.StopAllActions();
        R2.StopAllActions();
        L2.StopAllActions();
        R3.StopAllActions();
        L3.StopAllActions();
        R4.StopAllActions();
        L4.StopAllActions();
        L5.StopAllActions();
    }
}

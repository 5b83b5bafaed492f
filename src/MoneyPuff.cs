/*
 * Spawns a burst of coin or money sprites that scatter from a source point and then fly one after
 * another to a target, removing each sprite on arrival. Each sprite runs a two-step action
 * sequence: a half-second eased random spin and scatter, then a handoff to Animations.FlyToBar.
 * The optional callback is shared by all the sprites and fires only once.
 */
using System;
using Alpha;
using UnityEngine;
using Action = System.Action;

public class MoneyPuff : MonoBehaviour
{
    public static KSprite[] Show(Types type, int count, Vector3 source, Vector3 target, float delay = 0, Action callback = null, int layer = 0, int order = 0)
    {
        var puffs = new KSprite[count];
        for (int i = 0; i < count; i++)
        {
            // Spreads the flights out by 0.05 s per sprite, so with delay 0.2 the sprite at i = 3
            // leaves at 0.35.
            var delay_final = (delay + i * 0.05f);

            var target_final = target;

            var puff = new GameObject("m" + i).AddComponent<KSprite>();
            puff.gameObject.layer = layer;
            puff.SortingOrder = order;
            // The new object has no parent, so this is also its world position; each sprite gets
            // its own depth, i = 2 sitting at source.z − 2.01.
            puff.transform.localPosition = source - new Vector3(0, 0, i + 0.01f);
            // Puts the target at the sprite's own depth, so the flight moves only in the sprite's
            // plane.
            target_final.z = puff.transform.position.z;
            puff.Load("Atlases/Gameplay/Gameplay", type == Types.Money ? "BrokerMoney" : "CoinsIcon");
            puff.RunAction(new ActionSequence(
                new ActionEaseExponentialOut(new ActionUnion(
                    new ActionRotateBy(new Vector3(0, 0, Help.Random.Next(-90, 90)), .5f),
                    new ActionPositionRandom(source, 100, 50, .5f)
                )),
                new ActionCallFunc(fu =>
                {
                    Action callback_final = () =>
                                            {
                                                if (callback != null)
                                                {
                                                    callback();
                                                    // The lambdas share the captured callback, so
                                                    // clearing it here makes only the first sprite to
                                                    // land invoke it.
                                                    callback = null;
                                                }
                                                Destroy(puff.gameObject);
                                            };

                    Animations.FlyToBar(puff, target_final, delay_final, null, callback_final);
                })
            ));
            puffs[i] = puff;
        }
        return puffs;
    }

    public enum Types
    {
        Money,
        Coins
    }
}

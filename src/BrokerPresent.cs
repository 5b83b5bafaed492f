/*
 * Spawns a tappable gift sprite just above the top of the screen at a random horizontal position.
 * The gift sways back and forth while falling at 200 units per second. A completed tap plays a
 * sound, rolls a star bonus, and starts a coin puff toward the coins counter, handing the star
 * credit to the puff as a callback before destroying the gift. A gift that falls below y -200 is
 * destroyed with no reward.
 */
using UnityEngine;
using Alpha;
using TouchScript.Gestures;
using System;
using Action = System.Action;

public class BrokerPresent : MonoBehaviour 
{
	// Use this for initialization
	void Start ()
    {
        var sprite = gameObject.AddComponent<KSprite>();
        sprite.Load("Atlases/Gameplay/Gameplay", "BrokerGift");

        gameObject.AddComponent<BoxCollider2D>();
        var tap = gameObject.AddComponent<TapGesture>();
        tap.StateChanged += (sender, e) =>
            {
                // Only the Ended state counts as a tap, and every other state change is ignored.
                if (tap.State != Gesture.GestureState.Ended) 
                    return;

                SoundManager.Instance.PlaySfx("Audio/SFX/ui_buy", false);
                int bonus = Help.Random.Next(GameConst.STARS_IN_GIFT_MIN, GameConst.STARS_IN_GIFT_MAX + 1);
                // The callback captures only bonus and not this object, because the gift is
                // destroyed in the same handler right after the puff starts.
                Action callback = () =>
                    {
                        Alpha.Player.RealPlayer.StarCoins += bonus;
                    };

                MoneyPuff.Show(
                    MoneyPuff.Types.Coins,
                    bonus,
                    transform.position + new Vector3(0f, -200f, 0f),
                    Gameplay.Instance.CoinsPosition,
                    0f,
                    callback);

                Destroy(gameObject);
            };

        // x is kept 200 units from each screen edge, so a 1080-wide screen gives roughly 200 to
        // 880. Starting 300 above TargetScreenMax.y puts the gift off-screen before it falls in.
        transform.position = new Vector3(
            Help.Random.Next(200, (int)Help.ScreenSize.x - 200),
            Help.TargetScreenMax.y + 300f,
            -20f);

        // Sways between -30 and +30 degrees around z, taking 2 seconds each way with sine easing,
        // forever.
        sprite.RunAction(
            new ActionRepeatForever(
                new ActionSequence(
                    new ActionEaseSinInOut(new ActionRotateTo(new Vector3(0f, 0f, -30), 2f)),
                    new ActionEaseSinInOut(new ActionRotateTo(new Vector3(0f, 0f, 30), 2f))
                )
            )
        );
	}
	
	// Update is called once per frame
	void Update () 
    {
        transform.Translate(0f, -200f * Time.deltaTime, 0f);
        if (transform.position.y < -200f)
            Destroy(gameObject);
	}
}

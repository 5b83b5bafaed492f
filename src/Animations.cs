/*
 * Builds tweened animations for any IActionTarget. Each one is an ActionSequence of delays, eased
 * scale, position, color or rotation steps, and ActionCallFunc hooks, handed to target.RunAction.
 * Many methods start several sequences on one target at the same time with the same leading delay,
 * so they run in parallel and only one of them carries the completion callback. Where both are
 * offered, action fires once the delay ends or at the midpoint of the motion, and callBack fires
 * at the end. Compound flips chain an out-animation into an in-animation through the
 * out-animation's callback. Methods that assign Color or Scale before queuing apply that start
 * state at once, even while the delay is still running.
 */
using Alpha;
using System;
using UnityEngine;
using Action = System.Action;

public static class Animations
{
	/// <summary>
	/// Three parallel sequences, all 0.7s after the delay, fade the card, move it 75 units above
	/// screen centre and flip it. The flip shrinks x to 0 (y and z go to 1.25), runs action while
	/// edge-on, then grows to 1.5, so callBack coincides with the end of the fade and the move.
	/// </summary>
	public static void CardFlip(IActionTarget target, float delay = 0f, Action callBack = null, Action action = null)
	{
		// The fade target's rgb is read when this call builds the sequence, so any rgb change made
		// during the delay is tweened back to these values.
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionEaseExponentialIn(new ActionColorTo(new Color(target.Color.r, target.Color.g, target.Color.b, 0f), 0.7f))
		}));
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionEaseExponentialInOut(new ActionPositionTo(Help.ScreenCenter + new Vector3(0f, 75f, 0f), 0.7f))
		}));
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionEaseExponentialIn(new ActionScaleTo(new Vector3(0f, 1.25f, 1.25f), 0.35f, Axes.All)),
			new ActionCallFunc(delegate(IActionTarget arg)
			{
				if (action != null)
				{
					action();
				}
			}),
			new ActionEaseExponentialOut(new ActionScaleTo(new Vector3(1.5f, 1.5f, 1.5f), 0.35f, Axes.All)),
			new ActionCallFunc(delegate(IActionTarget arg)
			{
				if (callBack != null)
				{
					callBack();
				}
			})
		}));
	}

	public static void VerticalFlip(IActionTarget target, float delay = 0f, Action action = null, Action callback = null, float scale = 1f)
	{
		// The out half gets a non-null delay, so it skips the random stagger. It plays the flip
		// sound, then runs action, then starts the in half with an explicit 0 delay, which also
		// avoids its random delay.
		VerticalFlipOut(target, delay, SoundManager.Instance.GetClip(Audio.FlipSfx), delegate
		{
			if (action != null)
			{
				action();
			}
			VerticalFlipIn(target, 0f, callback, scale);
		});
	}

	/// <summary>
	/// A null delay draws a random 0–0.3s wait, which staggers groups of targets. Scale is
	/// collapsed to x=0 before the wait, so the target stays edge-on until it opens. With scale 2
	/// it goes from (0,2,2) to (2,2,2) in 0.3s.
	/// </summary>
	public static void VerticalFlipIn(IActionTarget target, float? delay = null, Action callBack = null, float scale = 1f)
	{
		target.Scale = new Vector3(0f, scale, scale);
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay((!delay.HasValue) ? UnityEngine.Random.Range(0f, 0.3f) : delay.Value),
			new ActionEaseExponentialOut(new ActionScaleTo(new Vector3(scale, scale, scale), 0.3f, Axes.All)),
			new ActionCallFunc(delegate(IActionTarget arg)
			{
				if (callBack != null)
				{
					callBack();
				}
			})
		}));
	}

	/// <summary>
	/// The current y scale is captured at call time and used for both y and z of the end scale. A
	/// target at (1.5,1.5,1) ends at (0,1.5,1.5). A null delay waits a random 0–0.5s, and the sound
	/// plays after that wait, just as the shrink begins.
	/// </summary>
	public static void VerticalFlipOut(IActionTarget target, float? delay = null, AudioClip sound = null, Action callBack = null)
	{
		float y = target.Scale.y;
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay((!delay.HasValue) ? UnityEngine.Random.Range(0f, 0.5f) : delay.Value),
			new ActionCallFunc(delegate(IActionTarget arg)
			{
				if (sound != null)
				{
					SoundManager.Instance.PlaySfx(sound, false);
				}
			}),
			new ActionEaseExponentialIn(new ActionScaleTo(new Vector3(0f, y, y), 0.3f, Axes.All)),
			new ActionCallFunc(delegate(IActionTarget arg)
			{
				if (callBack != null)
				{
					callBack();
				}
			})
		}));
	}

	public static void HorizontalFlipIn(IActionTarget target, float delay = 0f, Action callBack = null, float scale = 1f)
	{
		// Collapsing y before the delay keeps the target hidden edge-on while it waits.
		target.Scale = new Vector3(scale, 0f, scale);
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionEaseExponentialOut(new ActionScaleTo(new Vector3(scale, scale, scale), 0.3f, Axes.All)),
			new ActionCallFunc(delegate(IActionTarget arg)
			{
				if (callBack != null)
				{
					callBack();
				}
			})
		}));
	}

	/// <summary>
	/// The end scale is fixed at (1,0,1) whatever the current scale, so a target at scale 2
	/// finishes the out half with x and z at 1.
	/// </summary>
	public static void HorizontalFlipOut(IActionTarget target, float delay = 0f, Action callBack = null)
	{
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionEaseExponentialIn(new ActionScaleTo(new Vector3(1f, 0f, 1f), 0.3f, Axes.All)),
			new ActionCallFunc(delegate(IActionTarget arg)
			{
				if (callBack != null)
				{
					callBack();
				}
			})
		}));
	}

	/// <summary>
	/// The in half always restores scale 1, and this overload offers no completion callback.
	/// </summary>
	public static void HorizontalFlip(IActionTarget target, Action action = null)
	{
		HorizontalFlipOut(target, 0f, delegate
		{
			if (action != null)
			{
				action();
			}
			HorizontalFlipIn(target, 0f, null, 1f);
		});
	}

	/// <summary>
	/// Same as the short overload, but the delay applies to the out half and callback is forwarded
	/// to the in half, so it fires after the whole flip.
	/// </summary>
	public static void HorizontalFlip(IActionTarget target, float delay, Action action = null, Action callback = null)
	{
		HorizontalFlipOut(target, delay, delegate
		{
			if (action != null)
			{
				action();
			}
			HorizontalFlipIn(target, 0f, callback, 1f);
		});
	}

	/// <summary>
	/// Starts fully transparent at 1.5x. The ActionUnion runs the shrink to 1 and the fade-in under
	/// a single ease, so both finish together at 0.7s, before callBack.
	/// </summary>
	public static void Stamp(IActionTarget target, Action callBack = null)
	{
		target.Color = new Color(target.Color.r, target.Color.g, target.Color.b, 0f);
		target.Scale = new Vector3(1.5f, 1.5f, 1.5f);
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionEaseExponentialIn(new ActionUnion(new ActionFiniteTime[]
			{
				new ActionScaleTo(new Vector3(1f, 1f, 1f), 0.7f, Axes.All),
				new ActionOpacityTo(1f, 0.7f)
			})),
			new ActionCallFunc(delegate(IActionTarget arg)
			{
				if (callBack != null)
				{
					callBack();
				}
			})
		}));
	}

	/// <summary>
	/// Two parallel 0.4s sequences follow the same delay: one shrinks to 0 with back-in easing, and
	/// the other runs action, fades alpha to 0, then runs callBack. The callback therefore lands
	/// when the shrink also ends.
	/// </summary>
	public static void Void(IActionTarget target, float delay = 0f, Action action = null, Action callBack = null)
	{
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionEaseBackIn(new ActionScaleTo(0f, 0.4f, Axes.All), 1.70158f)
		}));
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionCallFunc(delegate(IActionTarget arg)
			{
				if (action != null)
				{
					action();
				}
			}),
			new ActionEaseExponentialIn(new ActionColorTo(new Color(target.Color.r, target.Color.g, target.Color.b, 0f), 0.4f)),
			new ActionCallFunc(delegate(IActionTarget arg)
			{
				if (callBack != null)
				{
					callBack();
				}
			})
		}));
	}

	public static void ShadeVoid(IActionTarget target, float delay = 0f, Action action = null)
	{
		// Once the void finishes, the target is reset to scale 1 and transparent white, then
		// tinted toward Palette.MiddleGray over 0.2s. This leaves it visible again as a grey
		// shade.
		Animations.Void(target, delay, action, delegate
		{
			target.Scale = new Vector3(1f, 1f, 1f);
			target.Color = new Color(1f, 1f, 1f, 0f);
			Animations.ApplyColor(target, Palette.MiddleGray, 0f, null, null);
		});
	}

	public static void Shield(IActionTarget target, float delay = 0f, Action callBack = null)
	{
		// Starts at zero scale and pops to 1 over 0.3s with back-out easing.
		target.Scale = new Vector3(0f, 0f, 0f);
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionEaseBackOut(new ActionScaleTo(1f, 0.3f, Axes.All), 1.70158f),
			new ActionCallFunc(delegate(IActionTarget arg)
			{
				if (callBack != null)
				{
					callBack();
				}
			})
		}));
	}

	/// <summary>
	/// At the delay the shield nudges 4 units sideways in 0.01s. After 0.5s it slides 15 more,
	/// rotates 20° the other way and fades, all over 0.4s. With right=true that is +4, then +15 and
	/// −20°. All three sequences end at delay+0.9s, and callBack rides on the position sequence.
	/// </summary>
	public static void BreakShield(IActionTarget target, bool right, float delay = 0f, Action callBack = null)
	{
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay + 0.5f),
			new ActionColorTo(new Color(target.Color.r, target.Color.g, target.Color.b, 0f), 0.4f)
		}));
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay + 0.5f),
			new ActionRotateBy(new Vector3(0f, 0f, (!right) ? 20 : -20), 0.4f)
		}));
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionPositionBy((!right) ? -4 : 4, 0f, 0f, 0.01f),
			new ActionDelay(0.5f),
			new ActionPositionBy((!right) ? -15 : 15, 0f, 0f, 0.4f),
			new ActionCallFunc(delegate(IActionTarget arg)
			{
				if (callBack != null)
				{
					callBack();
				}
			})
		}));
	}

	public static Alpha.Action ApplyColor(IActionTarget target, Color color, float delay = 0f, Action action = null, Action callback = null)
	{
		// The same sequence instance given to RunAction is returned to the caller. ShadeVoid
		// discards it.
		Alpha.Action sequence = new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionCallFunc(delegate(IActionTarget arg)
			{
				if (action != null)
				{
					action();
				}
			}),
			new ActionColorTo(color, 0.2f),
			new ActionCallFunc(delegate(IActionTarget arg)
			{
				if (callback != null)
				{
					callback();
				}
			})
		});
		target.RunAction(sequence);
		return sequence;
	}

	public static void FlyAway(IActionTarget target, float delay = 0f, Action action = null, Action callBack = null)
	{
		// Alpha is zeroed at once. After the delay, action runs, alpha snaps to 1 in 0.01s and the
		// target rises 40 units over 1s. It holds there until delay+1.5s, then fades out over
		// 0.5s, so callBack fires at delay+2s.
		target.Color = new Color(target.Color.r, target.Color.g, target.Color.b, 0f);
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionCallFunc(delegate(IActionTarget arg)
			{
				if (action != null)
				{
					action();
				}
			}),
			new ActionColorTo(new Color(target.Color.r, target.Color.g, target.Color.b, 1f), 0.01f),
			new ActionEaseExponentialOut(new ActionPositionBy(0f, 40f, 0f, 1f))
		}));
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay + 1.5f),
			new ActionColorTo(new Color(target.Color.r, target.Color.g, target.Color.b, 0f), 0.5f),
			new ActionCallFunc(delegate(IActionTarget arg)
			{
				if (callBack != null)
				{
					callBack();
				}
			})
		}));
	}

	public static void BlowRight(IActionTarget target, float delay, float zOffset, Action callBack = null)
	{
		// One random duration of 1–1.5s is shared by the rotation and the move, so they finish
		// together. Unity's integer Range excludes its maximum, giving 20–59 degrees of spin and a
		// y drift of −40 to 39.
		float duration = 1f + UnityEngine.Random.Range(0f, 0.5f);
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionRotateBy(new Vector3(0f, 0f, UnityEngine.Random.Range(20, 60)), duration)
		}));
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionPositionTo(new Vector3(Help.TargetScreenMax.x + 100f, target.Position.y + UnityEngine.Random.Range(-40, 40), zOffset), duration),
			new ActionCallFunc(delegate(IActionTarget arg)
			{
				if (callBack != null)
				{
					callBack();
				}
			})
		}));
	}

	public static void DropDown(IActionTarget target, float delay = 0f, Action action = null, Action callBack = null, AudioClip sfx = null)
	{
		// Starts transparent at 4x scale. After the delay, the optional sound and action fire, a
		// 0.3s fade-in runs alongside a 0.6s bounce down to scale 1, and callBack follows the
		// bounce.
		target.Color = new Color(target.Color.r, target.Color.g, target.Color.b, 0f);
		target.Scale = new Vector3(4f, 4f, 4f);
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionCallFunc(delegate(IActionTarget fu)
			{
				if (sfx != null)
				{
					SoundManager.Instance.PlaySfx(sfx, true);
				}
			}),
			new ActionColorTo(new Color(target.Color.r, target.Color.g, target.Color.b, 1f), 0.3f)
		}));
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionCallFunc(delegate(IActionTarget arg)
			{
				if (action != null)
				{
					action();
				}
			}),
			new ActionEaseBounceOut(new ActionScaleTo(new Vector3(1f, 1f, 1f), 0.6f, Axes.All)),
			new ActionCallFunc(delegate(IActionTarget arg)
			{
				if (callBack != null)
				{
					callBack();
				}
			})
		}));
	}

	public static void Bubble(IActionTarget target)
	{
		// Whatever the starting scale, the second step returns the target to scale 1.
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionEaseBackIn(new ActionScaleBy(0.3f, 0.2f, Axes.All), 1.70158f),
			new ActionEaseBounceOut(new ActionScaleTo(1f, 0.2f, Axes.All))
		}));
	}

	public static void GoTo(IActionTarget target, Vector3 position, float delay = 0f)
	{
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionEaseBounceOut(new ActionPositionTo(position, 0.4f))
		}));
	}

	/// <summary>
	/// Squash-and-stretch: x grows by x and y shrinks by half of it, then both bounce back to 1.
	/// With x=0.2 the scale goes to (1.2,0.9,1) and then back to (1,1,1), each step taking 0.3s.
	/// </summary>
	public static void XBounce(IActionTarget target, float x)
	{
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionEaseElasticIn(new ActionScaleTo(new Vector3(1f + x, 1f - x * 0.5f, 1f), 0.3f, Axes.All), -0.7853982f),
			new ActionEaseBounceOut(new ActionScaleTo(1f, 0.3f, Axes.All))
		}));
	}

	public static void DestroyHand(IActionTarget target)
	{
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionEaseElasticIn(new ActionScaleTo(new Vector3(0f, 0f, 0f), 0.5f, Axes.All), -0.7853982f),
			new ActionCallFunc(delegate(IActionTarget fu)
			{
				// Only a KSprite target has its GameObject destroyed after the 0.5s shrink. Any
				// other target is left in place at zero scale.
				if (target as KSprite != null)
				{
					UnityEngine.Object.Destroy((target as KSprite).gameObject);
				}
			})
		}));
	}

	public static void MMFlyIn(IActionTarget target, float width, float delay = 0f)
	{
		// The current position is saved as the destination. The target is then pushed left by half
		// of the target screen width plus width, and down 60, before easing back elastically. With
		// a screen width of 1000 and width 200 it starts 600 units to the left.
		Vector3 position = target.Position;
		target.Position += new Vector3((Help.TargetScreenSize.x + width) * -0.5f, -60f, 0f);
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionEaseElasticOut(new ActionPositionTo(position, 0.5f), 0.7853982f)
		}));
	}

	public static void MMBubble(IActionTarget target, float delay)
	{
		// Starts at zero scale and pops to 1 over 0.5s after the delay.
		target.Scale = new Vector3(0f, 0f, 0f);
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionEaseBackOut(new ActionScaleTo(1f, 0.5f, Axes.All), 1.70158f)
		}));
	}

	public static void FadeOut(IActionTarget target, float delay, float scaleFactor = 2f, Action callBack = null, float callBackDelay = 0f)
	{
		// Grows to scaleFactor while fading alpha to 0, both over 0.7s. callBack waits a further
		// callBackDelay after the fade ends.
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionEaseBackOut(new ActionScaleTo(scaleFactor, 0.7f, Axes.All), 1.70158f)
		}));
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionEaseBackOut(new ActionColorTo(new Color(target.Color.r, target.Color.g, target.Color.b, 0f), 0.7f), 1.70158f),
			new ActionDelay(callBackDelay),
			new ActionCallFunc(delegate(IActionTarget fu)
			{
				if (callBack != null)
				{
					callBack();
				}
			})
		}));
	}

	public static void FadeIn(IActionTarget target, float delay, float scaleFactor = 2f, Action callBack = null, float callBackDelay = 0f)
	{
		// Mirror of FadeOut. The target starts transparent at scaleFactor, then shrinks to 1 while
		// fading in, and callBack runs callBackDelay after the 0.7s fade.
		target.Color = new Color(target.Color.r, target.Color.g, target.Color.b, 0f);
		target.Scale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionEaseBackOut(new ActionScaleTo(1f, 0.7f, Axes.All), 1.70158f)
		}));
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionEaseBackOut(new ActionColorTo(new Color(target.Color.r, target.Color.g, target.Color.b, 1f), 0.7f), 1.70158f),
			new ActionDelay(callBackDelay),
			new ActionCallFunc(delegate(IActionTarget fu)
			{
				if (callBack != null)
				{
					callBack();
				}
			})
		}));
	}

	public static void Shake(IActionTarget target)
	{
		// The rotations of +5, −10 and +5 degrees cancel out, so the target ends at its starting
		// angle after 0.4s.
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionEaseExponentialOut(new ActionRotateBy(new Vector3(0f, 0f, 5f), 0.1f)),
			new ActionEaseExponentialInOut(new ActionRotateBy(new Vector3(0f, 0f, -10f), 0.2f)),
			new ActionEaseExponentialIn(new ActionRotateBy(new Vector3(0f, 0f, 5f), 0.1f))
		}));
	}

	public static void Bomb(IActionTarget target, float transparent, float delay)
	{
		// Subtracting v moves the target 400 units up and right before it is shown, and the later
		// PositionBy of v moves it back. It lands exactly where it started, fading in to alpha
		// transparent over 0.5s.
		Vector3 v = new Vector3(-400f, -400f, 0f);
		target.Position -= v;
		target.Color = new Color(target.Color.r, target.Color.g, target.Color.b, 0f);
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionEaseExponentialOut(new ActionPositionBy(v, 0.5f))
		}));
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionEaseExponentialOut(new ActionColorTo(new Color(target.Color.r, target.Color.g, target.Color.b, transparent), 0.5f))
		}));
	}

	public static void MagneticBlowUp(IActionTarget target, Vector3 collapsePoint, Action callBack = null)
	{
		// The target drifts 30% of the way toward collapsePoint over 2s, then ActionPositionRandom
		// around collapsePoint runs for 1s. The rotation sequence uses matching 2s and 1s steps,
		// so both sequences end together at 3s, when callBack fires.
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionEaseExponentialOut(new ActionPositionTo(Vector3.Lerp(target.Position, collapsePoint, 0.3f), 2f)),
			new ActionEaseExponentialOut(new ActionPositionRandom(collapsePoint, 300f, 100f, 1f)),
			new ActionCallFunc(delegate(IActionTarget fu)
			{
				if (callBack != null)
				{
					callBack();
				}
			})
		}));
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionEaseExponentialOut(new ActionRotateBy(new Vector3(0f, 0f, Help.Random.Next(-45, 45)), 2f)),
			new ActionEaseExponentialOut(new ActionRotateBy(new Vector3(0f, 0f, Help.Random.Next(-90, 90)), 1f))
		}));
	}

	public static void FadeOnCam(IActionTarget target, Action callBack = null)
	{
		// Scale to 2 and the fade to Palette.WhiteTransparent run together over 0.5s before
		// callBack.
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionUnion(new ActionFiniteTime[]
			{
				new ActionScaleTo(2f, 0.5f, Axes.All),
				new ActionColorTo(Palette.WhiteTransparent, 0.5f)
			}),
			new ActionCallFunc(delegate(IActionTarget fu)
			{
				if (callBack != null)
				{
					callBack();
				}
			})
		}));
	}

	public static void FlyToBar(IActionTarget target, Vector3 position, float delay, Action action = null, Action callBack = null)
	{
		// position is a struct copy, so raising it 25 units does not change the caller's vector.
		position.y += 25f;
		// The snap to transparent starts at delay+0.57s and lasts 0.03s, ending exactly when the
		// 0.6s drop finishes, so the target vanishes as it arrives.
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay + 0.57f),
			new ActionColorTo(Palette.WhiteTransparent, 0.03f)
		}));
		// action fires as the drop starts. The ActionPositionDropTo is wrapped in two nested
		// eases, and callBack follows the drop.
		target.RunAction(new ActionSequence(new ActionFiniteTime[]
		{
			new ActionDelay(delay),
			new ActionCallFunc(delegate(IActionTarget fu)
			{
				if (action != null)
				{
					action();
				}
			}),
			new ActionEaseExponentialIn(new ActionEaseSinIn(new ActionPositionDropTo(position, 0.6f, 0.95f, false))),
			new ActionCallFunc(delegate(IActionTarget arg)
			{
				if (callBack != null)
				{
					callBack();
				}
			})
		}));
	}
}

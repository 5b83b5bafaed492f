/*
 * Draws a statue that is built up as turns pass, along with a scaffold, a hook, a mask and
 * tappable prayer figures. Every 5 turns is one level, and 20 levels make one rank, up to rank 4.
 * Load builds everything from the current turn count, and UpdateLevel later advances the level.
 * When a rank completes, UpdateLevel swaps the statue sprite and keeps the previous one behind it.
 * Once the final rank is complete, the scaffold, hook, mask and old statue are destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using Alpha;
using UnityEngine;

public class Statue : KGUI
{
	/// <summary>
	/// Pixel bands at the top and bottom of the statue sprite. The 19 levels in between share the
	/// remaining height.
	/// </summary>
	private const float LAST_LEVEL = 47;
	private const float FIRST_LEVEL = 85;

	private KSprite _back;
	private KSprite _oldStatue;
	private KSprite _statue;

	private KSprite _staging;
	private GameObject _hookRoot;
	/// <summary>
	/// Index 0 is the hook head. Segments are inserted at index 1, so newer segments come first and
	/// the last entry is the first segment.
	/// </summary>
	private List<KSprite> _hook;
	private GameObject _mask;
	private List<tk2dSpriteAnimator> _prayers;
	private List<int> _prayerTypes;

	private int _level;
	private int _rank;

	private struct Level
	{
		public int Staging;
		public float Offset;
		public int Hook;

		public Level(int staging, float offset, int hook)
		{
			Staging = staging;
			Offset = offset;
			// Stored as the total sprite count, including the head: a table value of 1 means head
			// plus one segment.
			Hook = hook+1;
		}
	}
	/// <summary>
	/// One entry per level 0–19. It gives the staging sprite number, the staging x offset and the
	/// hook size.
	/// </summary>
	private readonly Level[] Levels = new Level[]
	{
		new Level(1, 5f, 1),
		new Level(1, 4f, 2),
		new Level(1, 5f, 3),
		new Level(1, 2f, 3),
		new Level(1, 0f, 4),
		new Level(2, -6f, 4),
		new Level(2, -15f, 5),
		new Level(2, -15f, 5),
		new Level(2, -14f, 6),
		new Level(2, -12f, 6),
		new Level(2, -10f, 7),
		new Level(2, -6f, 8),
		new Level(2, 6f, 8),
		new Level(3, 16f, 9),
		new Level(4, 16f, 9),
		new Level(2, 3f, 10),
		new Level(5, -27f, 10),
		new Level(6, -62f, 11),
		new Level(7, -68f, 12),
		new Level(8, -73f, 12)
	};

	private float levelHeight
	{
		// Example: a statue 600 high gives (600 - 85 - 47) / 19 ≈ 24.6 per level.
		get { return (_statue.Size.y - FIRST_LEVEL - LAST_LEVEL)/19; }
	}

	public override void Load()
	{
		// Example: 237 turns give rank 2 and level 47 - 40 = 7. From 500 turns on, rank stays 4
		// and the level is 20 or more, meaning the statue is finished.
		_rank = GameSession.Current.Turns/100;
		if (_rank >= 5)
			_rank = 4;

		_level = GameSession.Current.Turns/5 - 20*_rank;

		transform.position = Help.ScreenCenter;

		_back = new GameObject("Back").AddComponent<KSprite>();
		_back.transform.parent = transform;
		_back.transform.localPosition = new Vector3(0, -111, 4);
		_back.Load("Atlases/Statue/Statue", "StatueBack");

		_statue = new GameObject("Statue").AddComponent<KSprite>();
		_statue.transform.parent = transform;
		_statue.transform.localPosition = new Vector3(0, -248, 3);
		_statue.Load("Atlases/Statue/Statue", "Statue" + (_rank + 1));


		// The scaffolding is skipped only for a finished statue. Below rank 4, the formula keeps
		// the level within 0–19.
		if (_rank < 4 || _level < 20)
		{
			_staging = new GameObject("Staging").AddComponent<KSprite>();
			_staging.transform.parent = transform;
			_staging.Load("Atlases/Statue/Statue", "Staging1");


			_hook = new List<KSprite>();
			_hookRoot = new GameObject("HookRoot");
			_hookRoot.transform.parent = transform;
			_hookRoot.transform.localPosition = new Vector3(60, _statue.transform.localPosition.y + 66, 1);
			var head = new GameObject("Head").AddComponent<KSprite>();
			head.transform.parent = _hookRoot.transform;
			head.Load("Atlases/Statue/Statue", "HookHead");
			_hook.Add(head);

			for (int i = 1; i < Levels[_level].Hook; i++)
			{
				CreateHookLevel(i);
			}

			_mask = Instantiate(Resources.Load<GameObject>("Prefabs/Mask"));
			_mask.transform.parent = _statue.transform;
			// Parented to the statue; UpdateLevel scales it to cover the part not yet built.
			_mask.transform.localPosition = new Vector3(0, _statue.Size.y, 0.2f);
		}

		// From rank 1 on, the previous rank's statue stays visible behind the current one while it
		// is being built.
		if(_rank > 0 && _level<20)
		{
			_oldStatue = new GameObject("OldStatue").AddComponent<KSprite>();
			_oldStatue.transform.parent = transform;
			_oldStatue.transform.localPosition = Help.Translate(_statue.transform.localPosition, 0, 0, 0.5f);
			_oldStatue.Load("Atlases/Statue/Statue", "Statue" + _rank);
		}

		_prayers = new List<tk2dSpriteAnimator>();
		_prayerTypes = new List<int>();
		var animation = Resources.Load<tk2dSpriteAnimation>("Animations/Prayers");
		var atlas = Resources.Load<tk2dSpriteCollectionData>("Atlases/Statue/Statue");

		// Prayers alternate sides: j = 0, 1, 2, 3, 4 give x = 100, -100 (mirrored), 190, -190,
		// 280.
		for (int count = Help.Random.Next(3, 7), j = 0; j < count; j++)
		{
			var sprite = new GameObject("Prayer" + j).AddComponent<tk2dSprite>();
			int type = Help.Random.Next(1, 3);
			sprite.SetSprite(atlas, string.Format("Prayer{0}-1", type));
			var animator = sprite.gameObject.AddComponent<tk2dSpriteAnimator>();

			sprite.transform.parent = transform;

			if ((j + 1) % 2 == 0)
			{
				sprite.transform.localScale = new Vector3(-1, 1, 1);
				sprite.transform.localPosition = new Vector3(-100 - 90*(j/2), Help.Random.Next(-345, -290), 0.5f);
			}
			else
			{
				sprite.transform.localPosition = new Vector3(100 + 90*((j + 1)/2), Help.Random.Next(-345, -290), 0.5f);
			}

			animator.Library = animation;
			_prayers.Add(animator);
			_prayerTypes.Add(type);

			var collider = sprite.gameObject.AddComponent<BoxCollider2D>();
			// The tap area is a square of 85 × 85, reusing the FIRST_LEVEL value.
			collider.size = new Vector2(FIRST_LEVEL, FIRST_LEVEL);
			var tap = sprite.gameObject.AddComponent<TouchScript.Gestures.TapGesture>();
			tap.StateChanged += (sender, e) =>
			{
				if (tap.State != TouchScript.Gestures.Gesture.GestureState.Ended) return;
				animator.ClipFps = 32;
				// Stopping first cancels any pending calm-down, so each tap restarts the 5 s
				// timer.
				animator.StopAllCoroutines();
				animator.StartCoroutine(CalmDownPrayer(animator));
				SoundManager.Instance.PlaySfx(Audio.SmackSfx, false);
			};
		}
		StartCoroutine(AnimPrayers());
		
		UpdateLevel(false);
		base.Load();
	}

	/// <summary>
	/// Freezes the prayer's animation 5 s after a tap.
	/// </summary>
	private IEnumerator CalmDownPrayer(tk2dSpriteAnimator animator)
	{
		yield return new WaitForSeconds(5);
		animator.ClipFps = 0;
	}

	private IEnumerator AnimPrayers()
	{
		int i = 0;
		do
		{
			// Starts each prayer's clip after a random 0.1–0.4 s gap. The do/while is safe because
			// at least three prayers exist.
			yield return new WaitForSeconds((float) Help.Random.NextDouble()*0.3f + 0.1f);
			_prayers[i].Play("Prayer" + _prayerTypes[i]);
			i++;
		} while (i < _prayers.Count);
	}

	private void CreateHookLevel(int lvl)
	{
		var hook = new GameObject("Hook" + lvl).AddComponent<KSprite>();
		hook.transform.parent = _hookRoot.transform;
		// Stacks each segment on the previous one, using the height of the segment at index 1 as
		// the step. The sprite alternates between Hook0 and Hook1 by level parity.
		hook.transform.localPosition = new Vector3(0, lvl == 1 ? 0f : _hook[1].Size.y*(lvl - 1), 0f);
		hook.Load("Atlases/Statue/Statue", "Hook" + lvl % 2);
		_hook.Insert(1, hook);
	}

	public void UpdateLevel(bool animate)
	{
		if (_rank >= 4 && _level >= 20)
			return;

		// Recomputed from the turn count, so a call without new turns only redraws.
		_level = GameSession.Current.Turns/5 - 20*_rank;
		if (_level >= 20)
		{
			if (_rank >= 4)
			{
				Destroy(_staging.gameObject);
				for (int i = 0; i < _hook.Count; i++)
				{
					Destroy(_hook[i].gameObject);
				}
				Destroy(_hookRoot.gameObject);
				Destroy(_mask.gameObject);
				Destroy(_oldStatue.gameObject);

				_staging = null;
				_hook.Clear();
				_hookRoot = null;
				_mask = null;
				return;
			}
			_level = 0;
			_rank ++;
			// After a rank completes, only the head and the last entry (the first segment) remain.
			// That matches level 0's two sprites.
			for (int i = 1; i < _hook.Count - 1; i++)
			{
				Destroy(_hook[i].gameObject);
			}
			_hook.RemoveRange(1, _hook.Count - 2);
			if (_oldStatue == null)
			{
				_oldStatue = new GameObject("OldStatue").AddComponent<KSprite>();
				_oldStatue.transform.parent = transform;
				_oldStatue.transform.localPosition = Help.Translate(_statue.transform.localPosition, 0, 0, 0.5f);
				_oldStatue.Load("Atlases/Statue/Statue", _statue.SpriteName);
			}
			else
				_oldStatue.SpriteName = _statue.SpriteName;
			// The old statue now shows the completed rank, and the main sprite moves on to the
			// next one.
			_statue.SpriteName = "Statue" + (_rank + 1);
		}

		if (animate)
		{
			var puff = Instantiate(Resources.Load<GameObject>("Particles/StatuePuff"));
			puff.transform.parent = transform;
			puff.transform.localPosition = new Vector3(Levels[_level].Offset, _staging.transform.localPosition.y + 10f, -0.1f);
			puff.transform.localScale = new Vector3(_staging.Size.x + 20, 1, 1);
			// Level 0 after an update means a rank was just completed, so the completion sound
			// plays.
			SoundManager.Instance.PlaySfx(_level == 0 ? "Audio/SFX/statue_build_complete" : "Audio/SFX/statue_build", true);
		}

		// The mask height covers the unbuilt levels plus the top band. At level 19, only 2 × 47
		// remains.
		_mask.transform.localScale = new Vector3(600, (LAST_LEVEL + levelHeight*(19 - _level))*2, 1);
		_staging.SpriteName = "Staging" + Levels[_level].Staging;
		_staging.transform.localPosition = new Vector3(Levels[_level].Offset, _statue.transform.localPosition.y + FIRST_LEVEL + levelHeight * _level, 2);

		// Adds at most one segment per call when the hook is shorter than the level requires.
		if (_hook.Count < Levels[_level].Hook)
		{
			CreateHookLevel(Levels[_level].Hook - 1);
		}

		// Keeps the head on top of the current segments.
		_hook[0].transform.localPosition = new Vector3(0, _hook[1].Size.y * (Levels[_level].Hook - 1), 0);
	}
}

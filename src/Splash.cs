/*
 * Shows an animated announcement banner for a target, then hands control to whatever follows it.
 * Create picks what to show: for an object whose exact type is Faction, an active disorder of a
 * type other than Attempt, with no turns left, replaces the faction. Create also builds two
 * strips, an icon and a header, and makes this control the gameplay root. AnimateIn slides the
 * strips in and fades the header in, and the header's own action sequence triggers the outro 1.7 s
 * later. When the outro ends, either a callback stored by Close runs, or CloseAsync routes to a
 * revolution dialog, the next turn or a question.
 */
using UnityEngine;
using System.Collections;

using Alpha;

public class Splash : KGUI, IGameState
{
	/// <summary>
	/// Banner strips that enter from opposite sides in AnimateIn and leave diagonally in the
	/// parameterless Destroy.
	/// </summary>
	private KSprite _topBack, _bottomBack;
	
	private KSprite _icon;
	private KText _header;
	private Target _target;

	private string _sfxPath;
	private bool _animateIcon;

	/// <summary>
	/// Set by Close. When non-null, it runs instead of CloseAsync once the outro finishes.
	/// </summary>
	private System.Action _replacement;

	public void Create(Target target, KSprite icon = null)
	{
		_target = target;

		Target shown;
		// The exact type comparison means a subclass of Faction takes the plain target branch
		// below.
		if (target.GetType() == typeof(Faction))
		{
			Faction f = target as Faction;
			// The disorder is shown only once its countdown has run out and it is not an attempt;
			// otherwise the faction itself is shown.
			if (f.ActiveDisorder != null && f.ActiveDisorder.Type != Disorder.Types.Attempt &&
				f.ActiveDisorder.TurnsLeft <= 0)
			{
				shown = f.ActiveDisorder;
                    _sfxPath = f.ActiveDisorder.SfxPath;
                    Gameplay.Instance.CentralButton.Hide();
			}
			else
			{
				shown = f;
                    _sfxPath = f.SfxPath;
                    if (Player.RealPlayer.IsConsulTutorial)
                     Gameplay.Instance.CentralButton.Hide();
                    else
				Gameplay.Instance.CentralButton.SetType(CentralButton.Types.Consul);
			}
		}
		else
		{
			shown = target;
                _sfxPath = target.SfxPath;
		}

		// Remembered for AnimateIn: only an icon built here gets the stamp animation, while a
		// supplied icon is shown as it is.
		_animateIcon = icon == null;

		_topBack = new GameObject("TopBack").AddComponent<KSprite>();
		_topBack.transform.parent = transform;
		_topBack.transform.localScale = new Vector3(Help.TargetScreenScale.x, 1, 1);
		_topBack.transform.localPosition = new Vector3(-910f * Help.TargetScreenScale.x, -216f, 0);
		_topBack.Load("Atlases/Audience/Audience", "AudienceDialogTop");

		_bottomBack = new GameObject("BottomBack").AddComponent<KSprite>();
		_bottomBack.transform.parent = transform;
		_bottomBack.transform.localScale = new Vector3(Help.TargetScreenScale.x, 1, 1);
		_bottomBack.transform.localPosition = new Vector3(945f * Help.TargetScreenScale.x, 135f, -0.1f);
		_bottomBack.Load("Atlases/Audience/Audience", "AudienceDialogBottom");

		if (icon == null)
		{
			// Starts fully transparent at zero scale, so nothing shows until Animations.Stamp runs
			// in AnimateIn.
			_icon = new GameObject("Icon").AddComponent<KSprite>();

			_icon.transform.parent = transform;
			_icon.Color = new Color(1, 1, 1, 0);

			_icon.transform.localPosition = new Vector3(0, 26, -0.2f);
			_icon.transform.localScale = new Vector3(0, 0, 0);
			_icon.Load("Atlases/Gameplay/Gameplay", shown.KeyName);
		}
		else
		{
			_icon = icon;
			_icon.transform.parent = transform;
			// A supplied icon keeps its position and is only pushed 5.5 units along z, relative to
			// its own transform.
			_icon.transform.Translate(0, 0, -5.5f);
		}

		_header = new GameObject("Header").AddComponent<KText>();
		_header.transform.parent = transform;
		_header.FontPath = "Fonts/Rodchenko";
		_header.HorizontalAlignment = TextLabel.HorizontalAlignment.Center;
		_header.VerticalAlignment = TextLabel.VerticalAlignment.Center;
		_header.FontSize = 58;
		_header.Text = shown.Name;
		_header.Color = new Color(1, 1, 1, 0);
		_header.transform.localPosition = new Vector3(0, -136, -4);

		// CloseAsync clears this only if no other control has taken the root in the meantime.
		Gameplay.Instance.RootControl = this;

		AnimateIn();
	}

	private void AnimateIn()
	{
		_topBack.ActionsLocalMode = true;
		// Top strip moves from (-910·sx, -216) to (83·sx, 40) in 0.6 s, where sx is the screen
		// scale x. Bottom strip moves from (945·sx, 135) to (-92·sx, -130).
		_topBack.RunAction(new ActionEaseExponentialOut(new ActionPositionTo(83f * Help.TargetScreenScale.x, 40f, 0, 0.6f)));
		_bottomBack.ActionsLocalMode = true;
		_bottomBack.RunAction(new ActionEaseExponentialOut(new ActionPositionTo(-92f * Help.TargetScreenScale.x, -130f, -0.1f, 0.6f)));


		if (_animateIcon)
			Animations.Stamp(_icon);

		//HEADER
		_header.RunAction(new ActionSequence(
			new ActionDelay(0.5f),
			new ActionColorTo(new Color(1, 1, 1), 0.5f),
            new ActionDelay(0.7f),
			new ActionCallFunc(arg =>
			{
				// Reached 1.7 s after AnimateIn: a 0.5 s wait, a 0.5 s fade-in, then a 0.7 s hold.
				// This calls the parameterless outro, not Unity's object Destroy.
				Destroy();
			})

			));

		// A target-specific clip replaces the default stripes sound.
		if (!string.IsNullOrEmpty(_sfxPath))
		{
			AudioClip clip = SoundManager.Instance.GetClip(_sfxPath);
			SoundManager.Instance.PlaySfx(clip, true);
		}
		else SoundManager.Instance.PlaySfx("Audio/SFX/ui_stripes_in", false);
	}

	private void LoadNextQuestion(Target target)
	{
		QuestionControl control = new GameObject("Question").AddComponent<QuestionControl>();
		control.transform.parent = Gameplay.Instance.transform;
		control.Load(target);
	}

	/// <summary>
	/// Outro: the header fades over 0.3 s while both strips ease out over 0.6 s. The bottom strip's
	/// sequence then decides what follows.
	/// </summary>
	private void Destroy()
	{
		Animations.Void(_icon);

		_header.RunAction(new ActionColorTo(new Color(1, 1, 1, 0), 0.3f));

		_topBack.RunAction(new ActionEaseExponentialIn(new ActionPositionTo(918f * Help.TargetScreenScale.x, 309f, 0, 0.6f)));

			_bottomBack.RunAction(
				new ActionSequence(new ActionFiniteTime[]
                {
					new ActionEaseExponentialIn(new ActionPositionTo(-950f * Help.TargetScreenScale.x, -418f, -0.1f, 0.6f)),
					new ActionCallFunc(delegate(IActionTarget obj)
					{
							// With a stored Close callback, the callback runs and the object is
							// destroyed at once. CloseAsync is skipped, so touch and the root
							// control are left untouched.
							if (_replacement != null)
							{
								_replacement();
								Destroy(gameObject);
							}
							else
							StartCoroutine(CloseAsync());
					}
					)
					
				})
		);

		// Only a null path plays the exit sound, so an empty path plays no sound in either
		// direction.
		if (_sfxPath == null)
			SoundManager.Instance.PlaySfx("Audio/SFX/ui_stripes_out", false);
	}

	private IEnumerator CloseAsync()
	{
		// Waits one frame before acting on the outcome.
		yield return null;

		if (_target.Id == (int) Faction.Ids.Security)
		{
			if (GameSession.Current.SecurityBought)
			{
				Gameplay.Instance.KillSecurity();
				((Disorder)_target).TurnsLeft = 0;
				GameSession.Current.LastAudienceFaction = null;
				Gameplay.Instance.StartNextTurn();
			}
			else
			{
				SceneController.Instance.DialogsPool.ShowDialog(RevolutionDialog.Show(true, RevolutionReason.AssassinationAttempt));
			}
		}
		else if (_target.Id == (int) Faction.Ids.Hand) 
		{
			SceneController.Instance.DialogsPool.ShowDialog(RevolutionDialog.Show(false, RevolutionReason.RedZone));
		}
        else
        {
        
		LoadNextQuestion(_target);
        }
		SceneController.Instance.TouchEnabled = true;
		if (Gameplay.Instance.RootControl == this)
			Gameplay.Instance.RootControl = null;
		Destroy(gameObject);
	}

	/// <summary>
	/// Does not close immediately: it only records the callback, which runs after the normal outro
	/// ends.
	/// </summary>
	public override void Close(System.Action callBack)
	{
		_replacement = callBack;
	}

	#region IGameState

	/// <summary>
	/// Holds no persisted state; both IGameState methods are empty.
	/// </summary>
	public void SaveState(GameSession session)
	{
	}

	public void LoadState(GameSession session)
	{
	}

	#endregion

}

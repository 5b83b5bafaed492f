/*
 * Shows one faction's question and its two answers, then applies the chosen answer and hands over
 * to the turn report. Load picks the question in one of three ways: the one passed in, a plot
 * disorder's stored question, or a random question from the faction's list. It then builds the
 * icon, the text and both answer buttons, registers as Gameplay's root control and listens for
 * consul changes. A consul spent while the screen is open adds reputation hints above both
 * buttons, once. Answering disables both buttons, updates counters, money and achievements, and
 * removes the question for the session. It then animates out and opens a ReportControl. SaveState
 * stores only the faction id and question id, and LoadState feeds them back through Load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Alpha;
using uxLib.GameCenter;
using UnityEngine;
using Action = System.Action;

// The question screen: a faction's request and the dictator's two answers. A consul used meanwhile shows
// which factions each answer pleases; the answer is applied and the turn report follows.
public class QuestionControl : KGUI, IGameState
{
	public const string QUESTION_KEY = "Question";
	private const string FACTION_KEY = "Faction";

	/// <summary>
	/// Vertical offsets from the screen centre, in the same units as Help.ScreenSize. With these
	/// values the Yes button sits 200 above the No button.
	/// </summary>
	private const float ICON_Y = 330;
	private const float TEXT_Y = 130;
	private const float YES_Y = -110;
	private const float NO_Y = -310;
	private const float HINT_OFFSET = 95;
	/// <summary>
	/// Fractions of the screen width allowed for the question text and the answer labels before
	/// they wrap.
	/// </summary>
	private const float TEXT_FILL = 0.85f;
	private const float ANSWER_FILL = 0.8f;
	private const float ANSWER_PADDING = 30;
	/// <summary>
	/// Seconds between showing the hints and turning touch back on.
	/// </summary>
	private const float HINTS_TIME = 1f;

	private Faction _faction;
	private Question _question;
	private bool _isPlot;
	/// <summary>
	/// Set by OnAnswer and by Close. Once set, further answers and consul hints are ignored.
	/// </summary>
	private bool _answered;
	private bool _hintsShown;

	private KSprite _icon;
	private KText _text;
	private DialogButton _yesButton;
	private DialogButton _noButton;

	public override void Load()
	{
		throw new NotSupportedException("Loading QuestionControl without parameters doesn't supported!");
	}

	public void Load(Target target)
	{
		// A target that isn't a Faction arrives here as null.
		Load(target as Faction, null);
	}

	private void Load(Faction faction, Question question)
	{
		_faction = faction;

		Disorder disorder = faction.ActiveDisorder;
		// A plot is any disorder other than an Attempt whose turns have run out, so a disorder
		// with 1 turn left still gives an ordinary question.
		_isPlot = disorder != null && disorder.Type != Disorder.Types.Attempt && disorder.TurnsLeft <= 0;

		if (_isPlot && disorder.Type == Disorder.Types.Revolution)
		{
			// the revolution's time has come
			SceneController.Instance.DialogsPool.ShowDialog(RevolutionDialog.Show(false, RevolutionReason.RedZone));
			// Counted as loaded so that the caller can finish, although the screen is removed at
			// once and nothing below runs.
			_isLoaded = true;
			Destroy(gameObject);
			return;
		}

		if (question != null)
		{
			_question = question;
		}
		else if (_isPlot)
		{
			// The plot question is kept on the disorder, so every later load for the same disorder
			// asks the same question.
			if (disorder.Question == null)
				disorder.Question = NextQuestion(true);
			_question = disorder.Question;
		}
		else
		{
			_question = NextQuestion(false);
		}

		transform.localPosition = new Vector3(Help.ScreenCenter.x, Help.ScreenCenter.y, GameConst.GUI_DEPTH);

		_icon = new GameObject("Icon").AddComponent<KSprite>();
		_icon.transform.parent = transform;
		_icon.transform.localPosition = new Vector3(0, ICON_Y, -0.1f);
		_icon.Load("Atlases/Gameplay/Gameplay", _faction.KeyName);
		_icon.SetInnerScale(0.6f, 0.6f);

		_text = new GameObject("Text").AddComponent<KText>();
		_text.transform.parent = transform;
		_text.transform.localPosition = new Vector3(0, TEXT_Y, -0.1f);
		_text.FontPath = "Fonts/MyriadPro";
		_text.HorizontalAlignment = TextLabel.HorizontalAlignment.Center;
		_text.VerticalAlignment = TextLabel.VerticalAlignment.Center;
		_text.FontSize = 36;
		_text.MaxWidth = Help.ScreenSize.x * TEXT_FILL;
		// The text starts fully transparent, and AnimateIn fades it to black over 0.5 s.
		_text.Color = new Color(0, 0, 0, 0);
		_text.Text = LangLibrary.GetText(_question.Text);
		_text.Load();

		_yesButton = CreateAnswerButton("YesButton", _question.Positive, true, YES_Y);
		_noButton = CreateAnswerButton("NoButton", _question.Negative, false, NO_Y);

		// Runs after the children exist.
		base.Load();

		// OnAnswer and Close clear this only if it still points at this screen.
		Gameplay.Instance.RootControl = this;
		Events.Instance.AddListener<ConsulChangedEvent>(OnConsulChanged);

		Player player = Player.RealPlayer;
		if (player.IsQuestionTutorial)
		{
			TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Question"), LangLibrary.GetTutorial(Audio.TutorialQuestion),
				delegate { Player.RealPlayer.IsQuestionTutorial = false; });
		}
		else if (!_isPlot)
		{
			CentralButton centralButton = Gameplay.Instance.CentralButton;
			if (player.IsConsulTutorial)
			{
				// the second question: the consul is shown
				centralButton.Show(CentralButton.Types.Consul);
				TutorialControl.Instance.AddStep(LangLibrary.GetText("Tutorial.Consul"), LangLibrary.GetTutorial(Audio.TutorialConsul));
			}
			else if (centralButton.gameObject.activeSelf)
			{
				centralButton.SetType(CentralButton.Types.Consul);
			}
			else
			{
				// a question brought back with the session
				centralButton.Show(CentralButton.Types.Consul);
			}
		}

		AnimateIn();
	}

	// The faction's next question of that kind, not yet asked in this session (the faction's lists leave out
	// the session's removed questions).
	private Question NextQuestion(bool plot)
	{
		List<Question> questions = plot ? _faction.PlotQuestions : _faction.Questions;
		if (questions.Count == 0)
		{
			// every question was asked: the faction's list starts again
			questions = plot ? _faction.PlotQuestions : _faction.Questions;
		}

		// The list object is the faction's own, so questions removed in OnAnswer are no longer
		// drawn here.
		return questions[Help.Random.Next(questions.Count)];
	}

	private DialogButton CreateAnswerButton(string name, Answer answer, bool positive, float y)
	{
		DialogButton button = new GameObject(name).AddComponent<DialogButton>();
		button.transform.parent = transform;
		button.transform.localPosition = new Vector3(0, y, -0.2f);

		// a costly answer is paid through the button (or the money to pay it is offered)
		if (answer.Cost > 0)
		{
			button.Load(LangLibrary.GetText(answer.Text), DialogButton.Resource.Money, answer.Cost);
		}
		else
		{
			button.Load(LangLibrary.GetText(answer.Text), DialogButton.Resource.None, -1, positive ? Palette.LightTeal : Palette.ButtonsGray);
			button.ClickSfx = SoundManager.Instance.GetClip(positive ? Audio.YesButtonSfx : Audio.NoButtonSfx);
		}

		button.Label.MaxWidth = Help.ScreenSize.x * ANSWER_FILL;
		button.UpdateCost(answer.Cost > 0 ? answer.Cost : -1);
		// The button grows to fit a tall label: a label 120 high makes the button at least 150
		// high.
		button.Size = new Vector2(button.Size.x, Mathf.Max(button.Size.y, button.Label.Size.y + ANSWER_PADDING));

		button.OnPressed += delegate { OnAnswer(positive); };
		return button;
	}

	private void OnConsulChanged(ConsulChangedEvent e)
	{
		// a consul spent on this question (the event comes before the count changes)
		if (_answered || _hintsShown || e.Left >= Player.RealPlayer.Consul)
			return;

		ShowHints();
	}

	private void ShowHints()
	{
		_hintsShown = true;
		Player.RealPlayer.IsActiveConsul = true;
		SoundManager.Instance.PlaySfx(Audio.ConsulSfx);

		CreateHint("YesHint", _question.Positive, _yesButton, true);
		CreateHint("NoHint", _question.Negative, _noButton, false);

		// This method doesn't turn touch off itself. It only turns it back on after HINTS_TIME.
		StartCoroutine(EnableTouchAsync());
	}

	private void CreateHint(string name, Answer answer, DialogButton button, bool fromLeft)
	{
		ReputationHint hint = new GameObject(name).AddComponent<ReputationHint>();
		hint.transform.parent = transform;
		// The hint sits above its button: half of the button height plus the icon size, plus 10.
		// It is also nearer the camera than the button.
		hint.transform.localPosition = button.transform.localPosition + new Vector3(0, (button.Size.y + ReputationIcon.SIZE) * 0.5f + 10, -0.5f);
		hint.Create(answer.Reputation, fromLeft);
	}

	private IEnumerator EnableTouchAsync()
	{
		yield return new WaitForSeconds(HINTS_TIME);
		SceneController.Instance.TouchEnabled = true;
	}

	private void OnAnswer(bool positive)
	{
		if (_answered)
			return;

		_answered = true;
		SceneController.Instance.TouchEnabled = false;
		_yesButton.State = KButton.States.Disabled;
		_noButton.State = KButton.States.Disabled;

		Answer answer = positive ? _question.Positive : _question.Negative;
		Player player = Player.RealPlayer;
		GameSession session = GameSession.Current;

		if (positive)
		{
			player.YesAnswers++;
			if (_faction == session.Factions.People)
				AchievementProgress.IncreaseBy("ForThePeople", 1);
			else if (_faction == session.Factions.RightDefenders)
				AchievementProgress.IncreaseBy("ForTheFreedom", 1);
		}
		else
			player.NoAnswers++;

		if (answer.Cost > 0)
		{
			player.TotalBribes++;
		}
		else if (answer.Cost < 0)
		{
			// A negative cost is a payment to the dictator: a cost of -50 raises Money by 50, and
			// the popup shows 50 at the chosen button.
			session.Money -= answer.Cost;
			Help.ShowMoneyBonus(-answer.Cost, Gameplay.Instance.transform, (positive ? _yesButton : _noButton).transform.position);
		}

		// the achievements that wait for this answer (a question's id, negative for its No)
		int answerId = positive ? _question.Id : -_question.Id;
		uxAchievementsCollection achievements = uxGameCenter.Instance.Achievements;
		for (int i = 0; i < achievements.Count; i++)
		{
			Achievement achievement = achievements[i] as Achievement;
			// Every achievement that lists this answer id advances by one.
			if (achievement != null && Array.IndexOf(achievement.AnswerIds, answerId) >= 0)
				achievement.Value++;
		}

		// asked once in the session
		(_question.Type == Question.Types.Plot ? _faction.PlotQuestions : _faction.Questions).Remove(_question);
		// The id is recorded in the session as well as dropped from the faction's list.
		session.RemovedQuestions.Add(_question.Id);

		session.LastAudienceFaction = _faction;
		player.IsQuestionTutorial = false;
		player.IsActiveConsul = false;

		if (_isPlot)
		{
			// giving in may calm the plotters; refusing puts them in jail
			_faction.ActiveDisorder.DisorderHappend = true;
			if (!positive)
				_faction.SetJailed();
		}

		// The callback rides on the No button's flip-out, so the report is created as that
		// animation ends.
		AnimateOut(delegate
		{
			Gameplay.Instance.CentralButton.Hide();
			ReportControl report = new GameObject("Report").AddComponent<ReportControl>();
			report.transform.parent = Gameplay.Instance.transform;
			report.Load(answer);

			if (Gameplay.Instance.RootControl == (IGameState)this)
				Gameplay.Instance.RootControl = null;
			Destroy(gameObject);
		});
	}

	private void AnimateIn()
	{
		Animations.Stamp(_icon);
		_text.RunAction(new ActionColorTo(Color.black, 0.5f));
		Animations.HorizontalFlipIn(_yesButton, 0.3f, null, 1f);
		Animations.HorizontalFlipIn(_noButton, 0.4f, null, 1f);

		SoundManager.Instance.PlaySfx(Audio.QuestionSfx);
	}

	private void AnimateOut(Action callBack)
	{
		Animations.Void(_icon);
		_text.RunAction(new ActionColorTo(new Color(0, 0, 0, 0), 0.3f));
		Animations.HorizontalFlipOut(_yesButton);
		Animations.HorizontalFlipOut(_noButton, 0.1f, callBack);
	}

	public override void Close(Action callBack)
	{
		// Blocks any answer or hints arriving during the closing animation.
		_answered = true;
		AnimateOut(delegate
		{
			if (callBack != null)
				callBack();

			if (Gameplay.Instance.RootControl == (IGameState)this)
				Gameplay.Instance.RootControl = null;
			Destroy(gameObject);
		});
	}

	protected override void OnDestroy()
	{
		// Pairs with the AddListener call in Load.
		Events.Instance.RemoveListener<ConsulChangedEvent>(OnConsulChanged);
		base.OnDestroy();
	}

	#region IGameState

	public void SaveState(GameSession session)
	{
		session.AddValue(FACTION_KEY, _faction.Id);
		session.AddValue(QUESTION_KEY, _question.Id);
	}

	public void LoadState(GameSession session)
	{
		int id = (int)session.StateValues[QUESTION_KEY].Value;
		// If no question has the stored id, Find gives null and Load picks a question anew.
		Load(session.Factions[(int)session.StateValues[FACTION_KEY].Value], DataBase.Instance.Questions.Find(q => q.Id == id));
	}

	#endregion
}

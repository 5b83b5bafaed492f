/*
 * Shows a queue of tutorial steps as a character sprite with a speech cloud, an optional pointing
 * hand and an optional voice clip. AddStep shows the first step at once and queues later ones.
 * Each step moves on when the player taps, when the back button is pressed, or when a timer runs
 * out. SkipStep runs the step's callback and loads the next queued step, or tears the whole view
 * down when the queue is empty. A control that is tearing itself down is never handed out again,
 * because Instance builds a fresh one instead.
 */
using UnityEngine;
using TouchScript.Gestures;
using System.Collections.Generic;
using System.Collections;
using Alpha;

public class TutorialControl : KGUI, IBackCatcher
{
	public static TutorialControl Instance
	{
		get
		{
			// A control that is being destroyed is replaced, so new steps never attach to an
			// object that is going away.
			if (_instance == null || _instance._destroying)
			{
				var g = new GameObject("Tutor");
				_instance = g.AddComponent<TutorialControl>();
			}
			return _instance;
		}
	}
	private const int BOTTOM_OFFSET = 250;
	private static TutorialControl _instance;
	public TalkCloud Cloud;
	public Queue<Data> Steps = new Queue<Data>();
	private KSprite _man;
	private KSprite _arrow;
	private System.Action _callBack;
	private bool _destroying = false;
    private IEnumerator _destroyCoroutine;
	
	public override int Layer
	{
		get
		{
			return gameObject.layer;
		}
		set
		{
			gameObject.layer = value;
			// This setter touches _man, _arrow and Cloud, so it needs a prior Load that created
			// them.
			_man.gameObject.layer = value;
			_arrow.Layer = value;
			Cloud.Layer = value;
		}
	}

	public override void Load()
	{
		throw new System.NotSupportedException("Loading TutorialControl without parameters doesn't supported!");
	}

	public void Load(Data data)
	{
		_callBack = data.CallBack;
		
		// The man, the screen-sized collider, the tap gesture and the back-button registration are
		// created once per control. Later steps reuse them.
		if (_man == null)
		{
			_man = new GameObject("Man").AddComponent<KSprite>();
			_man.transform.parent = transform;
			_man.SortingOrder = 2;
			_man.transform.position = new Vector3(Help.TargetScreenMax.x, Help.TargetScreenZero.y, -5f);
			_man.Load("Atlases/Tutorial/Tutorial", "TutorMan");
			var collider = _man.gameObject.AddComponent<BoxCollider2D>();
			collider.offset = new Vector2(Help.TargetScreenSize.x * -0.5f, Help.TargetScreenSize.y * 0.5f);
			collider.size = Help.TargetScreenSize;

			gameObject.AddComponent<PressGesture>().StateChanged += (object sender, GestureStateChangeEventArgs e) =>
			{
				// Taps are ignored after teardown starts, so a step can't be skipped twice.
				if (e.State == Gesture.GestureState.Ended && !_destroying)
					Skip();
			};

			BackButtonHelper.Instance.Add(this);
		}

		CreateCloud(data.Text);
		// Only the first step plays the full entrance. Later steps animate just their new cloud.
		if (!_isLoaded)
		{
			base.Load();
			AnimateIn();
		}
		else
			Cloud.AnimateIn(null);
		if (data.Hand != null)
		{
			var hand = new GameObject("Hand").AddComponent<TutorialHand>();
			hand.Load(data.Hand.Value, data.FlipHand);
		}

		if (data.Voice != null)
        {
            SoundManager.Instance.PlayVoice(data.Voice, 0.5f);
            // The step advances on its own after the clip length plus the one-second margin added
            // in DestroyAsync. Without a voice the wait is 10 + 1 = 11 seconds.
            _destroyCoroutine = DestroyAsync(data.Voice.length);
        }
		else
            _destroyCoroutine = DestroyAsync(10f);
		StartCoroutine(_destroyCoroutine);
	}

	public void AddStep(string text, AudioClip voice = null, System.Action callBack = null, Vector3? handTarget = null, bool flipHand = false)
	{
		Steps.Enqueue(new Data { Text = text, Voice = voice, Hand = handTarget, FlipHand = flipHand, CallBack = callBack});
		// While a step is on screen, new steps only wait in the queue. SkipStep dequeues them
		// later.
		if (!_isLoaded)
			Load(Steps.Dequeue());
	}
	
	public void CreateCloud(string text)
	{
		var label = new GameObject("Text").AddComponent<KText>();
		label.transform.parent = transform;
		// Each call builds a new label, cloud and arrow, and overwrites the Cloud and _arrow
		// fields.
		label.SortingOrder = SortingOrder;
		label.HorizontalAlignment = TextLabel.HorizontalAlignment.Center;
		label.VerticalAlignment = TextLabel.VerticalAlignment.Center;
		label.FontSize = 30;
		label.FontPath = "Fonts/MyriadPro";
		label.Color = Color.white;
		label.Text = text;
		label.MaxWidth = Help.TargetScreenSize.x * 0.8f;
		label.Load();

		// The cloud sits 5% of the screen width in from the right edge and 30 units above the
		// man's top. This needs _man to be positioned already.
		Cloud = TalkCloud.Create(gameObject, label, new Vector3(Help.TargetScreenMax.x - Help.TargetScreenSize.x * 0.05f, _man.transform.position.y + _man.Size.y + 30f, -5f), "Atlases/Tutorial/Tutorial", "Cloud", Palette.Darkness, true, true, false, false, tk2dBaseSprite.Anchor.LowerLeft);
		Cloud.Layer = Layer;
		_arrow = new GameObject("Arrow").AddComponent<KSprite>();
		_arrow.transform.parent = Cloud.transform;
		_arrow.gameObject.layer = Layer;
		_arrow.transform.localScale = new Vector3(1f, 1f, 1f);
		_arrow.SortingOrder = 2;
		_arrow.transform.localPosition = new Vector3(-150, 0, -4f);
		_arrow.Color = Palette.Darkness;
		_arrow.Load("Atlases/Tutorial/Tutorial", "Arrow");
	}
	
	public void AnimateIn()
	{
		_man.transform.localScale = new Vector3(0f, 0f, 0f);
		Cloud.transform.localScale = new Vector3(0f, 0f, 0f);

		_man.RunAction(new ActionSequence(
			new ActionEaseElasticOut(new ActionScaleTo(new Vector3(1f, 1f, 1f), 0.5f, Axes.All), Mathf.PI / 4f),
			new ActionCallFunc((fu) =>
			{
				// Cloud is checked again because this runs only after the 0.5-second scale
				// finishes.
				if (Cloud != null)
					Cloud.AnimateIn(null);
			})
		));
	}
	
	public void Destroy()
	{
        // Setting this flag first blocks further taps and makes Instance build a new control.
        _destroying = true;

		BackButtonHelper.Instance.Free(this);
		Cloud.Destroy(() =>
		{
			_man.RunAction(new ActionSequence(
                new ActionDelay(0.3f),
				new ActionEaseElasticIn(new ActionScaleTo(new Vector3(0f, 0f, 0f), 0.5f, Axes.All), -Mathf.PI / 4f),
				new ActionCallFunc(fu => { Destroy(gameObject); })
			));
		}, 0);
	}

    public void Skip()
    {
        if (_destroyCoroutine != null)
        {
            // The pending timer is stopped so that it can't advance a second time after a manual
            // skip.
            StopCoroutine(_destroyCoroutine);
            _destroyCoroutine = null;
        }
        SkipStep();
    }

	private void SkipStep()
	{
		SoundManager.Instance.StopVoice();
        // TutorialHand.Instance is the most recently woken hand, so only that hand is removed.
        if (TutorialHand.Instance != null)
            Animations.DestroyHand(TutorialHand.Instance);
        if (Steps.Count == 0)
        {
            Destroy();
            // The callback is cleared after its call, so it runs at most once per step.
            if (_callBack != null)
            {
                _callBack();
                _callBack = null;
            }
        }
        else
        {
            // The next step loads only inside the cloud's removal callback, after the old cloud is
            // gone.
            Cloud.Destroy(() =>
            {
                if (_callBack != null)
                {
                    _callBack();
                    _callBack = null;
                }
                Load(Steps.Dequeue());
            }, 1f);
        }
	}

    private IEnumerator DestroyAsync(float delay)
	{
        // The extra second lets a voice clip finish before the step moves on. For example, a
        // 3-second clip advances after 4 seconds.
        yield return new WaitForSeconds(delay + 1f);
        SkipStep();
	}

	#region IBackCatcher
	public System.Action OnBackButtonPressed
	{
		// A new delegate is returned on each read. Each one routes to Skip, so the pending timer
		// is stopped too.
		get { return () => Skip(); }
	}
	#endregion
	public class Data
	{
		public string Text;
		public AudioClip Voice;
		public Vector3? Hand;
		public bool FlipHand;
		public System.Action CallBack;
	}
}

public class TutorialHand : KSprite
{
	public static TutorialHand Instance;

	/// <summary>
	/// Each new hand replaces the static reference, so SkipStep finds the latest one.
	/// </summary>
	private void Awake()
	{
		Instance = this;
	}

	public override void Load()
	{
		throw new System.NotSupportedException("Loading TutorialControl without parameters doesn't supported!");
	}

	public void Load(Vector3 position, bool flip = false)
	{        
        SortingOrder = 2;
		transform.localPosition = position;
		Load("Atlases/Tutorial/Tutorial", "Hand");
		transform.localScale = new Vector3(0f, 0f, 0f);
        Sprite.FlipY = flip;

		// The hand grows from zero to full size over 0.5 seconds. It then bobs forever: 20 units
		// down and back, or up and back when flipped, taking 0.5 seconds each way.
		RunAction(new ActionSequence(
            new ActionEaseElasticOut(new ActionScaleTo(new Vector3(1f, 1f, 1f), 0.5f, Axes.All), Mathf.PI / 4f),
			new ActionCallFunc(f =>
			{
                RunAction(new ActionRepeatForever(
                    new ActionSequence(
                        new ActionEaseExponentialOut(new ActionPositionBy(0, flip ? 20 : -20, 0, 0.5f)),
                        new ActionEaseExponentialIn(new ActionPositionBy(0, flip ? -20 : 20, 0, 0.5f)))));
            })
		));
	}
}

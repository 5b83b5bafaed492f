/*
 * Show creates a GameObject and loads a full-screen-width dark bar with white wrapped text, drawn
 * on layer LAYER at sorting order ORDER. The bar's height fits the text, but never less than
 * ICON_SIZE, plus MARGIN.
 */
using Alpha;
using UnityEngine;

public class NotificationControl : KGUI, IActionTarget, INotification {

	public const int LAYER = 9;
	public const int ORDER = 10;

	public const int ICON_SIZE = 80;
	public const int MARGIN = 20;

	private RectMesh _back;
	private KText _text;

	public NotificationControl() {
	}
	
	public static NotificationControl Show(string message) {
		var instance = new GameObject("Notification").AddComponent<NotificationControl>();
		instance.Load(message);
		return instance;
	}

	public override void Load()	{	
		throw new System.NotSupportedException("Loading NotificationControl without parameters doesn't supported!");
	}

	public void Load(string message) {
		_back = new GameObject("Back").AddComponent<RectMesh>();
		_back.transform.parent = transform;
		_back.gameObject.layer = LAYER;
		_back.SortingOrder = ORDER;
		
		_text = new GameObject("Text").AddComponent<KText>();
		_text.transform.parent = _back.transform;
		_text.Layer = LAYER;
		_text.SortingOrder = ORDER;
		_text.FontPath = "Fonts/MyriadPro";
		_text.Text = message;
		_text.Color = Color.white;
		_text.FontSize = 30;
		// The text wraps at 85% of the screen width.
		_text.MaxWidth = Screen.width * 0.85f;
		_text.Load();
		
		var textSize = _text.Size;
		// Example: 40-unit-tall text gives max(40, 80) + 20 = 100.
		_back.Build(new Vector3(Screen.width, Mathf.Max(textSize.y, ICON_SIZE) + MARGIN, 0), Palette.Darkness);
		// Shifted down half its height, so the bar hangs below the object's origin.
		_back.transform.Translate(0, _back.Size.y * -.5f, 0);

		_text.transform.localPosition = new Vector3(0 , 0, -0.1f);
		
		base.Load();
	}

	public Vector2 ContentSize { get{ return _back.Size; } }
}

/*
 * Shows the coin total in a child counter text and refreshes it on each CoinsChangedEvent. Start
 * seeds the display from the player's stored coins and subscribes, and OnDestroy removes that same
 * listener. Each change also plays a bubble animation on the parent counter.
 */
using UnityEngine;


public class CoinsUpdater : MonoBehaviour 
{
	const int LIMIT = 10000;
	const int SHORTER = 1000;
	
	private KCounterText _text;
	private Counter _counter;
	
	private void Start () 
	{
		_text = gameObject.GetComponentInChildren<KCounterText>();
		_counter = gameObject.GetComponentInParent<Counter>();
		
		Events.Instance.AddListener<CoinsChangedEvent>(OnCoinsChangedEvent);
		
		_text.Formatter = Formatter;
		_text.Value = Alpha.Player.RealPlayer.StarCoins;				
	}
	
	public void OnDestroy()
	{
		Events.Instance.RemoveListener<CoinsChangedEvent>(OnCoinsChangedEvent);		
	}
	
	private void OnCoinsChangedEvent(CoinsChangedEvent e)
	{
		_text.ChangeValue(e.Coins);
		_counter.StopAllActions();
		Animations.Bubble(_counter);
	}
	
	private string Formatter(int value)
	{
		// Integer division truncates, so 12345 shows as "12K" while 9999 stays whole.
		if(value >= LIMIT)
		{
			return (value / SHORTER).ToString("N0", Help.MoneyFormat) + "K";
		}
		
		return value.ToString("N0", Help.MoneyFormat);			
	}
}

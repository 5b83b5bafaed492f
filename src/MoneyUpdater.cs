/*
 * Shows the session's money in a child counter text. Start seeds it and subscribes, each
 * MoneyChangedEvent updates it, and OnDestroy unsubscribes.
 */
using UnityEngine;


public class MoneyUpdater : MonoBehaviour 
{
	const int LIMIT = 100000000;
	const int SHORTER = 1000000;
	
	private KCounterText _text;
	
	private void Start () 
	{
		_text = gameObject.GetComponentInChildren<KCounterText>();
		
		Events.Instance.AddListener<MoneyChangedEvent>(OnMoneyChangedEvent);
		
		_text.Formatter = Formatter;
		_text.Value = GameSession.Current.Money;				
	}
	
	public void OnDestroy()
	{
		Events.Instance.RemoveListener<MoneyChangedEvent>(OnMoneyChangedEvent);		
	}
	
	private void OnMoneyChangedEvent(MoneyChangedEvent e)
	{
		_text.ChangeValue(e.Money);
	}
	
	private string Formatter(int value)
	{
		// Values from 100000000 up are shown in truncated millions, so 123456789 becomes "123KK".
		if(value >= LIMIT)
		{
			return (value / SHORTER).ToString("N0", Help.MoneyFormat) + "KK";
		}
		
		return value.ToString("N0", Help.MoneyFormat);			
	}
}

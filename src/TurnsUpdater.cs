/*
 * Mirrors the session's turn count into a child text. It is set once in Start, then rewritten as
 * plain digits on every TurnsChangedEvent.
 */
using UnityEngine;


public class TurnsUpdater : MonoBehaviour 
{	
	private KText _text;
	
	private void Start () 
	{
		_text = gameObject.GetComponentInChildren<KText>();
		
		Events.Instance.AddListener<TurnsChangedEvent>(OnTurnsChangedEvent);
		
		_text.Text = GameSession.Current.Turns.ToString();				
	}
	
	public void OnDestroy()
	{
		Events.Instance.RemoveListener<TurnsChangedEvent>(OnTurnsChangedEvent);		
	}
	
	private void OnTurnsChangedEvent(TurnsChangedEvent e)
	{
		_text.Text = e.Turns.ToString();
	}
}

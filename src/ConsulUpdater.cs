/*
 * Keeps a KText showing the player's consul count. Load sets the starting value and subscribes;
 * each ConsulChangedEvent writes its Left value and bubbles the text. OnDestroy unsubscribes.
 */
using UnityEngine;


public class ConsulUpdater : MonoBehaviour 
{
	private KText _text;
	
	public void Load(KText text) 
	{
		_text = text;
		
		Events.Instance.AddListener<ConsulChangedEvent>(OnConsulChangedEvent);
		
		_text.Text = Alpha.Player.RealPlayer.Consul.ToString();
	}
	
	public void OnDestroy()
	{
		Events.Instance.RemoveListener<ConsulChangedEvent>(OnConsulChangedEvent);		
	}
	
	private void OnConsulChangedEvent(ConsulChangedEvent e)
	{
		_text.Text = e.Left.ToString();
		_text.StopAllActions();
		Animations.Bubble(_text);
	}
}

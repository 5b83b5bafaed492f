/*
 * Contract for states that save to and load from a GameSession and close with a completion
 * callback.
 */
using System;

public interface IGameState
{
	//load-save
	void SaveState( GameSession session );
	void LoadState( GameSession session );
	//flow
	void Close( Action callBack );
}

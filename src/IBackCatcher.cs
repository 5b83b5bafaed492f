/*
 * Contract exposing an Action tied to the back button being pressed.
 */
using System;

public interface IBackCatcher
{
	System.Action OnBackButtonPressed{ get; }
}

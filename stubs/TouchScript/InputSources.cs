// Stand-in for TouchScript's input sources (TouchScript.InputSources: InputSource, MobileInput, MouseInput):
// components whose `enabled` says whether touches come in; the game switches them off during animations.
using UnityEngine;

namespace TouchScript.InputSources
{
	public abstract class InputSource : MonoBehaviour
	{
	}

	public class MobileInput : InputSource
	{
	}

	public class MouseInput : InputSource
	{
	}
}

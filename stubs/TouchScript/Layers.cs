// Stand-in for TouchScript's touch layers (TouchScript.Layers: TouchLayer, CameraLayer2D): components the
// TouchManager keeps in order; the host's tap names its object, so layers only hold their place.
using UnityEngine;

namespace TouchScript.Layers
{
	public abstract class TouchLayer : MonoBehaviour
	{
	}

	public class CameraLayer2D : TouchLayer
	{
	}
}

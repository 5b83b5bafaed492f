// Stand-in for Unity's Standard Assets colour correction effect (UnityStandardAssets.ImageEffects.ColorCorrectionCurves):
// a camera component holding its saturation (1 = full colour, 0 = grey); nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class ColorCorrectionCurves : MonoBehaviour
	{
		public float saturation = 1f;
	}
}

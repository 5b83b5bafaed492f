// Stand-in for 2D Toolkit's camera (tk2dCamera, tk2dCameraSettings): the native resolution the game is laid
// out in (set by the prefab), pixels per metre, and the screen extents: the native area in world units,
// origin at its lower left. On waking it sets its object's Camera to show the native height.
using UnityEngine;

public class tk2dCameraSettings
{
	public float orthographicPixelsPerMeter = 1f;
}

public class tk2dCamera : MonoBehaviour
{
	public int nativeResolutionWidth = 1280;
	public int nativeResolutionHeight = 720;

	tk2dCameraSettings _settings = new tk2dCameraSettings();

	public tk2dCameraSettings CameraSettings {
		get { return _settings; }
	}

	void Awake() {
		Camera camera = GetComponent<Camera>();
		if (camera != null) {
			camera.orthographicSize = nativeResolutionHeight * 0.5f / _settings.orthographicPixelsPerMeter;
		}
	}

	public Rect ScreenExtents {
		get {
			float ppm = _settings.orthographicPixelsPerMeter;
			return new Rect(0, 0, nativeResolutionWidth / ppm, nativeResolutionHeight / ppm);
		}
	}
}

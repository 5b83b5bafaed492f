// Stand-in for UnityEngine's Camera: holds its settings and maps world to screen orthographically
// (camera position and rotation, orthographicSize, the whole screen of Screen.width x Screen.height).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;

        // half the view's width in world units (orthographicSize is half its height)
        float HalfWidth => orthographicSize * ((float)Screen.width / Screen.height);

        /// <summary>
        /// This is always orthographic here. A Unity camera with orthographic off projects in
        /// perspective.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p) {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((l.x / HalfWidth + 1f) * 0.5f * Screen.width, (l.y / orthographicSize + 1f) * 0.5f * Screen.height, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) {
            var l = new Vector3((s.x / Screen.width * 2f - 1f) * HalfWidth, (s.y / Screen.height * 2f - 1f) * orthographicSize, s.z);
            return transform.position + transform.rotation * l;
        }
    }
}

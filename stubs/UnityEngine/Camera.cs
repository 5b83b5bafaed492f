// Stand-in for UnityEngine's Camera: holds its settings and maps world to screen orthographically
// (camera position and rotation, orthographicSize, viewport rect, Screen.width/height).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float? _aspect;

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        public float aspect { get => _aspect ?? (pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f); set => _aspect = value; }

        public Vector3 WorldToScreenPoint(Vector3 p) {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            Rect r = pixelRect; float h = orthographicSize, w = h * aspect;
            return new Vector3(r.x + (l.x / w + 1f) * 0.5f * r.width, r.y + (l.y / h + 1f) * 0.5f * r.height, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) {
            Rect r = pixelRect; float h = orthographicSize, w = h * aspect;
            var l = new Vector3(((s.x - r.x) / r.width * 2f - 1f) * w, ((s.y - r.y) / r.height * 2f - 1f) * h, s.z);
            return transform.position + transform.rotation * l;
        }
    }
}

// Stand-in for UnityEngine.Camera: nothing is drawn; it holds its settings and maps world and screen points for an
// orthographic view centred on the camera (Screen.width x Screen.height pixels).
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => Engine.AllWorldObjects(false).Where(g => g.CompareTag("MainCamera")).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        public static Camera current => main;
        public static Camera[] allCameras => FindObjectsOfType<Camera>();
        public float orthographicSize = 5f;
        public bool orthographic = true;
        public float fieldOfView = 60f;
        public float depth;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public Color backgroundColor = Color.black;
        public int cullingMask = -1;
        public Rect rect = new Rect(0, 0, 1, 1);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        float UnitsPerPixel => orthographicSize * 2f / Screen.height;
        /// <summary>
        /// The mapping ignores rotation, orthographic, fieldOfView and rect and always treats the
        /// view as orthographic. Unity projects through the camera's full transform and uses
        /// perspective when orthographic is false.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var d = p - transform.position;
            return new Vector3(Screen.width / 2f + d.x / UnitsPerPixel, Screen.height / 2f + d.y / UnitsPerPixel, d.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
            => transform.position + new Vector3((s.x - Screen.width / 2f) * UnitsPerPixel, (s.y - Screen.height / 2f) * UnitsPerPixel, s.z);
        public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(s), transform.forward);
        public void Render() { }
    }
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public class Texture : Object { public int width { get; set; } = 1; public int height { get; set; } = 1; }
    public class RenderTexture : Texture { public RenderTexture(int w, int h, int d) { width = w; height = h; } }
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float d) => origin + direction * d;
    }
}

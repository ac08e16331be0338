// Stand-in for the Unity engine: an orthographic Camera over the Screen size.
using System.Linq;

namespace UnityEngine {
    public static class Screen {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public class Camera : Behaviour {
        static Camera cached;
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public int scaledPixelHeight => Screen.height;

        // The active camera tagged MainCamera.
        public static Camera main {
            get {
                if (cached && cached.isActiveAndEnabled && cached.CompareTag("MainCamera")) return cached;
                return cached = Engine.comps.OfType<Camera>()
                    .FirstOrDefault(c => !c._dead && c.isActiveAndEnabled && c.CompareTag("MainCamera"));
            }
        }
        internal static void ClearCache() => cached = null;

        float Unit => orthographicSize * 2 / Screen.height;

        /// <summary>
        /// Always uses orthographic math, ignoring the camera's rotation and the orthographic flag;
        /// Unity projects through perspective when orthographic is false.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w) {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / Unit + Screen.width / 2f, (w.y - c.y) / Unit + Screen.height / 2f, w.z - c.z);
        }
    }
}

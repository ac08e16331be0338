// Stand-in for the Unity engine: 2D box colliders, trigger enters and the pointer pick for OnMouseDown.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Collider2D : Behaviour {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        internal virtual Vector2 Size => Vector2.zero;
        // World box: position + offset, size scaled by lossyScale (rotation ignored).
        public Bounds bounds {
            get {
                Vector3 s = transform.lossyScale, p = transform.position;
                return new Bounds(new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, p.z),
                    new Vector3(Mathf.Abs(Size.x * s.x), Mathf.Abs(Size.y * s.y), 0));
            }
        }
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 Size => size;
    }

    public static class Physics2D {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Live() =>
            Engine.comps.OfType<Collider2D>().Where(c => !c._dead && c.enabled && c.gameObject.activeInHierarchy).ToList();

        static bool Inside(Bounds b, Vector2 p) => p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;

        // Top collider under a world point: nearest the camera (smallest z), the newest among equals.
        internal static Collider2D TopAt(Vector3 p) => Live().Where(c => Inside(c.bounds, p))
            .OrderBy(c => c.transform.position.z).ThenByDescending(c => c._id).FirstOrDefault();

        internal static void Step() {
            var all = Live();
            var box = all.Select(c => c.bounds).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var enters = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++) {
                if (!all[i].isTrigger) continue;
                for (int j = 0; j < all.Count; j++) {
                    if (i == j || (all[j].isTrigger && j < i) || all[i].gameObject == all[j].gameObject) continue;
                    if (!Overlap(box[i], box[j])) continue;
                    var key = i < j ? (all[i], all[j]) : (all[j], all[i]);
                    now.Add(key);
                    if (!touching.Contains(key)) enters.Add(key);
                }
            }
            touching = now;
            foreach (var (a, b) in enters) {
                if (!a._dead && !b._dead) Engine.SendAll(a.gameObject, "OnTriggerEnter2D", b, false);
                if (!a._dead && !b._dead) Engine.SendAll(b.gameObject, "OnTriggerEnter2D", a, false);
            }
        }

        internal static void Reset() => touching.Clear();
    }
}

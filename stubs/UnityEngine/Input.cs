// Unity engine stand-in: the finger and keys (set by the host's touch commands), the camera and the
// raycast that reports the collider under the finger.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Input state is set from outside: keys pressed through PressKey stay down until EndFrame or
    /// ResetInputAxes clears them, and the collider in Input.touched is what Raycast reports.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Q = 113
    }

    public static class Input
    {
        private static readonly HashSet<string> keysDown = new HashSet<string>();

        /// <summary>The collider under the finger, or null.</summary>
        public static Collider touched;
        public static bool fingerDown;
        public static Vector3 mousePosition;

        /// <summary>The key counts as pressed during the next frame.</summary>
        public static void PressKey(string key)
        {
            keysDown.Add(key.ToLowerInvariant());
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key.ToString().ToLowerInvariant());
        }

        public static bool GetKeyDown(string name)
        {
            return keysDown.Contains(name.ToLowerInvariant());
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && fingerDown;
        }

        public static void ResetInputAxes()
        {
            keysDown.Clear();
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;

        public Transform transform
        {
            get { return collider ? collider.transform : null; }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public static class Physics
    {
        /// <summary>
        /// Unlike Unity's cast, the ray, distance and layer mask are ignored: the hit is the
        /// touched collider if it is enabled and active, at its transform's position.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            var c = Input.touched;
            if (!c || !c.enabled || !c.gameObject.activeInHierarchy)
                return false;
            hitInfo.collider = c;
            hitInfo.point = c.transform.position;
            return true;
        }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (var root in Player.Roots)
                    foreach (var go in Player.Hierarchy(root))
                        if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent(typeof(Camera)) is Camera cam)
                            return cam;
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(position, new Vector3(0, 0, 1));
        }

        public void Render()
        {
        }
    }
}

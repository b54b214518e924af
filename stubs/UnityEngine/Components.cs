// Stand-in of the Unity engine: Camera, rendering, physics and animation components. They keep their values
// and draw or simulate nothing; OnCollisionEnter is raised only when something calls it.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Draws nothing; it maps points orthographically, one unit to one pixel about the screen centre.</summary>
    public class Camera : Behaviour
    {
        public float depth { get; set; }

        /// <summary>The camera tagged MainCamera: the scene's root object "Main Camera", blank where the scene is not written.</summary>
        public static Camera main { get { return Engine.FindPath("/Main Camera").GetComponent<Camera>(); } }

        public static Camera mainCamera { get { return main; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformPoint(position);
            return new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.TransformPoint(new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, position.z));
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }
        public void SetColor(string name, Color color) { colors[name] = color; }
        /// <summary>A blank material has the tint of the game's transparent shaders.</summary>
        public bool HasProperty(string name) { return true; }
    }

    public class Renderer : Component
    {
        Material _material;
        public Material material { get { return _material ?? (_material = new Material()); } }
        /// <summary>
        /// Unity takes renderer bounds from the mesh; here they are always the object's world scale
        /// centred on its position.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        public bool castShadows { get; set; }
        public bool receiveShadows { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public int[] triangles { get; set; }
    }

    public class MeshFilter : Component
    {
        Mesh _mesh;
        public Mesh mesh { get { return _mesh ?? (_mesh = new Mesh()); } }
    }

    public class Collider : Component
    {
        bool _enabled = true;
        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        Vector3 _size = Vector3.one;
        public Vector3 size { get { return _size; } set { _size = value; } }
        /// <summary>
        /// Unlike Unity's, these bounds ignore the object's rotation.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale)); } }
    }

    public class MeshCollider : Collider { }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public enum ForceMode { Force, Impulse }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public bool freezeRotation { get; set; }
        /// <summary>A body of unit mass.</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            // Velocity changes at once, and even on a kinematic body, which Unity's forces do not
            // move; AddForceAtPosition below adds no torque.
            velocity += mode == ForceMode.Impulse ? force : force * Time.fixedDeltaTime;
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { AddForce(force, mode); }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
    }

    /// <summary>What OnCollisionEnter gets; nothing here raises it.</summary>
    public class Collision
    {
        public Transform transform { get; private set; }
        public ContactPoint[] contacts { get; private set; }
    }

    public struct RaycastHit
    {
        public Transform transform { get; set; }
        public Vector3 normal { get; set; }
    }

    /// <summary>Does not simulate: casts find nothing.</summary>
    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public class AnimationState
    {
        public float speed { get; set; } = 1;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playing;

        /// <summary>
        /// Any name gets a state, made on first use, where Unity gives null for a clip the
        /// component lacks; Play below likewise always answers true.
        /// </summary>
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState();
                return s;
            }
        }

        public bool Play(string animation) { playing = animation; return true; }
        public void Stop() { playing = null; }
    }

    public static class GUI
    {
        public static bool RepeatButton(Rect position, string text) { return false; }
    }

    public enum AudioRolloffMode { Logarithmic, Linear }
}

// Stand-in of the Unity engine: the frame loop, messages, scene list and loading, Instantiate and Destroy,
// and the blank placeholders that stand for what the unwritten scenes and prefabs would hold.
// The host and the tests drive it: Engine.Reset, Engine.AddScene, Application.LoadLevel, Engine.Step / Run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<KeyValuePair<string, AsyncOperation>> pendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        /// <summary>Called once a frame after the behaviours' updates (the tween library hooks here).</summary>
        public static event Action LateFrame;
        public static bool quit;

        /// <summary>Ends the run, writing the save as Unity writes PlayerPrefs when the application quits.</summary>
        public static void Quit()
        {
            quit = true;
            PlayerPrefs.Save();
        }

        /// <summary>Starts from an empty world: no objects, time 0, Random seeded alike, PlayerPrefs read again from their file.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go, false);
            roots.Clear(); behaviours.Clear(); logged.Clear(); toDestroy.Clear(); prefabs.Clear(); pendingLoads.Clear();
            quit = false;
            Time.Reset();
            Random.seed = 0;
            Input.Clear();
            PlayerPrefs.Unload();
            Application.loadedLevelName = null;
        }

        /// <summary>Registers a scene of the build: building it makes its roots and behaviours.</summary>
        public static void AddScene(string name, Action build) { scenes[name] = build; }

        /// <summary>A scene object at a slash path such as "UIRoot/Camera/Anchor/GameUI", made where missing.</summary>
        public static GameObject SceneObject(string path) { return FindPath(path); }

        /// <summary>Runs n frames: input, FixedUpdate, Update, tweens, then destroys and scene loads.</summary>
        public static void Step(int n = 1)
        {
            // Each frame runs FixedUpdate exactly once, where Unity runs it as many times as fixed
            // steps fall in the frame; this loop sends no LateUpdate.
            for (int i = 0; i < n && !quit; i++)
            {
                MonoBehaviour[] live = behaviours.ToArray();
                foreach (MonoBehaviour b in live)
                    if (Runs(b) && !b.started) { b.started = true; Call(b, "Start", null); }
                foreach (MonoBehaviour b in live) if (Runs(b) && b.started) Call(b, "FixedUpdate", null);
                foreach (MonoBehaviour b in live) if (Runs(b) && b.started) Call(b, "Update", null);
                if (LateFrame != null) LateFrame();
                EndFrame();
                Input.Clear();
                Time.Advance();
            }
        }

        /// <summary>Runs frames for the given simulated seconds.</summary>
        public static void Run(float seconds) { Step(Math.Max(1, (int)Math.Round(seconds / Time.fixedDeltaTime))); }

        static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy;
        }

        static void EndFrame()
        {
            foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
            toDestroy.Clear();
            var loads = pendingLoads.ToArray();
            pendingLoads.Clear();
            foreach (var l in loads) Build(l.Key, l.Value);
        }

        internal static void Load(string name, AsyncOperation op)
        {
            if (!scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' is not in the scene list"); return; }
            pendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
        }

        static void Build(string name, AsyncOperation op)
        {
            if (!op.additive)
            {
                foreach (GameObject go in roots.ToArray()) if (!go.keepOnLoad) DestroyNow(go);
                Application.loadedLevelName = name;
            }
            Console.WriteLine("[scene] " + name);
            scenes[name]();
            op.isDone = true;
        }

        internal static void Added(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null) return;
            behaviours.Add(b);
            if (b.gameObject.activeInHierarchy && !b.gameObject.prefab) { b.awoken = true; Call(b, "Awake", null); }
        }

        internal static void AwakeTree(GameObject go)
        {
            if (go.prefab || !go.activeInHierarchy) return;
            foreach (Transform t in go.transform.Descendants(false))
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && !b.awoken && !b.destroyed) { b.awoken = true; Call(b, "Awake", null); }
                }
        }

        /// <summary>Calls a Unity message found by name on the behaviour's class (private ones too).
        /// An exception in it is logged and the loop goes on, as in Unity.</summary>
        internal static void Call(MonoBehaviour b, string name, object arg)
        {
            MethodInfo m = Message(b.GetType(), name);
            if (m == null) return;
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                // Logged once for each place and message, as a collapsed console shows it.
                string key = e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + b.GetType().Name + "." + name;
                if (logged.Add(key)) Debug.LogError(key + " (" + Where(e.InnerException) + ")");
            }
        }

        static readonly HashSet<string> logged = new HashSet<string>();

        static string Where(Exception e)
        {
            string line = (e.StackTrace ?? "").Split('\n').FirstOrDefault(l => l.Contains(".cs:line")) ?? "";
            int at = line.IndexOf(" in ");
            return at >= 0 ? System.IO.Path.GetFileName(line.Substring(at + 4).Trim()) : line.Trim();
        }

        static MethodInfo Message(Type type, string name)
        {
            Dictionary<string, MethodInfo> map;
            if (!messages.TryGetValue(type, out map)) messages[type] = map = new Dictionary<string, MethodInfo>();
            MethodInfo found;
            if (map.TryGetValue(name, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            map[name] = found;
            return found;
        }

        internal static void DestroyLater(Object o) { if ((object)o != null && !toDestroy.Contains(o)) toDestroy.Add(o); }

        /// <summary>Destroys at once; OnDestroy goes to the behaviours that woke, but not when the world is reset.</summary>
        internal static void DestroyNow(Object o, bool message = true)
        {
            if ((object)o == null || o.destroyed) return;
            GameObject go = o as GameObject;
            if (go == null && o is Transform) go = ((Transform)o).gameObject;
            if (go != null)
            {
                foreach (Transform t in go.transform.Descendants(true).ToList())
                {
                    t.gameObject.destroyed = true;
                    foreach (Component c in t.gameObject.components) { Destroying(c, message); c.destroyed = true; Forget(c); }
                }
                go.transform.parent = null;
                roots.Remove(go);
                return;
            }
            Component comp = o as Component;
            if (comp != null)
            {
                Destroying(comp, message);
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                Forget(comp);
            }
            else o.destroyed = true;
        }

        static void Destroying(Component c, bool message)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (message && b != null && b.awoken) Call(b, "OnDestroy", null);
        }

        static void Forget(Component c) { if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c); }

        internal static void KeepOnLoad(Object o)
        {
            GameObject go = o is Component ? ((Component)o).gameObject : o as GameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        /// <summary>Every root object of the loaded scenes, in the order they were made.</summary>
        public static IList<GameObject> Roots { get { return roots.Where(g => !g.destroyed).ToList(); } }

        // ---- placeholders ----

        internal static GameObject Blank(string name, Transform parent)
        {
            GameObject go = new GameObject(name, true, parent != null && parent.gameObject.prefab);
            if (parent != null) go.transform.parent = parent;
            return go;
        }

        internal static GameObject FindPath(string path)
        {
            string[] parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            GameObject root = roots.FirstOrDefault(g => g.name == parts[0] && !g.destroyed);
            if (root == null && !path.StartsWith("/"))
            {
                foreach (GameObject r in roots.ToArray())
                {
                    Transform hit = r.transform.Descendants(false).FirstOrDefault(t => t.name == parts[0]);
                    if (hit != null) { root = hit.gameObject; break; }
                }
            }
            // Unity's GameObject.Find gives null for a path that matches nothing; here a blank
            // root named after the first part is made instead.
            if (root == null) root = Blank(parts[0], null);
            return parts.Length == 1 ? root : root.transform.Find(string.Join("/", parts, 1, parts.Length - 1)).gameObject;
        }

        internal static GameObject Prefab(string path)
        {
            GameObject go;
            if (!prefabs.TryGetValue(path, out go))
            {
                go = new GameObject(path.Substring(path.LastIndexOf('/') + 1), true, true);
                prefabs[path] = go;
            }
            return go;
        }

        /// <summary>The type GetComponent adds on a placeholder for a base type that is never added itself.</summary>
        internal static Type Concrete(Type type)
        {
            if (type == typeof(Collider)) return typeof(BoxCollider);
            if (type == typeof(Renderer)) return typeof(MeshRenderer);
            return type;
        }

        static object Blank(string name, Transform parent, Type type)
        {
            GameObject go = Blank(name, parent);
            return type == typeof(GameObject) ? (object)go : go.GetComponent(type);
        }

        static int filling;

        /// <summary>Null public fields of a component or GameObject type (and null slots of arrays of them) get
        /// blank children named after the field; null arrays and lists of those get empty ones. Fields hidden
        /// from the inspector are left alone: the game sets them itself.</summary>
        internal static void FillPlaceholders(Component c)
        {
            if (filling > 3) return;
            filling++;
            try
            {
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (f.IsDefined(typeof(HideInInspector))) continue;
                    Type t = f.FieldType;
                    Array slots = f.GetValue(c) as Array;
                    if (slots != null && t.IsArray && (typeof(Component).IsAssignableFrom(t.GetElementType()) || t.GetElementType() == typeof(GameObject)))
                        for (int i = 0; i < slots.Length; i++)
                            if (slots.GetValue(i) == null) slots.SetValue(Blank(f.Name + i, c.transform, t.GetElementType()), i);
                    if (f.GetValue(c) != null) continue;
                    Type e = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
                    if (e != null && (typeof(Component).IsAssignableFrom(e) || e == typeof(GameObject)))
                        f.SetValue(c, t.IsArray ? Array.CreateInstance(e, 0) : Activator.CreateInstance(t));
                    else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                        f.SetValue(c, Blank(f.Name, c.transform, t));
                }
            }
            finally { filling--; }
        }

        // ---- Instantiate ----

        internal static Object Copy(Object original)
        {
            // Unity's Instantiate clones a TextAsset too; here the same asset comes back.
            if (original is TextAsset) return original;
            GameObject src = original is Component ? ((Component)original).gameObject : (GameObject)original;
            var map = new Dictionary<object, object>();
            GameObject copy = CopyTree(src, null, map);
            copy.name = src.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            foreach (Component c in map.Values.OfType<MonoBehaviour>()) behaviours.Add((MonoBehaviour)c);
            AwakeTree(copy);
            return original is Component ? (Object)map[original] : copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name, src.placeholder, false);
            go.activeSelfValue = src.activeSelfValue;
            go.layer = src.layer;
            if (parent != null) go.transform.parent = parent;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.Attach(go);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields are copied only for classes in this assembly, so private
                    // fields marked SerializeField in other assemblies are skipped, though Unity
                    // copies them.
                    if (!f.IsPublic && t.Assembly != typeof(Engine).Assembly) continue;
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.DeclaringType == typeof(MonoBehaviour)) continue;
                    // Fields of types Unity does not serialize, such as a Dictionary, are copied
                    // too; the clone then shares the original's instance instead of keeping its
                    // own initial value.
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            object m;
            if (v != null && !(v is string) && map.TryGetValue(v, out m)) return m;
            Array a = v as Array;
            // An array of a value type, such as Vector3[] or int[], falls through and is returned
            // as is, so original and clone share one array, where Unity gives the clone its own.
            if (a != null && !a.GetType().GetElementType().IsValueType)
            {
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
                return n;
            }
            System.Collections.IList list = v as System.Collections.IList;
            if (list != null && v.GetType().IsGenericType)
            {
                System.Collections.IList n = (System.Collections.IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list) n.Add(Remap(e, map));
                return n;
            }
            return v;
        }
    }
}

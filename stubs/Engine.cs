// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI): a scene of GameObjects with a transform
// hierarchy, cloning and destroying, a frame loop that calls Start and Update, coroutines, Invoke,
// keys, logging, and Resources.Load of prefabs in Unity's text format. Engine is the host's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // Clones the whole hierarchy of original into the scene and returns the clone's counterpart.
        // Under a parent the clone keeps the local values; without one, the world position and rotation.
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.Clone(map);
            copy.name = source.name + "(Clone)";
            copy.transform.Link(parent);
            if (parent == null)
            {
                copy.transform.position = source.transform.position;
                copy.transform.rotation = source.transform.rotation;
            }
            return (T)map[original];
        }

        /// <summary>
        /// Takes the object and its descendants out of the scene at once and ignores components,
        /// where Unity waits until the end of the frame and can also destroy a component. Nothing
        /// here makes a destroyed object compare equal to null as Unity does, so code here checks
        /// scene membership instead.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList()) Destroy(child.gameObject);
                g.transform.Link(null);
                GameObject.scene.Remove(g);
            }
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name) : this(name, true) { AddComponent<Transform>(); }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            if (inScene) scene.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => GetComponent<Transform>();
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Calls no Awake or OnEnable, and a RectTransform is added beside an existing Transform,
        /// which transform keeps returning; Unity calls Awake at once and replaces the Transform
        /// with the RectTransform.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        /// <summary>
        /// Matches the whole name only, while Unity's Find also reads a name containing '/' as a
        /// path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        internal GameObject Clone(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, true) { activeSelf = activeSelf };
            map[this] = copy;
            foreach (Component c in components)
            {
                Component k = c.Copy();
                k.gameObject = copy;
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in transform.children) child.gameObject.Clone(map).transform.Link(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        Transform mParent;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 local;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public virtual Vector3 localPosition { get => local; set => local = value; }
        public Vector3 localEulerAngles => localRotation.eulerAngles;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // Setting the parent keeps the world position and rotation.
        public Transform parent
        {
            get => mParent;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                Link(value);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            // The parents' localScale plays no part here, whereas Unity scales the local position
            // by it.
            get => mParent == null ? localPosition : mParent.position + mParent.rotation * localPosition;
            set => localPosition = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * (value - mParent.position);
        }

        public Quaternion rotation
        {
            get => mParent == null ? localRotation : mParent.rotation * localRotation;
            set => localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value;
        }

        internal void Link(Transform newParent)
        {
            mParent?.children.Remove(this);
            mParent = newParent;
            newParent?.children.Add(this);
        }

        internal override Component Copy()
        {
            var t = (Transform)base.Copy();
            t.mParent = null;
            t.children = new List<Transform>();
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);

        public Vector3 anchoredPosition3D { get => local; set => local = value; }
        public Vector2 anchoredPosition { get => local; set => local = new Vector3(value.x, value.y, local.z); }

        // The local position is the anchored position plus the anchor's point in the parent's rect.
        public override Vector3 localPosition { get => local + AnchorPoint(); set => local = value - AnchorPoint(); }

        Vector3 AnchorPoint()
        {
            // Takes the parent's sizeDelta as its size, while Unity uses the parent's rect size,
            // which equals sizeDelta only when the parent's anchors meet.
            if (!(parent is RectTransform p)) return Vector3.zero;
            Vector2 a = (anchorMin + anchorMax) * 0.5f;
            return new Vector3((a.x - p.pivot.x) * p.sizeDelta.x, (a.y - p.pivot.y) * p.sizeDelta.y, 0);
        }
    }

    public class LineRenderer : Component
    {
        Vector3[] points = new Vector3[0];
        public bool receiveShadows;
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];

        internal override Component Copy()
        {
            var c = (LineRenderer)base.Copy();
            c.points = (Vector3[])points.Clone();
            return c;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        List<(IEnumerator routine, int frame)> routines = new List<(IEnumerator, int)>();
        List<(double due, string method)> invokes = new List<(double, string)>();

        // Runs at once up to the first yield; resumed once each later frame.
        public void StartCoroutine(IEnumerator routine)
        {
            // Each yield waits exactly one frame whatever it yields, while Unity honours
            // instructions such as WaitForSeconds; Unity's StartCoroutine also returns a
            // Coroutine, and this one returns nothing.
            if (routine.MoveNext()) routines.Add((routine, Time.frameCount));
        }

        public void Invoke(string methodName, float time) => invokes.Add((Time.now + time, methodName));

        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

        internal void Tick()
        {
            Call("Update");
            foreach (var i in invokes.Where(i => i.due <= Time.now).ToList())
            {
                invokes.Remove(i);
                Call(i.method);
            }
            foreach (var r in routines.Where(r => r.frame < Time.frameCount).ToList())
                if (!r.routine.MoveNext()) routines.Remove(r);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        internal static double now;
        internal static int frameCount;
    }

    public static class Input
    {
        internal static HashSet<string> pressed = new HashSet<string>(), released = new HashSet<string>();
        static HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();
        public static bool GetKeyDown(string name) => down.Contains(name);
        public static bool GetKeyUp(string name) => up.Contains(name);

        // A press or release shows in the one frame after it.
        internal static void NextFrame()
        {
            down = pressed;
            up = released;
            pressed = new HashSet<string>();
            released = new HashSet<string>();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        // Draws in the editor's scene view only, which this stand-in has not.
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default) { }
    }

    public static class Resources
    {
        // Reads Resources/<path>.prefab beside the program: GameObject (1), Transform (4),
        // RectTransform (224) and LineRenderer (120) documents. The hierarchy stays outside the scene.
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
            if (!File.Exists(file)) return null;
            var docs = new List<(string type, string id, Dictionary<string, string> fields)>();
            foreach (string line in File.ReadLines(file))
            {
                Match head = Regex.Match(line, @"^--- !u!(\d+) &(\d+)");
                if (head.Success) docs.Add((head.Groups[1].Value, head.Groups[2].Value, new Dictionary<string, string>()));
                else if (docs.Count > 0 && line.StartsWith("  ") && line.Contains(':'))
                    docs[^1].fields[line.Substring(0, line.IndexOf(':')).Trim()] = line.Substring(line.IndexOf(':') + 1).Trim();
            }
            var objects = new Dictionary<string, GameObject>();
            var transforms = new Dictionary<string, Transform>();
            GameObject root = null;
            foreach (var d in docs)
            {
                if (d.type == "1")
                {
                    objects[d.id] = new GameObject(d.fields["m_Name"], false);
                    if (d.fields["m_IsActive"] == "0") objects[d.id].SetActive(false);
                    continue;
                }
                GameObject owner = objects[FileId(d.fields["m_GameObject"])];
                // Only anchors, pivot and sizeDelta are read: local positions, rotations, scales,
                // anchored positions and a LineRenderer's points and settings keep their defaults,
                // whereas Unity restores all of them from the prefab.
                if (d.type == "120") owner.AddComponent<LineRenderer>();
                if (d.type == "4") transforms[d.id] = owner.AddComponent<Transform>();
                if (d.type != "224") continue;
                RectTransform rt = owner.AddComponent<RectTransform>();
                transforms[d.id] = rt;
                if (d.fields.TryGetValue("m_AnchorMin", out string v)) rt.anchorMin = Vec(v);
                if (d.fields.TryGetValue("m_AnchorMax", out v)) rt.anchorMax = Vec(v);
                if (d.fields.TryGetValue("m_Pivot", out v)) rt.pivot = Vec(v);
                if (d.fields.TryGetValue("m_SizeDelta", out v)) rt.sizeDelta = Vec(v);
            }
            foreach (var d in docs.Where(d => transforms.ContainsKey(d.id)))
            {
                string father = FileId(d.fields["m_Father"]);
                if (father == "0") root = transforms[d.id].gameObject;
                else transforms[d.id].Link(transforms[father]);
            }
            return root as T;
        }

        static string FileId(string value) => Regex.Match(value, @"fileID: (\d+)").Groups[1].Value;

        static Vector2 Vec(string value)
        {
            float Get(string axis) => float.Parse(Regex.Match(value, axis + @": ([-\d.eE]+)").Groups[1].Value, CultureInfo.InvariantCulture);
            return new Vector2(Get("x"), Get("y"));
        }
    }

    // The host's part of the engine: runs frames, presses and releases keys, clears the scene.
    public static class Engine
    {
        // One frame: every MonoBehaviour on an active scene object gets Start once, then Update,
        // its due Invokes and its coroutines. Objects made during the frame join the next one.
        public static void Step(float seconds)
        {
            Time.deltaTime = seconds;
            Time.now += seconds;
            Time.frameCount++;
            Input.NextFrame();
            var behaviours = GameObject.scene.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (MonoBehaviour b in behaviours)
                if (GameObject.scene.Contains(b.gameObject) && b.gameObject.activeInHierarchy) b.Tick();
        }

        public static void Press(string key) => Input.pressed.Add(key);
        public static void Release(string key) => Input.released.Add(key);

        public static void Clear()
        {
            GameObject.scene.Clear();
            Input.NextFrame();
            Input.NextFrame();
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Holds the value only; Unity's CanvasScaler scales the Canvas from it.
    /// </summary>
    public class CanvasScaler : Component
    {
        public Vector2 referenceResolution;
    }
}

// Stand-in for the Unity engine's object model (UnityEngine): a plain, headless version of
// GameObject, Component, Transform, MonoBehaviour and their messages, coroutines and invokes.
// The host drives it through the static class Player at the end of this file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public static void Destroy(Object o) { if (o) Player.destroyQueue.Add(o); }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = Player.Clone(source, map);
            clone.name = source.name + "(Clone)";
            Player.roots.Add(clone);
            if (parent != null) clone.transform.SetParent(parent, false);
            Player.Activate(clone);
            return (T)map[original];
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true, inScene = true;
        internal readonly RectTransform tf;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            tf = new RectTransform { go = this };
            components.Add(tf);
            Player.roots.Add(this);
        }

        public Transform transform { get { return tf; } }
        public bool activeSelf { get { return self; } }
        public bool activeInHierarchy { get { return self && !destroyed && (tf.parentTf != null ? tf.parentTf.go.activeInHierarchy : inScene); } }

        public void SetActive(bool value)
        {
            if (self == value) return;
            var before = Player.ActiveBehaviours(this);
            self = value;
            Player.Refresh(this, before);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { go = this };
            components.Add(c);
            if (activeInHierarchy && !Player.building) Player.Wake(c as MonoBehaviour);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.TrimStart('/').Split('/', 2);
                var root = Player.roots.FirstOrDefault(r => r.name == parts[0] && r.activeInHierarchy);
                Transform found = root == null ? null : parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
            }
            return Player.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.tf; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                var before = Player.ActiveBehaviours(go);
                isEnabled = value;
                Player.Refresh(go, before);
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableSent;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, stack = { routine } };
            Player.Step(co);
            if (!co.done) Player.coroutines.Add(co);
            return co;
        }

        public void StopAllCoroutines() { Player.coroutines.RemoveAll(c => c.owner == this); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Player.invokes.Add(new Player.Invocation { owner = this, method = methodName, at = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke() { Player.invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string methodName) { Player.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
        public bool IsInvoking(string methodName) { return Player.invokes.Any(i => i.owner == this && i.method == methodName); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal List<IEnumerator> stack = new List<IEnumerator>();
        internal object waitFor;
        internal float resumeAt;
        internal int frame;
        internal bool done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// This stub sends no FixedUpdate, so a coroutine yielding this resumes on the next frame, like
    /// a yield of null.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTf;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTf; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Vector3 position
        {
            // World position and rotation ignore localScale here, while Unity's world position
            // also applies each parent's scale.
            get { return parentTf == null ? localPosition : parentTf.position + parentTf.rotation * localPosition; }
            set { localPosition = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * (value - parentTf.position); }
        }

        public Quaternion rotation
        {
            get { return parentTf == null ? localRotation : parentTf.rotation * localRotation; }
            set { localRotation = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value; }
        }

        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value.x, value.y, value.z); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        /// <summary>
        /// With worldPositionStays Unity also adjusts localScale to keep the world scale; this stub
        /// keeps only position and rotation.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            var before = Player.ActiveBehaviours(go);
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (parentTf != null) parentTf.children.Remove(this);
            else Player.roots.Remove(go);
            parentTf = p;
            if (p != null) p.children.Add(this);
            else Player.roots.Add(go);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            Player.Refresh(go, before);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part && !c.go.destroyed);
                if (t == null) return null;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// Only sizeDelta and pivot shape the rect; anchors are not modelled, so it matches Unity
        /// only where a rect's anchors coincide.
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
    }

    /// <summary>The host's side of the engine: scenes, assets, frames, input and the proxy.</summary>
    public static class Player
    {
        internal class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float at, rate;
        }

        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Func<bool>> tickers = new List<Func<bool>>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static bool building;
        static bool inFrame;
        static string pendingScene;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The HTTP proxy every request goes through ("http://127.0.0.1:PORT"); none: requests fail.</summary>
        public static string Proxy;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;
        public static int FrameCount;

        /// <summary>Forgets every object, asset, scene and input: a fresh player.</summary>
        public static void Reset()
        {
            roots.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            tickers.Clear();
            resources.Clear();
            scenes.Clear();
            WWW.pending.Clear();
            pendingScene = null;
            QuitRequested = false;
            FrameCount = 0;
            Time.time = 0;
            Input.Clear();
            Screen.orientation = ScreenOrientation.Portrait;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }

        public static void RegisterScene(string sceneName, Action build) { scenes[sceneName] = build; }

        /// <summary>Registers an asset under a Resources path; a GameObject becomes a prefab, out of the scene.</summary>
        public static void RegisterResource(string path, Object asset)
        {
            if (asset is GameObject g) MakeAsset(g);
            resources[path] = asset;
        }

        /// <summary>Takes a GameObject out of the scene: it gets no messages, as a prefab.</summary>
        public static GameObject MakeAsset(GameObject g)
        {
            g.inScene = false;
            roots.Remove(g);
            return g;
        }

        internal static void RequestScene(string sceneName) { pendingScene = sceneName; }

        /// <summary>Replaces the scene: its builder runs whole, then Awake and OnEnable for the active objects.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!scenes.TryGetValue(sceneName, out Action build)) throw new ArgumentException("Scene '" + sceneName + "' is not registered");
            foreach (GameObject root in roots.ToList()) DestroyNow(root);
            roots.Clear();
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (GameObject root in roots.ToList()) Activate(root);
        }

        /// <summary>Requests started and not yet finished.</summary>
        public static int InFlight { get { return WWW.pending.Count; } }

        /// <summary>One frame of 0.02 s: network, Start, Update, coroutines, invokes, LateUpdate, OnGUI, destroys.</summary>
        public static void Frame()
        {
            // Unlike Unity, this frame has no FixedUpdate or physics step.
            inFrame = true;
            WWW.FinishPending();
            foreach (MonoBehaviour b in Behaviours()) StartIfNeeded(b);
            foreach (MonoBehaviour b in Behaviours()) { StartIfNeeded(b); if (b.isActiveAndEnabled) Send(b, "Update"); }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || co.frame == FrameCount || !Ready(co)) continue;
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Invocation inv in invokes.Where(i => i.at <= Time.time + 1e-4f).ToList())
            {
                if (inv.rate > 0) inv.at += inv.rate;
                else invokes.Remove(inv);
                if (inv.owner) Send(inv.owner, inv.method);
                else invokes.Remove(inv);
            }
            foreach (Func<bool> ticker in tickers.ToList())
                if (!ticker()) tickers.Remove(ticker);
            foreach (MonoBehaviour b in Behaviours()) if (b.isActiveAndEnabled && b.started) Send(b, "LateUpdate");
            // Unity calls OnGUI several times a frame, a Layout pass and then one per event; here
            // each behaviour gets one call with the fed event or Repaint.
            Event.current = Input.guiEvent ?? new Event { type = EventType.Repaint };
            foreach (MonoBehaviour b in Behaviours()) if (b.isActiveAndEnabled && b.started) Send(b, "OnGUI");
            Event.current = null;
            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            if (pendingScene != null)
            {
                string next = pendingScene;
                pendingScene = null;
                LoadScene(next);
            }
            Input.Clear();
            inFrame = false;
            FrameCount++;
            Time.time += Time.deltaTime;
        }

        /// <summary>Every object of the scene, roots first, depth first.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            return roots.ToList().SelectMany(Subtree);
        }

        public static IEnumerable<GameObject> Subtree(GameObject g)
        {
            yield return g;
            foreach (Transform c in g.tf.children.ToList())
                foreach (GameObject d in Subtree(c.go)) yield return d;
        }

        /// <summary>Calls a method of a component by name, as the engine sends a message.</summary>
        internal static void Send(Component c, string message)
        {
            var key = (c.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == 0);
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                m.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + c.GetType().Name + "." + message + ")");
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());
        }

        static void StartIfNeeded(MonoBehaviour b)
        {
            if (b.started || !b.isActiveAndEnabled || b.destroyed) return;
            b.started = true;
            Send(b, "Start");
        }

        internal static List<MonoBehaviour> ActiveBehaviours(GameObject g)
        {
            return Subtree(g).Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        }

        /// <summary>Sends OnDisable to the behaviours that stopped being active and Awake/OnEnable to the new ones.</summary>
        internal static void Refresh(GameObject g, List<MonoBehaviour> before)
        {
            if (building) return;
            var after = ActiveBehaviours(g);
            foreach (MonoBehaviour b in before.Except(after))
            {
                // Coroutines stop here when a behaviour is merely disabled too; Unity stops them
                // only when its GameObject goes inactive or it is destroyed.
                coroutines.RemoveAll(c => c.owner == b);
                if (b.onEnableSent && !b.isActiveAndEnabled)
                {
                    b.onEnableSent = false;
                    Send(b, "OnDisable");
                }
            }
            foreach (MonoBehaviour b in after.Except(before)) Wake(b);
        }

        internal static void Activate(GameObject g) { Refresh(g, new List<MonoBehaviour>()); }

        internal static void Wake(MonoBehaviour b)
        {
            if (b == null || !b.isActiveAndEnabled) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (!b.onEnableSent && b.isActiveAndEnabled)
            {
                b.onEnableSent = true;
                Send(b, "OnEnable");
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                // Unity also sends OnDestroy to destroyed behaviours; this stub sends only
                // OnDisable.
                foreach (MonoBehaviour b in ActiveBehaviours(g))
                    if (b.onEnableSent) { b.onEnableSent = false; Send(b, "OnDisable"); }
                foreach (GameObject d in Subtree(g).ToList())
                {
                    foreach (Component c in d.components) c.destroyed = true;
                    d.destroyed = true;
                }
                if (g.tf.parentTf != null) g.tf.parentTf.children.Remove(g.tf);
                else roots.Remove(g);
            }
            else if (o is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b && b.onEnableSent) { b.onEnableSent = false; Send(b, "OnDisable"); }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
            coroutines.RemoveAll(co => !co.owner);
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waitFor)
            {
                case WaitForSeconds _: return Time.time >= co.resumeAt - 1e-4f;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case Coroutine c: return c.done;
                default: return true;
            }
        }

        /// <summary>Runs a coroutine to its next yield.</summary>
        internal static void Step(Coroutine co)
        {
            co.frame = inFrame ? FrameCount : -1;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack[co.stack.Count - 1];
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.Log(e.GetType().Name + ": " + e.Message + " (coroutine of " + co.owner.GetType().Name + ")");
                    co.done = true;
                    return;
                }
                if (!more)
                {
                    co.stack.RemoveAt(co.stack.Count - 1);
                    continue;
                }
                co.waitFor = top.Current;
                if (top.Current is IEnumerator inner)
                {
                    co.stack.Add(inner);
                    continue;
                }
                if (top.Current is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
            co.done = true;
        }

        internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = CloneTree(source, map);
            foreach (GameObject d in Subtree(source)) CopyFields(d, map);
            return clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name) { self = source.self };
            roots.Remove(clone);
            map[source] = clone;
            map[source.tf] = clone.tf;
            clone.tf.localPosition = source.tf.localPosition;
            clone.tf.localRotation = source.tf.localRotation;
            clone.tf.localScale = source.tf.localScale;
            clone.tf.sizeDelta = source.tf.sizeDelta;
            clone.tf.pivot = source.tf.pivot;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = clone;
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.tf.children)
            {
                GameObject cc = CloneTree(child.go, map);
                cc.tf.parentTf = clone.tf;
                clone.tf.children.Add(cc.tf);
            }
            return clone;
        }

        static void CopyFields(GameObject source, Dictionary<Object, Object> map)
        {
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)map[c];
                if (c is Behaviour be) ((Behaviour)copy).isEnabled = be.enabled;
                // Every instance field is copied, private and non-serialized ones included, where
                // Unity's Instantiate copies only serialized fields.
                for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, Remap(f.GetValue(c), map));
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                // Only arrays of Objects are remapped to their clones; a List field stays shared
                // with the original, whereas Unity copies serialized lists and remaps their
                // references.
                case Array a when typeof(Object).IsAssignableFrom(a.GetType().GetElementType()):
                    var copy = (Array)a.Clone();
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                    return copy;
                // Each UnityEvent field gets a fresh, empty event, so no listener carries over;
                // Unity keeps an event's persistent listeners.
                case Events.UnityEventBase e: return Activator.CreateInstance(e.GetType());
                default: return value;
            }
        }
    }
}

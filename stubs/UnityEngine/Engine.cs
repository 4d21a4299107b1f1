/*
 * Stand-in for the engine's player loop, driven by the host: it wakes and starts behaviours, runs
 * fixed steps with the 2D physics, mouse messages, updates, coroutines and tweens, and applies
 * Destroy at the end of each frame. Messages are found by name on a behaviour's type and its bases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static float fixedTime;
        static GameObject mouseTarget;
        internal static bool endOfFrame;

        public static int frameCount { get; private set; }

        /// <summary>Every object that is alive, in creation order (for the host's printing and lookups).</summary>
        public static IEnumerable<GameObject> liveObjects => objects.ToArray();

        /// <summary>Runs one frame of deltaTime real seconds.</summary>
        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.Advance(deltaTime);
            Action[] actions = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action action in actions)
                action();

            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.started && b.awoken && IsRunning(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }

            fixedTime += Time.deltaTime;
            // Fixed steps run for all of the accumulated time, with no upper bound. Unity differs:
            // it caps the time one frame may hand to fixed steps with Time.maximumDeltaTime. Here,
            // a 1-second frame with a 0.02 fixed step runs 50 steps.
            while (fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                foreach (MonoBehaviour b in Behaviours())
                {
                    if (b.started && IsRunning(b))
                        Send(b, "FixedUpdate");
                }
                Physics2D.Step(Time.fixedDeltaTime);
            }

            SendMouse();

            // This stub sends no LateUpdate after Update, and no OnEnable or OnDisable anywhere in
            // the loop. Unity sends all three.
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && IsRunning(b))
                    Send(b, "Update");
            }

            StepCoroutines();
            DG.Tweening.DOTween.Step(Time.deltaTime, Time.unscaledDeltaTime);
            endOfFrame = true;
            StepCoroutines();
            endOfFrame = false;

            Object[] doomed = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (Object obj in doomed)
                DestroyNow(obj);
            Input.EndFrame();
        }

        /// <summary>Runs an action at the start of the next frame.</summary>
        public static void Later(Action action) => nextFrame.Add(action);

        static List<MonoBehaviour> Behaviours()
        {
            var result = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour b)
                        result.Add(b);
                }
            }
            return result;
        }

        internal static bool IsRunning(Behaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        internal static MethodInfo FindMessage(Type type, string name, int parameters)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameters)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            messages[(type, name)] = found;
            return found;
        }

        internal static bool HasMessage(GameObject go, string name)
        {
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour && FindMessage(c.GetType(), name, 0) != null)
                    return true;
            }
            return false;
        }

        internal static void Send(Component target, string name, params object[] args)
        {
            MethodInfo method = FindMessage(target.GetType(), name, args.Length);
            if (method != null)
                Call(() => method.Invoke(target, args.Length == 0 ? null : args));
        }

        /// <summary>Sends a message to every running behaviour of an object.</summary>
        internal static void SendToObject(GameObject go, string name, params object[] args)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && IsRunning(b))
                    Send(b, name, args);
            }
        }

        /// <summary>Runs game code; an exception is printed and the frame goes on, as in the engine.</summary>
        internal static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
                Console.Error.WriteLine(e);
            }
        }

        internal static void Awaken(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go.components.ToArray())
                Awaken(c);
            foreach (Transform child in go.transform)
                Awaken(child.gameObject);
        }

        internal static void Awaken(Component c)
        {
            if (c.awoken || c.destroyed)
                return;
            c.awoken = true;
            if (c is MonoBehaviour)
                Send(c, "Awake");
        }

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            co.Advance();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == (object)owner)
                    co.done = true;
            }
        }

        static void StepCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                // A coroutine ends here once its owner's enabled flag is false. In Unity,
                // disabling a behaviour leaves its coroutines running, and only deactivating or
                // destroying its object stops them.
                if (!co.done && !IsRunning(co.owner))
                    co.done = true;
                if (!co.done && co.Ready())
                    co.Advance();
            }
            coroutines.RemoveAll(co => co.done);
        }

        #endregion

        #region Instantiate and Destroy

        internal static Object Instantiate(Object original)
        {
            if (original is Component component)
            {
                GameObject copy = (GameObject)Instantiate(component.gameObject);
                int index = component.gameObject.components.IndexOf(component);
                return copy.components[index];
            }
            var source = (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject clone = Copy(source, null, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component from)
                    CopyFields(from, (Component)pair.Value, map);
            }
            clone.name = source.name + "(Clone)";
            clone.SetActive(source.activeSelf);
            Awaken(clone);
            return clone;
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.SetActive(false);
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c != source.transform)
                    map[c] = copy.Attach(c.GetType());
            }
            copy.transform.SetParent(parent, false);
            foreach (Transform child in source.transform)
                Copy(child.gameObject, copy.transform, map).SetActive(child.gameObject.activeSelf);
            return copy;
        }

        /// <summary>
        /// Copies what the engine would serialise: every field of the stand-ins' own components, and
        /// the public or [SerializeField] fields of the game's, leaving delegates and plain classes.
        /// References into the copied hierarchy point at the copies.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool own = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    if (!own && !f.IsPublic && !f.IsDefined(typeof(SerializeField)))
                        continue;
                    object value = f.GetValue(from);
                    if (value == null || value is string || f.FieldType.IsValueType)
                        f.SetValue(to, value);
                    else if (value is Object obj)
                        f.SetValue(to, map.TryGetValue(obj, out Object mapped) ? mapped : obj);
                    else if (value is Events.UnityEvent e)
                        f.SetValue(to, e.Copy(map));
                    else if (value is IList list && IsCopiedList(f.FieldType))
                        f.SetValue(to, CopyList(list, map));
                }
            }
        }

        static bool IsCopiedList(Type type)
        {
            Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            return element != null && (element.IsValueType || element == typeof(string) || typeof(Object).IsAssignableFrom(element));
        }

        static IList CopyList(IList list, Dictionary<Object, Object> map)
        {
            IList copy = list is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(list.GetType(), list);
            for (int i = 0; i < copy.Count; i++)
            {
                if (copy[i] is Object obj && map.TryGetValue(obj, out Object mapped))
                    copy[i] = mapped;
            }
            return copy;
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
                return;
            if (immediate)
                DestroyNow(obj);
            else if (!destroyQueue.Contains(obj))
                destroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform)
                    DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray())
                    DestroyComponent(c);
                go.transform.SetParent(null, false);
                objects.Remove(go);
                go.destroyed = true;
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed)
                return;
            if (c is MonoBehaviour b)
            {
                if (b.awoken)
                    Send(b, "OnDestroy");
                StopCoroutines(b);
            }
            c.destroyed = true;
        }

        /// <summary>Destroys every root object that is not kept across scene loads.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.keptOnLoad && !go.asset)
                    DestroyNow(go);
            }
        }

        /// <summary>Ends everything: every object is destroyed, and the loop starts again from nothing.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                    DestroyNow(go);
            }
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            nextFrame.Clear();
            mouseTarget = null;
            Physics2D.Reset();
            DG.Tweening.DOTween.Clear();
        }

        /// <summary>Takes an object out of the scene as a prefab: it is never woken or updated, only copied.</summary>
        public static void MakeAsset(GameObject go)
        {
            go.asset = true;
            go.keptOnLoad = true;
        }

        #endregion

        #region Mouse

        /// <summary>
        /// Only OnMouseDown and OnMouseUp for the left button are sent here. Unity also sends
        /// OnMouseDrag, OnMouseEnter, OnMouseExit, OnMouseOver and OnMouseUpAsButton.
        /// </summary>
        static void SendMouse()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Camera camera = Camera.main;
                mouseTarget = camera == null ? null : Physics2D.ObjectUnder(camera.ScreenToWorldPoint(Input.mousePosition), "OnMouseDown");
                if (mouseTarget != null)
                    SendToObject(mouseTarget, "OnMouseDown");
            }
            if (Input.GetMouseButtonUp(0) && mouseTarget != null)
            {
                GameObject target = mouseTarget;
                mouseTarget = null;
                if (!target.destroyed)
                    SendToObject(target, "OnMouseUp");
            }
        }

        #endregion
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        object waitFor;
        int readyFrame;
        float readyTime;

        internal void Advance()
        {
            bool more = false;
            Engine.Call(() => more = routine.MoveNext());
            if (!more)
            {
                done = true;
                return;
            }
            waitFor = routine.Current;
            readyFrame = Engine.frameCount + 1;
            if (waitFor is WaitForEndOfFrame && !Engine.endOfFrame)
                readyFrame = Engine.frameCount;
            else if (waitFor is WaitForSeconds seconds)
                readyTime = Time.time + seconds.seconds;
            else if (waitFor is IEnumerator nested)
                waitFor = Engine.StartCoroutine(owner, nested);
        }

        internal bool Ready()
        {
            switch (waitFor)
            {
                case WaitForEndOfFrame _:
                    return Engine.endOfFrame && Engine.frameCount >= readyFrame;
                case WaitForSecondsRealtime w:
                    return !Engine.endOfFrame && Time.unscaledTime >= w.until;
                case WaitForSeconds _:
                    return !Engine.endOfFrame && Time.time >= readyTime;
                case AsyncOperation op:
                    return !Engine.endOfFrame && op.isDone;
                case WWW www:
                    return !Engine.endOfFrame && www.isDone;
                case Coroutine co:
                    return !Engine.endOfFrame && co.done;
                default:
                    return !Engine.endOfFrame && Engine.frameCount >= readyFrame;
            }
        }
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float until;

        public WaitForSecondsRealtime(float time)
        {
            until = Time.unscaledTime + time;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress is only ever 0 or 1 in this stub. In Unity it rises through fractional values
        /// while the operation runs.
        /// </summary>
        public float progress => isDone ? 1 : 0;
    }
}

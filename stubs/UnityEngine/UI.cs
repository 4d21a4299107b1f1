/*
 * Stand-in for the engine's UI, events, event system and scene manager. UI components hold what
 * the game sets; a Button runs its onClick listeners when the host clicks it. The event system is
 * absent (current is null), as on a device with no UI raycaster. Scene loads destroy the scene's
 * root objects and hand the name to the host, which builds the scene.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        readonly List<(Object target, string method)> persistent = new List<(Object, string)>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        /// <summary>For the host: a call that copies go with the object, as one set up in a scene.</summary>
        public void AddPersistentListener(Object target, string method) => persistent.Add((target, method));

        public void Invoke()
        {
            foreach (var (target, method) in persistent.ToArray())
            {
                if (target)
                    Engine.Call(() => target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes).Invoke(target, null));
            }
            foreach (UnityAction call in listeners.ToArray())
                Engine.Call(() => call());
        }

        internal UnityEvent Copy(Dictionary<Object, Object> map)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType());
            foreach (var (target, method) in persistent)
                copy.persistent.Add((map.TryGetValue(target, out Object mapped) ? mapped : target, method));
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        protected virtual void OnDestroy()
        {
        }
    }

    public class CanvasScaler : Component
    {
        public float matchWidthOrHeight;
    }

    public class CanvasRenderer : Component
    {
        public Material material { get; private set; }
        public Mesh mesh { get; private set; }

        public void SetMaterial(Material material, Texture texture) => this.material = material;

        public void SetMesh(Mesh mesh) => this.mesh = mesh;
    }
}

namespace UnityEngine
{
    public class Texture : Object
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> results)
        {
        }
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single, Additive
    }

    public static class SceneManager
    {
        /// <summary>For the host: builds the named scene's objects.</summary>
        public static Action<string> builder;

        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
                Engine.UnloadScene();
            builder?.Invoke(name);
        }

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var operation = new AsyncOperation();
            Engine.Later(() =>
            {
                LoadScene(name, mode);
                operation.isDone = true;
            });
            return operation;
        }
    }
}

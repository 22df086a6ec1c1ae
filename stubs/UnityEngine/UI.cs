// Plain stand-in for the Unity engine's UI, events and scene modules (not the engine): UnityEvent,
// pointer events, the uGUI controls as state holders whose setters raise their change events,
// a SceneManager that records what it is asked to load, and an immediate-mode GUI whose controls
// answer the mouse.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>Immediate-mode controls drawn in OnGUI, in screen points from the top left.</summary>
    public static class GUI
    {
        /// <summary>
        /// A release inside the rectangle counts even if the press began elsewhere, whereas Unity
        /// needs the press and the release both on the control.
        /// </summary>
        static bool Clicked(Rect position) =>
            Input.GetMouseButtonUp(0) && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));

        public static bool Button(Rect position, string text) => Clicked(position);

        public static bool Toggle(Rect position, bool value, string text) => Clicked(position) ? !value : value;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Listeners added at run time; a copy made by Instantiate starts without them.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();
        public void RemoveAllListeners() => listeners.Clear();
        protected void Add(Delegate d) => listeners.Add(d);
        protected void Remove(Delegate d) => listeners.Remove(d);
        protected IEnumerable<T> Each<T>() where T : Delegate => listeners.OfType<T>().ToList();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (var l in Each<UnityAction>()) l(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (var l in Each<UnityAction<T0>>()) l(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
        public int pointerId { get; set; }
        public Camera pressEventCamera { get; set; }
    }

    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float fill = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>
        /// Any pointer button counts here, and only the control's own interactable flag, whereas
        /// Unity reacts to the left button only and also honours parent canvas groups that block
        /// interaction.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
    }

    /// <summary>Holds a value between its limits; a change raises onValueChanged.</summary>
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float current;
        /// <summary>
        /// Changing a limit leaves the current value as it is, whereas Unity clamps the value again
        /// to the new range.
        /// </summary>
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float value
        {
            get => current;
            set
            {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        float current;
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        public float value
        {
            get => current;
            set { var v = Mathf.Clamp01(value); if (v == current) return; current = v; onValueChanged.Invoke(v); }
        }
    }

    /// <summary>A drag moves the content by the pointer's delta along the allowed axes.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content == null) return;
            var d = eventData.delta;
            content.anchoredPosition += new Vector2(horizontal ? d.x : 0f, vertical ? d.y : 0f);
        }
    }

    /// <summary>Picks one of its options; a change raises onValueChanged.</summary>
    public class Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        [Serializable]
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }
        int current;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public int value
        {
            get => current;
            set
            {
                var v = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
        public void AddOptions(List<string> texts) => options.AddRange(texts.Select(t => new OptionData(t)));
        public void ClearOptions() { options.Clear(); current = 0; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutGroup : UIBehaviour { }
    public class HorizontalLayoutGroup : LayoutGroup { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    /// <summary>Records each load request in Host.SceneLoadRequests; an asynchronous load is done at the frame's end.</summary>
    public static class SceneManager
    {
        static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
        static Scene active = new Scene { name = "Main", buildIndex = 0 };

        public static Scene GetActiveScene() => active;
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Request(sceneBuildIndex.ToString(), new Scene { name = sceneBuildIndex.ToString(), buildIndex = sceneBuildIndex });
        public static AsyncOperation LoadSceneAsync(string sceneName) => Request(sceneName, new Scene { name = sceneName, buildIndex = -1 });

        static AsyncOperation Request(string what, Scene scene)
        {
            Host.SceneLoadRequests.Add(what);
            // The active scene switches at the request, whereas Unity changes it when the load
            // finishes; a scene loaded by index is named by its index here instead of by its name
            // in the build settings.
            active = scene;
            var op = new AsyncOperation();
            pending.Add(op);
            return op;
        }

        internal static void CompletePending()
        {
            foreach (var op in pending.ToList()) op.Complete();
            pending.Clear();
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Marker: the scripts only import this namespace.</summary>
    public static class ImportedNamespace { }
}

namespace UnityEngine.Purchasing
{
    /// <summary>Marker: the scripts only import this namespace.</summary>
    public static class ImportedNamespace { }
}

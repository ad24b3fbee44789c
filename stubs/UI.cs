// Stand-in for Unity's uGUI package (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events) and
// TextMeshPro, not Unity's code: written for this project from what src/ calls. Nothing is laid out or
// drawn; values, events and pointer events are real.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { calls.ToList().ForEach(call => call()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { calls.ToList().ForEach(call => call(arg0)); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic { }

    public class ContentSizeFitter : MonoBehaviour { }

    public class VerticalLayoutGroup : MonoBehaviour { }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // There is no interactable flag in this stub, so every left click on an enabled,
            // active button fires onClick; in Unity a button that is not interactable ignores the
            // click.
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : MonoBehaviour, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool value;
        public ToggleEvent onValueChanged = new ToggleEvent();
        /// <summary>Turning this toggle on turns the group's other toggles off.</summary>
        public ToggleGroup group;

        public bool isOn
        {
            get { return value; }
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    if (value && group != null)
                    {
                        Engine.Live().OfType<Toggle>().Where(t => t != this && t.group == group).ToList().ForEach(t => t.isOn = false);
                    }
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // In a group that doesn't allow switching off, a click leaves the toggle that is on as it is.
            if (eventData.button == PointerEventData.InputButton.Left && (!isOn || group == null || group.allowSwitchOff))
            {
                isOn = !isOn;
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public enum InputButton
        {
            Left,
            Right
        }

        public InputButton button;
    }

    public class EventSystem : MonoBehaviour
    {
        /// <summary>The object under the pointer, named by the player: it stands in for the raycasters.</summary>
        internal static GameObject pointerOver;
        GameObject entered;
        readonly GameObject[] pressed = new GameObject[2];

        public static EventSystem current { get; internal set; }
        public GameObject currentSelectedGameObject { get; private set; }

        void OnEnable() { current = this; }

        void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }

        /// <summary>
        /// Only an object with a RectTransform counts here; in Unity a physics raycaster on a
        /// camera can make a 3-D object count as well.
        /// </summary>
        public bool IsPointerOverGameObject() { return pointerOver != null && pointerOver.transform is RectTransform; }
        /// <summary>
        /// The pointerId is ignored, so all pointers share the one object named by the player;
        /// Unity answers for the given pointer only.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) { return IsPointerOverGameObject(); }

        /// <summary>Sends enter and exit as the pointer's object changes, and a click on a press and release over the same object.</summary>
        internal void Process()
        {
            GameObject over = pointerOver == null ? null : pointerOver;
            if (over != entered)
            {
                Execute<IPointerExitHandler>(entered, h => h.OnPointerExit(new PointerEventData()));
                Execute<IPointerEnterHandler>(over, h => h.OnPointerEnter(new PointerEventData()));
                entered = over;
            }
            ButtonControl[] buttons = { Mouse.current.leftButton, Mouse.current.rightButton };
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i].wasPressedThisFrame)
                {
                    pressed[i] = over;
                    currentSelectedGameObject = over;
                }
                if (buttons[i].wasReleasedThisFrame && over != null && over == pressed[i])
                {
                    PointerEventData data = new PointerEventData { button = (PointerEventData.InputButton)i };
                    Execute<IPointerClickHandler>(over, h => h.OnPointerClick(data));
                }
            }
        }

        static void Execute<T>(GameObject target, Action<T> send)
        {
            for (Transform t = target == null ? null : target.transform; t != null; t = t.parentT)
            {
                List<T> handlers = t.gameObject.components.Where(Engine.Runs).OfType<T>().ToList();
                if (handlers.Count > 0)
                {
                    handlers.ForEach(h => Engine.Guard(() => send(h)));
                    return;
                }
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text;
    }
}

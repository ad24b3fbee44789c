// Stand-in for Unity's Input System package (com.unity.inputsystem), not Unity's code: written for this
// project from what src/ calls. The player feeds the devices; each frame latches what it fed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.LowLevel;

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl
    {
        internal bool fed;
        internal bool wasReleasedThisFrame;

        public bool isPressed { get; internal set; }
        public bool wasPressedThisFrame { get; internal set; }

        internal void Latch()
        {
            wasPressedThisFrame = fed && !isPressed;
            wasReleasedThisFrame = !fed && isPressed;
            isPressed = fed;
        }
    }

    public class Vector2Control
    {
        internal Vector2 value;
        public Vector2 ReadValue() { return value; }
    }

    public class TouchControl
    {
        internal bool fed;
        internal Vector2 fedPosition;

        public bool isInProgress { get; internal set; }
        public Vector2Control position { get; } = new Vector2Control();
        public Vector2Control delta { get; } = new Vector2Control();

        internal void Latch()
        {
            delta.value = fed && isInProgress ? fedPosition - position.value : Vector2.zero;
            isInProgress = fed;
            position.value = fedPosition;
        }
    }
}

namespace UnityEngine.InputSystem.LowLevel
{
    public struct InputEventPtr { }
}

namespace UnityEngine.InputSystem
{
    public class InputDevice { }

    public class Pointer : InputDevice
    {
        /// <summary>
        /// The current pointer is always the mouse here, unlike Unity, which gives the pointer used
        /// last.
        /// </summary>
        public static Pointer current { get { return Mouse.current; } }
        public Vector2Control position { get; } = new Vector2Control();
    }

    public class Mouse : Pointer
    {
        internal Vector2 fedPosition;
        internal float fedScroll;

        public static new Mouse current { get; internal set; } = new Mouse();
        public ButtonControl leftButton { get; } = new ButtonControl();
        public ButtonControl rightButton { get; } = new ButtonControl();
        public Vector2Control delta { get; } = new Vector2Control();
        public Vector2Control scroll { get; } = new Vector2Control();

        internal void Latch()
        {
            delta.value = fedPosition - position.value;
            position.value = fedPosition;
            // Only vertical scroll is fed, so the wheel's x is always zero here, unlike Unity,
            // which also reports horizontal scrolling.
            scroll.value = new Vector2(0f, fedScroll);
            fedScroll = 0f;
            leftButton.Latch();
            rightButton.Latch();
        }

        internal void EndFrame()
        {
            delta.value = Vector2.zero;
            scroll.value = Vector2.zero;
        }
    }

    public class Touchscreen : Pointer
    {
        public static new Touchscreen current { get; internal set; } = new Touchscreen();
        public TouchControl[] touches { get; } = Enumerable.Range(0, 10).Select(i => new TouchControl()).ToArray();

        internal void EndFrame()
        {
            foreach (TouchControl touch in touches)
            {
                touch.delta.value = Vector2.zero;
            }
        }
    }

    public class InputAction
    {
        public bool enabled { get; private set; }
        public void Enable() { enabled = true; }
        public void Disable() { enabled = false; }
        /// <summary>
        /// The value is always the mouse delta here, whatever the action's bindings, unlike Unity,
        /// which reads its bound controls.
        /// </summary>
        internal Vector2 value { get { return Mouse.current.delta.ReadValue(); } }
    }

    /// <summary>An asset: copies of a prefab share it, and so share its action.</summary>
    public class InputActionReference : ScriptableObject
    {
        readonly InputAction action = new InputAction();
        public InputAction ToInputAction() { return action; }
    }

    public static class InputSystem
    {
        internal static readonly List<InputDevice> fedEvents = new List<InputDevice>();

        public static event Action<InputEventPtr, InputDevice> onEvent;

        internal static void Reset()
        {
            Mouse.current = new Mouse();
            Touchscreen.current = new Touchscreen();
            fedEvents.Clear();
            onEvent = null;
        }

        /// <summary>The frame's first step: the devices take what was fed, and each fed input is an event.</summary>
        internal static void Latch()
        {
            Mouse.current.Latch();
            foreach (TouchControl touch in Touchscreen.current.touches)
            {
                touch.Latch();
            }
            foreach (InputDevice device in fedEvents.ToList())
            {
                Engine.Guard(() => onEvent?.Invoke(new InputEventPtr(), device));
            }
            fedEvents.Clear();
        }

        internal static void EndFrame()
        {
            Mouse.current.EndFrame();
            Touchscreen.current.EndFrame();
        }
    }
}

namespace UnityEngine.InputSystem.EnhancedTouch
{
    public static class EnhancedTouchSupport
    {
        /// <summary>
        /// Enabling does nothing here and activeTouches works without it, unlike Unity, which
        /// throws when it is not enabled.
        /// </summary>
        public static void Enable() { }
    }

    public struct Touch
    {
        public int touchId { get; internal set; }
        public Vector2 screenPosition { get; internal set; }
        public Vector2 delta { get; internal set; }

        /// <summary>The touches in progress, by finger.</summary>
        public static IReadOnlyList<Touch> activeTouches
        {
            get
            {
                TouchControl[] touches = Touchscreen.current.touches;
                return Enumerable.Range(0, touches.Length).Where(i => touches[i].isInProgress)
                    .Select(i => new Touch { touchId = i, screenPosition = touches[i].position.ReadValue(), delta = touches[i].delta.ReadValue() }).ToList();
            }
        }
    }
}

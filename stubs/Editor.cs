// Stand-in for Unity's IMGUI (GUI, GUILayout) and the editor (UnityEditor), not Unity's code: written for
// this project from what src/ calls. Nothing is drawn: a control returns its value, or what the player's
// `gui` command holds for its label in this GUI pass.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum FontStyle
    {
        Normal,
        Bold
    }

    public enum TextAnchor
    {
        UpperLeft
    }

    public class RectOffset
    {
        /// <summary>
        /// All four offsets are ignored here, unlike Unity, which stores left, right, top and
        /// bottom.
        /// </summary>
        public RectOffset(int left, int right, int top, int bottom) { }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        /// <summary>
        /// Nothing is copied from the other style here, unlike Unity, which copies its settings.
        /// </summary>
        public GUIStyle(GUIStyle other) { }

        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public RectOffset padding;
        public GUIStyleState normal = new GUIStyleState();

        /// <summary>
        /// A style name gives a new blank style here, unlike Unity, which looks the name up in the
        /// current skin.
        /// </summary>
        public static implicit operator GUIStyle(string styleName) { return new GUIStyle(); }
    }

    public class GUISkin
    {
        public GUIStyle box = new GUIStyle();
        public GUIStyle button = new GUIStyle();
        public GUIStyle toggle = new GUIStyle();
    }

    public class GUIContent
    {
        public string text;
        /// <summary>
        /// The tooltip is dropped here, unlike Unity, which keeps it.
        /// </summary>
        public GUIContent(string text, string tooltip) { this.text = text; }
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        /// <summary>The player's `gui` inputs, waiting for the next GUI pass: label, which of that label (1 = first), value.</summary>
        internal static readonly List<(string label, int index, string value)> inputs = new List<(string, int, string)>();
        static readonly Dictionary<string, int> seen = new Dictionary<string, int>();

        public static Color color = Color.white;
        public static bool changed;
        public static GUISkin skin = new GUISkin();

        public static void DrawTexture(Rect position, Texture2D image) { }
        public static void Box(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }

        internal static void BeginPass()
        {
            changed = false;
            seen.Clear();
        }

        internal static void EndPass()
        {
            foreach ((string label, int index, string _) in inputs)
            {
                Console.WriteLine("error: no GUI control '" + label + "' #" + index + " in this GUI pass");
            }
            inputs.Clear();
        }

        /// <summary>Counts a control with this label; true with the player's value when an input is held for it.</summary>
        static bool Input(string label, out string value)
        {
            seen[label] = seen.TryGetValue(label, out int count) ? count + 1 : 1;
            int found = inputs.FindIndex(i => i.label == label && i.index == seen[label]);
            value = found < 0 ? null : inputs[found].value;
            if (found >= 0)
            {
                inputs.RemoveAt(found);
            }
            return found >= 0;
        }

        static T Changed<T>(T before, T after)
        {
            changed |= !Equals(before, after);
            return after;
        }

        internal static bool Button(string label) { return Input(label, out _); }

        internal static bool Toggle(bool value, string label)
        {
            return Input(label, out string input) ? Changed(value, input == null ? !value : bool.Parse(input)) : value;
        }

        internal static float Slider(float value, string label, float min, float max)
        {
            return Input(label, out string input) ? Changed(value, Mathf.Clamp(float.Parse(input, CultureInfo.InvariantCulture), min, max)) : value;
        }

        internal static Vector3 Vector3Field(Vector3 value, string label)
        {
            if (!Input(label, out string input))
            {
                return value;
            }
            float[] v = input.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return Changed(value, new Vector3(v[0], v[1], v[2]));
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.Button(content.text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Button(text); }
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Toggle(value, text); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { }
}

namespace UnityEditor
{
    public enum MessageType
    {
        Info,
        Warning
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CustomEditor : Attribute
    {
        internal readonly Type inspectedType;
        public CustomEditor(Type inspectedType) { this.inspectedType = inspectedType; }
    }

    public class Editor : ScriptableObject
    {
        public UnityEngine.Object target;
        public virtual void OnInspectorGUI() { }
    }

    public static class EditorGUILayout
    {
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void HelpBox(string message, MessageType type) { }
        public static bool Foldout(bool foldout, string content, GUIStyle style) { return GUI.Toggle(foldout, content); }
        public static bool ToggleLeft(string label, bool value) { return GUI.Toggle(value, label); }
        public static bool ToggleLeft(GUIContent label, bool value) { return GUI.Toggle(value, label.text); }
        public static float Slider(string label, float value, float leftValue, float rightValue) { return GUI.Slider(value, label, leftValue, rightValue); }
        public static float Slider(GUIContent label, float value, float leftValue, float rightValue) { return GUI.Slider(value, label.text, leftValue, rightValue); }
        public static Vector3 Vector3Field(string label, Vector3 value) { return GUI.Vector3Field(value, label); }
    }

    public static class EditorUtility
    {
        /// <summary>
        /// Marking an object dirty does nothing here.
        /// </summary>
        public static void SetDirty(UnityEngine.Object target) { }
    }

    public static class Handles
    {
        public static void BeginGUI() { }
        public static void EndGUI() { }
    }
}

namespace UnityEditor.SceneManagement
{
    public static class EditorSceneManager
    {
        /// <summary>
        /// A default Scene is returned here, not the open scene as in Unity.
        /// </summary>
        public static Scene GetActiveScene() { return new Scene(); }
        public static bool MarkSceneDirty(Scene scene) { return true; }
        /// <summary>
        /// Nothing is saved here, yet true is returned.
        /// </summary>
        public static bool SaveOpenScenes() { return true; }
    }
}

// Stand-in for Unity's immediate-mode GUI (GUI.skin, GUILayout) and UnityEngine.UI.InputField: nothing is drawn,
// no button is ever pressed; the values are held.
namespace UnityEngine
{
    public class GUIStyleState { public Color textColor = Color.black; }
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public string name = "";
        public static implicit operator GUIStyle(string name) => new GUIStyle { name = name };
    }
    public class GUISkin : Object { public GUIStyle label = new GUIStyle(); }
    public sealed class GUILayoutOption { }
    public static class GUI { public static GUISkin skin = new GUISkin(); }
    public static class GUILayout
    {
        public static GUILayoutOption Width(float w) => new GUILayoutOption();
        public static GUILayoutOption Height(float h) => new GUILayoutOption();
        public static void Space(float pixels) { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        /// <summary>
        /// Always false here, where Unity returns true in the frame the button is clicked.
        /// </summary>
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => false;
    }
}

namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour { public string text = ""; }
}

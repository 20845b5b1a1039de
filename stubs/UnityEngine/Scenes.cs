// Stand-in for the Unity engine, which can't be had on these machines: scenes, user interface and text.
using System.Linq;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    // Every scene holds the same layout: loading one makes it active and keeps the objects.
    public static class SceneManager
    {
        static Scene activeScene;

        /// <summary>
        /// The name changes at once, while Unity switches scenes only in a later frame.
        /// </summary>
        public static void LoadScene(string sceneName) => activeScene.name = sceneName;
        public static Scene GetActiveScene() => activeScene;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public RectTransform rectTransform => GetComponent<RectTransform>();
    }

    public class Button : Component
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            event System.Action listeners;

            public void AddListener(System.Action call) => listeners += call;
            public void RemoveAllListeners() => listeners = null;
            public void Invoke() => listeners?.Invoke();
        }
    }
}

namespace UnityEngine.Diagnostics
{
    // Empty: only there so that the scripts' using resolves.
    public static class Utils
    {
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text;
        public Color color = Color.white;

        public void SetText(string sourceText) => text = sourceText;

        // Measured from the string: its widest line and its line count.
        public Vector2 GetPreferredValues(string text)
        {
            string[] lines = text.Split('\n');
            return new Vector2(lines.Max(line => line.Length), lines.Length);
        }
    }
}

/*
 * Builds the scene and prefab objects the way the editor would lay them out: GameObjects under a
 * parent with the game's components, UI elements with their placeholder graphics.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Ui
    {
        public static GameObject Object(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Object(name, parent).AddComponent<T>();
        }

        public static Canvas Canvas(string name, Transform parent = null)
        {
            GameObject go = Object(name, parent, typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
            return go.GetComponent<Canvas>();
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            Text t = Object(name, parent, typeof(RectTransform)).AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Button Button(string name, Transform parent, string label = null)
        {
            GameObject go = Object(name, parent, typeof(RectTransform), typeof(Image));
            Button b = go.AddComponent<Button>();
            b.image = go.GetComponent<Image>();
            if (label != null) Text("Text", go.transform, label);
            return b;
        }
    }

    /// <summary>Blank placeholder fonts (the art is not part of the scripts).</summary>
    public static class Fonts
    {
        public static readonly Font Default = new Font("Default Font");
        public static readonly Font Chinese = new Font("Chinese Font");
    }
}

/*
 * Builds the scene and prefab objects the way the editor would lay them out: GameObjects under a
 * parent with the game's components, UI elements with their placeholder graphics.
 */
using System;
using System.Reflection;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.Events;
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

        /// <summary>A UI element: a RectTransform with the given components.</summary>
        public static T Element<T>(string name, Transform parent) where T : Component
        {
            return Object(name, parent, typeof(RectTransform)).AddComponent<T>();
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

        /// <summary>A button whose onClick calls the handler, as the inspector binds a method to it.</summary>
        public static Button Button(string name, Transform parent, UnityAction onClick)
        {
            Button b = Button(name, parent);
            b.onClick.AddListener(onClick);
            return b;
        }

        /// <summary>A button that opens a panel or popup, goes back or closes popups through the panel manager.</summary>
        public static GuiButton GuiButton(string name, Transform parent, GuiButton.SpecialFunction function, string id = null)
        {
            GuiButton b = Button(name, parent).gameObject.AddComponent<GuiButton>();
            b.specialFunction = function;
            b.panel.id = function == ALLETOR.GuiManager.GuiButton.SpecialFunction.OpenPanel ? id : "";
            b.popup.id = function == ALLETOR.GuiManager.GuiButton.SpecialFunction.OpenPopup ? id : "";
            return b;
        }

        public static GuiButton Back(Transform parent)
        {
            return GuiButton("Back", parent, ALLETOR.GuiManager.GuiButton.SpecialFunction.OpenPreviousPanel);
        }

        public static GuiButton Close(Transform parent, string name = "Close")
        {
            return GuiButton(name, parent, ALLETOR.GuiManager.GuiButton.SpecialFunction.ClosePopup);
        }

        /// <summary>Fills a serialized field by its name (private ones too), as the inspector does.</summary>
        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>
        /// A panel or popup of the manager on root, named by its id (an id with a slash is a panel
        /// inside a folder object), inactive until the manager opens it. Its Animator is the stand-in
        /// that plays its "Open" and "Close" states.
        /// </summary>
        public static T Panel<T>(Transform root, string id, PanelType type = PanelType.NormalPanel) where T : GuiAnimatorControlledByPanel
        {
            string[] path = id.Split('/');
            Transform parent = root;
            for (int i = 0; i < path.Length - 1; i++)
            {
                parent = parent.Find(path[i]) ?? Object(path[i], parent, typeof(RectTransform)).transform;
            }
            T panel = Element<T>(path[path.Length - 1], parent);
            panel.type = type;
            panel.animator = panel.GetComponent<Animator>();
            panel.gameObject.SetActive(false);
            return panel;
        }

        public static Image Image(string name, Transform parent)
        {
            return Element<Image>(name, parent);
        }

        /// <summary>A plain stand-in for an animated object (its clips are art, not scripts).</summary>
        public static Animator Animator(string name, Transform parent)
        {
            return Image(name, parent).gameObject.AddComponent<Animator>();
        }

        public static ParticleSystem Particles(string name, Transform parent)
        {
            return Add<ParticleSystem>(name, parent);
        }

        /// <summary>A mesh with its own placeholder material in the given colour.</summary>
        public static MeshRenderer Model(string name, Transform parent, Color color)
        {
            MeshRenderer renderer = Object(name, parent, typeof(MeshFilter)).AddComponent<MeshRenderer>();
            renderer.sharedMaterial = new Material(Shader.Find("Standard")) { color = color };
            return renderer;
        }

        /// <summary>A silent placeholder clip of the given length.</summary>
        public static AudioClip Clip(string name, float seconds)
        {
            const int frequency = 1000;
            return AudioClip.Create(name, (int)(seconds * frequency), 1, frequency, false);
        }
    }

    /// <summary>Blank placeholder fonts (the art is not part of the scripts).</summary>
    public static class Fonts
    {
        public static readonly Font Default = new Font("Default Font");
        public static readonly Font Chinese = new Font("Chinese Font");
    }
}

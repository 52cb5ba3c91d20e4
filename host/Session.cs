/*
 * The Unity player's part: the build's scene list with each scene's contents, the Resources
 * prefabs, the frame loop, and the typed commands (wait, frames, tap, hold, release, key, click,
 * type, choose, show, quit). It holds no game logic: the game's own classes do all the work.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Drives the game without a window. The constructor registers the seven scenes by build index,
    /// Start loads one of them, and Execute turns each script line into input or a query. Every
    /// input command advances at least one frame, so the game sees a press and its release in
    /// different frames.
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Set by the quit command, or when a frame finds Application.quitRequested; once set,
        /// Frames runs nothing more.
        /// </summary>
        public bool Ended { get; private set; }

        /// <summary>The control held down by `hold NAME`, until `release`.</summary>
        private IPointerUpHandler heldControl;

        public Session()
        {
            Engine.Reset();
            Prefabs.Register();
            // Scene 0 is registered by a literal index, while every other scene takes its index
            // from the Scenes enum.
            SceneManager.RegisterScene(0, "Splash", SplashScene.Build);
            SceneManager.RegisterScene((int)Scenes.Init, "Init", InitScene.Build);
            SceneManager.RegisterScene((int)Scenes.MainMenu, "MainMenu", MainMenuScene.Build);
            SceneManager.RegisterScene((int)Scenes.Ingame, "Ingame", IngameScene.Build);
            SceneManager.RegisterScene((int)Scenes.Loading, "Loading", LoadingScene.Build);
            SceneManager.RegisterScene((int)Scenes.LevelEditor, "LevelEditor", LevelEditorScene.Build);
            SceneManager.RegisterScene((int)Scenes.RandomMenu, "RandomMenu", RandomMenuScene.Build);
        }

        /// <summary>Loads the first scene: 0, as the player does at launch, or another one named.</summary>
        public void Start(int scene = 0)
        {
            SceneManager.LoadSceneNow(scene);
        }

        public void Frames(int count)
        {
            // A count of zero or less runs no frames, and the loop also stops as soon as a quit is
            // seen.
            for (int i = 0; i < count && !Ended; i++)
            {
                Engine.Frame();
                // This is checked after every frame, so a game that calls Application.Quit itself
                // ends the session.
                if (Application.quitRequested) Ended = true;
            }
        }

        public void Wait(float seconds)
        {
            // Seconds become a whole number of frames. For example, with a step of 0.5, wait 1.25
            // gives 2.5, which Math.Round takes to 2 because it rounds halves to even.
            Frames((int)Math.Round(seconds / Time.FrameStep));
        }

        /// <summary>Runs one typed command and returns what it prints.</summary>
        public string Execute(string line)
        {
            // The line splits into at most two parts, the command word and the rest, so arguments
            // keep their inner spaces: "type Name hello world" gives "type" and "Name hello
            // world".
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # print nothing, so scripts can hold comments.
            if (words.Length == 0 || words[0].StartsWith("#")) return "";
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "wait":
                    // The invariant culture makes "0.5" parse the same on every locale, and
                    // malformed numbers throw.
                    Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                    return "";
                case "frames":
                    Frames(int.Parse(rest, CultureInfo.InvariantCulture));
                    return "";
                case "tap":
                    // A tap moves the pointer, presses the mouse for one frame and releases it in
                    // the next, two frames in all.
                    Point(rest);
                    Input.Press(KeyCode.Mouse0);
                    Frames(1);
                    Input.Release(KeyCode.Mouse0);
                    Frames(1);
                    return "";
                case "hold":
                    // The target is tried in this order: a key name, then a pointer-down handler
                    // on the named object or its nearest parent, then a screen point.
                    if (IsKey(rest, out KeyCode held)) Input.Press(held);
                    else if (Handler<IPointerDownHandler>(rest) is IPointerDownHandler control)
                    {
                        // The event carries the current mouse position. The control is remembered
                        // for release only if the same component also handles pointer-up;
                        // otherwise heldControl becomes null.
                        control.OnPointerDown(new PointerEventData { position = Input.mousePosition });
                        heldControl = control as IPointerUpHandler;
                    }
                    else
                    {
                        Point(rest);
                        Input.Press(KeyCode.Mouse0);
                    }
                    Frames(1);
                    return "";
                case "release":
                    bool isKey = IsKey(rest, out KeyCode released);
                    // A release without a key name goes to the held control if there is one, and
                    // otherwise releases the left mouse button. A named key is released even while
                    // a control is held, and that control stays held.
                    if (!isKey && heldControl != null)
                    {
                        heldControl.OnPointerUp(new PointerEventData { position = Input.mousePosition });
                        heldControl = null;
                    }
                    else Input.Release(isKey ? released : KeyCode.Mouse0);
                    Frames(1);
                    return "";
                case "key":
                    // The key name is matched case-insensitively, and an unknown name throws.
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), rest, true);
                    Input.Press(key);
                    Frames(1);
                    Input.Release(key);
                    Frames(1);
                    return "";
                case "click":
                    return Click(rest);
                case "drag":
                    return Drag(rest);
                case "type":
                    return Type(rest);
                case "choose":
                    return Choose(rest);
                case "show":
                    return Show();
                case "quit":
                    Application.Quit();
                    Ended = true;
                    return "";
                default:
                    return "unknown command: " + words[0];
            }
        }

        /// <summary>Whether the words name a key (hold LeftShift) rather than a screen point.</summary>
        private static bool IsKey(string rest, out KeyCode key)
        {
            key = KeyCode.None;
            // The first character must be a letter because Enum.TryParse also accepts numeric
            // strings, so "100 200" would otherwise be read as a key.
            return rest.Length > 0 && char.IsLetter(rest[0]) && Enum.TryParse(rest, true, out key);
        }

        private static void Point(string rest)
        {
            string[] xy = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Exactly two numbers set the point; anything else, empty text included, puts the
            // pointer at the centre of the screen.
            Input.mousePosition = xy.Length == 2
                ? new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0)
                : new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }

        private static string PathOf(Transform t)
        {
            // Builds the path from the root down, for example "Canvas/Panel/Play".
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        /// <summary>The active object whose name or path is the given one, else the active button labelled so (a row of a list).</summary>
        public static GameObject Find(string name)
        {
            // Tries three matches in order, and the first object found in AllGameObjects order
            // wins: a full path or a trailing path segment ("Panel/Play" matches
            // "Canvas/Panel/Play"), then a bare name, then a button with a child Text showing
            // exactly that label.
            return Engine.AllGameObjects().FirstOrDefault(g => g.activeInHierarchy && (PathOf(g.transform) == name || PathOf(g.transform).EndsWith("/" + name)))
                ?? Engine.AllGameObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name)
                ?? Engine.AllGameObjects().FirstOrDefault(g => g.activeInHierarchy && g.GetComponent<Button>() != null && g.GetComponentsInChildren<Text>().Any(t => t.text == name));
        }

        private string Click(string name)
        {
            GameObject go = Find(name);
            if (go == null) return "no active object named " + name;
            var pointer = new PointerEventData { position = Input.mousePosition };
            var button = go.GetComponent<Button>();
            var toggle = go.GetComponent<Toggle>();
            // A button is tried before a toggle. Objects with a collider get OnMouseDown and then
            // OnMouseUpAsButton, and objects with none of these still advance one frame.
            if (button != null) button.OnPointerClick(pointer);
            else if (toggle != null) toggle.OnPointerClick(pointer);
            else if (go.GetComponent<Collider>() != null)
            {
                go.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
                go.SendMessage("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
            }
            Frames(1);
            return "";
        }

        /// <summary>The handler of type T on the named active object or its nearest parent that has one.</summary>
        private static T Handler<T>(string name) where T : class
        {
            GameObject go = name.Length == 0 ? null : Find(name);
            Transform t = go == null ? null : go.transform;
            while (t != null && t.GetComponent<T>() == null) t = t.parent;
            return t == null ? null : t.GetComponent<T>();
        }

        /// <summary>
        /// A swipe of DX pixels across the named object, delivered as Unity's event system does: to
        /// the drag handler on it or on its nearest parent, one frame each for begin, drag and end.
        /// </summary>
        private string Drag(string rest)
        {
            // The last space separates the name from the distance, so names may contain spaces:
            // "Scroll Area -200" gives the name "Scroll Area" and a dx of -200.
            int space = rest.LastIndexOf(' ');
            IDragHandler handler = space < 0 ? null : Handler<IDragHandler>(rest.Substring(0, space));
            if (handler == null) return "no active drag area named " + rest;
            // The handler is cast to its component so the begin and end handlers can be looked up
            // on that same object.
            Component t = (Component)handler;
            var delta = new Vector2(float.Parse(rest.Substring(space + 1), CultureInfo.InvariantCulture), 0);
            var start = new PointerEventData { position = Input.mousePosition };
            // Only x moves: the begin event sits at the pointer, and the drag and end events sit
            // dx pixels along with that delta.
            var end = new PointerEventData { position = start.position + delta, delta = delta };
            // The begin and end handlers are optional, while the drag handler is known to exist
            // because Handler found it.
            t.GetComponent<IBeginDragHandler>()?.OnBeginDrag(start);
            Frames(1);
            t.GetComponent<IDragHandler>().OnDrag(end);
            Frames(1);
            t.GetComponent<IEndDragHandler>()?.OnEndDrag(end);
            Frames(1);
            return "";
        }

        private string Type(string rest)
        {
            // The first word names the field, and everything after the first space, inner spaces
            // included, is the text; a missing text enters "".
            string[] parts = rest.Split(new[] { ' ' }, 2);
            GameObject go = Find(parts[0]);
            InputField field = go == null ? null : go.GetComponent<InputField>();
            if (field == null) return "no active input field named " + parts[0];
            field.EndEdit(parts.Length > 1 ? parts[1] : "");
            Frames(1);
            return "";
        }

        private string Choose(string rest)
        {
            // The second word is the zero-based option index, and without it parts[1] throws.
            string[] parts = rest.Split(' ');
            GameObject go = Find(parts[0]);
            Dropdown dropdown = go == null ? null : go.GetComponent<Dropdown>();
            if (dropdown == null) return "no active dropdown named " + parts[0];
            // Assigning value goes through the dropdown's setter, just as choosing an option
            // would.
            dropdown.value = int.Parse(parts[1], CultureInfo.InvariantCulture);
            Frames(1);
            return "";
        }

        /// <summary>
        /// The screen: the active scene, then the active texts, buttons, toggles, input fields and
        /// dropdowns, then the sounds playing.
        /// </summary>
        public string Show()
        {
            var sb = new StringBuilder();
            Scene scene = SceneManager.GetActiveScene();
            // The first line is the scene header, for example "scene 1 Init".
            sb.Append("scene ").Append(scene.buildIndex).Append(' ').Append(scene.name);
            foreach (GameObject go in Engine.AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                string path = PathOf(go.transform);
                foreach (Component c in go.GetComponents<Component>())
                {
                    // Disabled behaviours are skipped. Components that are not behaviours fall
                    // through, and any that match none of the types below print nothing.
                    if (c is Behaviour b && !b.enabled) continue;
                    // The formats are "path: [text]" for an input field, "path: <option> 2/3" for
                    // a dropdown (one-based position), "[x] path*" for a toggle and "[path]*" for
                    // a button, where * marks an interactable control.
                    if (c is InputField input) sb.Append('\n').Append(path).Append(": [").Append(input.text).Append(']');
                    else if (c is Dropdown dropdown)
                    {
                        // A value past the end of the options shows an empty option text instead
                        // of indexing out of range.
                        string option = dropdown.options.Count > dropdown.value ? dropdown.options[dropdown.value].text : "";
                        sb.Append('\n').Append(path).Append(": <").Append(option).Append("> ").Append(dropdown.value + 1).Append('/').Append(dropdown.options.Count);
                    }
                    else if (c is Toggle toggle) sb.Append('\n').Append(toggle.isOn ? "[x] " : "[ ] ").Append(path).Append(toggle.interactable ? "*" : "");
                    else if (c is Button button) sb.Append("\n[").Append(path).Append(']').Append(button.interactable ? "*" : "");
                    else if (c is Text text) sb.Append('\n').Append(path).Append(": \"").Append(text.text).Append('"');
                    else if (c is TextMesh mesh) sb.Append('\n').Append(path).Append(": \"").Append(mesh.text).Append('"');
                }
            }
            // A second pass lists the sounds after all the interface lines, as "~ path: clip".
            foreach (GameObject go in Engine.AllGameObjects())
            {
                foreach (AudioSource source in go.GetComponents<AudioSource>())
                {
                    if (go.activeInHierarchy && source.enabled && source.isPlaying) sb.Append("\n~ ").Append(PathOf(go.transform)).Append(": ").Append(source.clip.name);
                }
            }
            return sb.ToString();
        }
    }
}

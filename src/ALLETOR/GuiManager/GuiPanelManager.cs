using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ALLETOR.GuiManager
{
    /*
     * Routes the screens of a scene: opens panels by id and keeps their history, opens and closes
     * popups on top of them, and handles Back (an empty history raises OnBackPresedOnEmptyHistory).
     * The ids are the names in GuiPanels and GuiPopups: each panel's path below the manager, so a
     * name with a slash is a panel inside a subfolder object. Awake registers and inits every panel;
     * Start opens initiallyOpen a frame later, so that subclasses can hook its first pre-open.
     * A panel gets OnOpened the frame after it is activated, once its own Start has run; a panel or
     * popup opened while it is still closing opens once its close has hidden it.
     */
    public class GuiPanelManager : MonoBehaviour
    {
        /// <summary>
        /// A panel or popup of the scene, found by its id; panel is null when no such id is loaded.
        /// </summary>
        public class LoadedPanel
        {
            public GuiAnimatorControlledByPanel panel;
        }

        public static GuiPanelManager Instance { get; protected set; }

        public GuiPanelID initiallyOpen;
        public Action OnBackPresedOnEmptyHistory = () => { };

        private readonly Dictionary<string, GuiAnimatorControlledByPanel> panels = new Dictionary<string, GuiAnimatorControlledByPanel>();
        private readonly Dictionary<string, GuiAnimatorControlledByPanel> popups = new Dictionary<string, GuiAnimatorControlledByPanel>();
        private readonly List<string> history = new List<string>();
        private readonly List<GuiAnimatorControlledByPanel> openPopups = new List<GuiAnimatorControlledByPanel>();
        private readonly HashSet<GuiAnimatorControlledByPanel> closing = new HashSet<GuiAnimatorControlledByPanel>();
        private GuiAnimatorControlledByPanel currentPanel;

        protected virtual void Awake()
        {
            Instance = this;
            foreach (GuiAnimatorControlledByPanel panel in GetComponentsInChildren<GuiAnimatorControlledByPanel>(true))
            {
                panel.id = PathBelowManager(panel.transform);
                panel.Init();
                // Popups also close themselves, so every close takes them off the stack.
                panel.onPreWillClosedAction.AddListener(() => { closing.Add(panel); openPopups.Remove(panel); });
                panel.onWillClosedAction.AddListener(() => closing.Remove(panel));
                if (panel.type == PanelType.PopupPanel)
                {
                    popups[panel.id] = panel;
                }
                else
                {
                    panels[panel.id] = panel;
                }
            }
        }

        private string PathBelowManager(Transform t)
        {
            return t.parent == transform ? t.name : PathBelowManager(t.parent) + "/" + t.name;
        }

        protected virtual void Start()
        {
            StartCoroutine(OpenInitialPanel());
        }

        private IEnumerator OpenInitialPanel()
        {
            yield return null;
            OpenPanel(initiallyOpen.id);
        }

        protected virtual void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (openPopups.Count > 0)
                {
                    CloseTopPopup();
                }
                else if (history.Count > 0)
                {
                    BackToPreviousPanel();
                }
                else
                {
                    OnBackPresedOnEmptyHistory();
                }
            }
        }

        public void AddPanelHistory(string id)
        {
            history.Add(id);
        }

        public LoadedPanel GetLoadedPanelWithId(string id)
        {
            GuiAnimatorControlledByPanel panel;
            panels.TryGetValue(id, out panel);
            return new LoadedPanel { panel = panel };
        }

        public LoadedPanel GetLoadedPopupWithId(string id)
        {
            GuiAnimatorControlledByPanel popup;
            popups.TryGetValue(id, out popup);
            return new LoadedPanel { panel = popup };
        }

        public LoadedPanel GetTopPopup()
        {
            return openPopups.Count == 0 ? null : new LoadedPanel { panel = openPopups[openPopups.Count - 1] };
        }

        public void OpenPanel(string id, Dictionary<object, object> messages = null)
        {
            if (currentPanel != null && currentPanel.id != id)
            {
                history.Add(currentPanel.id);
            }
            ShowPanel(id, messages);
        }

        public void BackToPreviousPanel()
        {
            // A history entry of the panel already shown would only reopen it.
            while (history.Count > 0 && currentPanel != null && history[history.Count - 1] == currentPanel.id)
            {
                history.RemoveAt(history.Count - 1);
            }
            if (history.Count == 0)
            {
                return;
            }
            string id = history[history.Count - 1];
            history.RemoveAt(history.Count - 1);
            ShowPanel(id, null);
        }

        private void ShowPanel(string id, Dictionary<object, object> messages)
        {
            GuiAnimatorControlledByPanel panel = panels[id];
            if (currentPanel != null && currentPanel != panel)
            {
                currentPanel.Close();
            }
            currentPanel = panel;
            StartCoroutine(Open(panel, messages, true));
        }

        private IEnumerator Open(GuiAnimatorControlledByPanel panel, Dictionary<object, object> messages, bool waitForStart)
        {
            while (closing.Contains(panel))
            {
                yield return null;
            }
            if (IsWanted(panel))
            {
                panel.gameObject.SetActive(true);
                if (waitForStart)
                {
                    yield return null;
                }
                if (IsWanted(panel))
                {
                    panel.OnOpened(messages);
                }
            }
        }

        private bool IsWanted(GuiAnimatorControlledByPanel panel)
        {
            return panel == currentPanel || openPopups.Contains(panel);
        }

        public void OpenPopup(string id, Dictionary<object, object> messages = null)
        {
            GuiAnimatorControlledByPanel popup = popups[id];
            openPopups.Remove(popup);
            openPopups.Add(popup);
            StartCoroutine(Open(popup, messages, false));
        }

        public void ClosePopup(string id)
        {
            GuiAnimatorControlledByPanel popup = popups[id];
            if (openPopups.Contains(popup))
            {
                popup.Close();
            }
        }

        public void CloseTopPopup()
        {
            if (openPopups.Count > 0)
            {
                openPopups[openPopups.Count - 1].Close();
            }
        }

        /// <summary>
        /// Closes every open popup; immediately hides them without their close animation.
        /// </summary>
        public void CloseAllPopup(bool immediately)
        {
            foreach (GuiAnimatorControlledByPanel popup in openPopups.ToArray())
            {
                if (immediately)
                {
                    openPopups.Remove(popup);
                    popup.gameObject.SetActive(false);
                }
                else
                {
                    popup.Close();
                }
            }
        }
    }
}

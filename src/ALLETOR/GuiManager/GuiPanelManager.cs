using System;
using System.Collections.Generic;
using UnityEngine;

namespace ALLETOR.GuiManager
{
    /*
     * Routes the screens of a scene: opens panels by id and keeps their history, opens and closes
     * popups on top of them, and handles Back (an empty history raises OnBackPresedOnEmptyHistory).
     * The ids are the names in GuiPanels and GuiPopups.
     */
    public class GuiPanelManager : MonoBehaviour
    {
        /// <summary>
        /// A panel or popup of the scene, found by its id.
        /// </summary>
        public class LoadedPanel
        {
            public GuiAnimatorControlledByPanel panel;
        }

        public static GuiPanelManager Instance { get; protected set; }

        public GuiPanelID initiallyOpen;
        public Action OnBackPresedOnEmptyHistory = () => { };

        protected virtual void Awake()
        {
            throw new NotImplementedException();
        }

        protected virtual void Start()
        {
            throw new NotImplementedException();
        }

        public void AddPanelHistory(string id)
        {
            throw new NotImplementedException();
        }

        public LoadedPanel GetLoadedPanelWithId(string id)
        {
            throw new NotImplementedException();
        }

        public LoadedPanel GetLoadedPopupWithId(string id)
        {
            throw new NotImplementedException();
        }

        public LoadedPanel GetTopPopup()
        {
            throw new NotImplementedException();
        }

        public void OpenPanel(string id, Dictionary<object, object> messages = null)
        {
            throw new NotImplementedException();
        }

        public void BackToPreviousPanel()
        {
            throw new NotImplementedException();
        }

        public void OpenPopup(string id, Dictionary<object, object> messages = null)
        {
            throw new NotImplementedException();
        }

        public void ClosePopup(string id)
        {
            throw new NotImplementedException();
        }

        public void CloseTopPopup()
        {
            throw new NotImplementedException();
        }

        public void CloseAllPopup(bool withAnimation)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Connects a UI Button to its parent GuiPanel so the panel can lock it during animations, and
 * routes clicks to GuiPanelManager according to specialFunction. GuiPanel.Init calls Init with the
 * panel's onClickedButton, which registers all five special handlers as click listeners. Each
 * handler checks specialFunction, so only the matching one acts. Awake records the inspector's
 * interactable value and disables the button, and RestoreDefaultButtonState brings that value back
 * after the panel finishes opening. Buttons added after the panel's Init use InitDinamicCrerated.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;

namespace ALLETOR.GuiManager
{
    [RequireComponent(typeof(CanvasRenderer), typeof(Image), typeof(Button))]
    public class GuiButton : MonoBehaviour
    {
        public enum SpecialFunction { None, OpenPanel, OpenPreviousPanel, OpenPopup, ClosePopup, CloseAllPopup }
        private bool defaultInteracteble = true;
        public SpecialFunction specialFunction;

        public GuiPanelID panel;
        public GuiPopupID popup;
        /// <summary>
        /// Starts as an empty action so OnClicked can run before Init. Init stores the panel's
        /// delegate value at that moment, and because delegates are immutable, handlers added to
        /// the panel's onClickedButton later do not reach this button.
        /// </summary>
        System.Action onClickedEvent = () => { };
        [HideInInspector]
        public Button buttonComponent;
        bool initialized = false;
        /// <summary>
        /// The GuiPanel where this instance is attatched
        /// </summary>
        private GuiPanel myPanel;


        void Awake()
        {
            myPanel = GetComponentInParent<GuiPanel>();
            buttonComponent = GetComponent<Button>();
            // The interactable value set in the inspector is the state that
            // RestoreDefaultButtonState returns to.
            this.defaultInteracteble = buttonComponent.interactable;

            // Buttons start locked, and the panel re-enables them only after its open animation
            // ends.
            ClosedButton();
        }


        void OnClicked()
        {
            onClickedEvent();
        }

        /// <summary>
        /// Initializes the dinamic crerated buttons
        /// and adds the current instance in myPanel
        /// </summary>
        /// <param name="interactable"></param>
        public void InitDinamicCrerated(bool interactable = true)
        {
            // This guard skips buttons that Init has already set up, so listeners are not
            // registered twice. A GuiPanel must exist among the parents, because myPanel is used
            // without a check.
            if (!initialized)
            {
                myPanel = GetComponentInParent<GuiPanel>();
                if (!myPanel.buttons.Contains(this))
                {
					myPanel.buttons.Add(this);
					Init(ref myPanel.onClickedButton);
					// The interactable argument replaces the value recorded in Awake. The button
					// stays disabled until the panel's next ActiveButtons call.
					this.defaultInteracteble = interactable;
					ClosedButton();
                }
            }
        }

        /// <summary>
        /// Inits the button on touch and button press events
        /// </summary>
        /// <param name="onClicked"></param>
        public void Init(ref System.Action onClicked)

        {
            initialized = true;
            if (buttonComponent == null)
            {
                buttonComponent = GetComponent<Button>();
            }
            // Every call adds another full set of listeners, so one click runs each handler once
            // for each time Init was called.
            buttonComponent.onClick.AddListener(OnClicked);
            onClickedEvent = onClicked;

            // All five handlers are attached regardless of specialFunction, so changing
            // specialFunction at runtime changes the click behaviour without re-registering.
            this.buttonComponent.onClick.AddListener(OpenPanel);
            this.buttonComponent.onClick.AddListener(OpenPreviousPanel);
            this.buttonComponent.onClick.AddListener(OpenPopup);
            this.buttonComponent.onClick.AddListener(ClosePopup);
            this.buttonComponent.onClick.AddListener(CloseAllPopup);
        }
        /// <summary>
        /// Custom close of the button
        /// </summary>
        public void ClosedButton()
        {

            // This needs buttonComponent, which Awake or Init assigns.
            buttonComponent.interactable = false;
        }


        public void RestoreDefaultButtonState()
        {
            buttonComponent.interactable = this.defaultInteracteble;
        }


        public void OpenPanel()
        {
            if (this.specialFunction == SpecialFunction.OpenPanel)
            {
                // The panel is opened with no messages dictionary.
                GuiPanelManager.Instance.OpenPanel(this.panel.id, null);
            }
        }

        public void OpenPreviousPanel()
        {
            if (this.specialFunction == SpecialFunction.OpenPreviousPanel)
            {
                GuiPanelManager.Instance.BackToPreviousPanel();


            }
        }

        public void OpenPopup()
        {
            if (this.specialFunction == SpecialFunction.OpenPopup)
            {
                GuiPanelManager.Instance.OpenPopup(this.popup.id, null);

            }
        }
        public void ClosePopup()
        {
            if (this.specialFunction == SpecialFunction.ClosePopup)
            {
                GuiPanelManager.Instance.CloseTopPopup();

            }
        }

        public void CloseAllPopup()
        {
            if (this.specialFunction == SpecialFunction.CloseAllPopup)
            {
                GuiPanelManager.Instance.CloseAllPopup(false);
            }
        }
    }
}

/*
 * Base class for screens. It owns the open and close sequence, and subclasses provide the
 * animations. Init collects the child GuiButtons and subscribes the internal handlers, so it must
 * run before any open or close; otherwise nothing clears runningAnimation and the wait never ends.
 * Opening disables the buttons and starts OpenThis, which sets runningAnimation, starts the
 * subclass animation, and polls every frame until onAnmationEnded clears the flag. It then raises
 * onOpened and restores the buttons. Closing mirrors this, raises onWillClosed, and deactivates
 * the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using ALLETOR.GuiManager;
using System.Linq;
namespace ALLETOR.GuiManager
{
    [RequireComponent(typeof(Image), typeof(CanvasRenderer))]
    public abstract class GuiPanel : MonoBehaviour
    {
        /// <summary>
        /// Empty default lambdas let these delegates be invoked without null checks.
        /// </summary>
        public System.Action<string> onOpened = (a) => { };
        public System.Action<string> onWillClosed = (a) => { };
        public System.Action onAnmationEnded = () => { };
        public System.Action onClickedButton = () => { };
        public PanelType type;
        [HideInInspector]
        public List<GuiButton> buttons;
        [HideInInspector]
        public string id;
        protected internal bool runningAnimation = false;
        public bool waitingForClosedAnimation = true;

        /// <summary>
        /// Change the animation of this panel with custom animations
        /// </summary>
        protected abstract void StartOpenedAnimation();
        /// <summary>
        /// Change the default close animation of this panel
        /// </summary>
        protected abstract void StartClosedAnimation();



        /// <summary>
        /// Initializes the panel instances
        /// </summary>
        public virtual void Init()
        {
            this.onWillClosed += OnWillClosed;
            this.onAnmationEnded += this.OnAnmationEnded;
            this.buttons = new List<GuiButton>();
            // Passing true also collects buttons on inactive objects.
            this.buttons.AddRange(GetComponentsInChildren<GuiButton>(true).ToList());
            foreach (var i in this.buttons)
            {
                if (!i.gameObject.activeSelf)
                {
                    // Activating the object runs the button's Awake, which assigns buttonComponent
                    // and records its default state before Init. The object is then hidden again.
                    i.gameObject.SetActive(true);
                    i.Init(ref onClickedButton);
                    i.gameObject.SetActive(false);
                }
                else
                {
                    i.Init(ref onClickedButton);
                }
            }
        }



        protected internal virtual void OnOpened(Dictionary<object, object> messages = null)
        {
            DeactiveButtons();
            StartCoroutine(OpenThis());
        }


        protected virtual IEnumerator OpenThis()
        {
            this.runningAnimation = true;
            StartOpenedAnimation();
            // This polls once per frame. If onAnmationEnded never fires, the buttons stay
            // disabled.
            while (this.runningAnimation)
            {
                yield return null;
            }
            this.onOpened(id);
            ActiveButtons();

        }
        public void Close()
        {
            DeactiveButtons();
            StartCoroutine(CloseThis());
        }

        protected virtual IEnumerator CloseThis()
        {
            this.runningAnimation = true;
            this.StartClosedAnimation();
            while (this.runningAnimation)
            {
                yield return null;
            }
            // onWillClosed includes the OnWillClosed override subscribed in Init, so subclass
            // close handling runs here, before the object is deactivated.
            this.onWillClosed(id);
            // Deactivating the object also stops any coroutines still running on this component.
            this.gameObject.SetActive(false);
        }
        protected internal virtual void OnWillClosed(string id)
        {

        }

        public void ActiveButtons()
        {
            foreach (var i in this.buttons)
            {
                i.RestoreDefaultButtonState();
            }
        }
        public void DeactiveButtons()
        {
            foreach (var i in this.buttons)
            {
                i.ClosedButton();
            }
        }

        private void OnAnmationEnded()
        {
            this.runningAnimation = false;
        }


    }
}

/*
 * Runs a screen's open and close through its Animator, or through a half-second wait when no
 * Animator is assigned, and raises inspector-assigned events at each stage. The base GuiPanel
 * coroutines call the two Start methods and then poll until onAnmationEnded clears their running
 * flag; the coroutines here raise that callback once the time has passed. Opening raises
 * onPreOpenedAction, then onOpenedAction, then later onPostOpenedAction. Closing raises
 * onPreWillClosedAction, then onPostWillClosedAction, and one frame later onWillClosedAction just
 * before the object is deactivated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ALLETOR.GuiManager;


namespace ALLETOR.GuiManager
{
    [RequireComponent(typeof(Animator))]
    public class GuiAnimatorControlledByPanel : GuiPanel
    {
        /// <summary>
        /// These names go to Animator.Play, so the controller needs states with these names, and
        /// they also choose which post event the coroutines raise.
        /// </summary>
        public const string openAnimationState = "Open";
        public const string closeAnimationState = "Close";

        public Animator animator;

        public Event onPreOpenedAction;
        public Event onPostOpenedAction;


        public Event onOpenedAction;


        public Event onPreWillClosedAction;
        public Event onWillClosedAction;
        public Event onPostWillClosedAction;

        #region Abstract Implementation

        protected internal override void OnOpened(Dictionary<object, object> messages = null)
        {
            base.OnOpened(messages);
            // This runs after base.OnOpened has already started the open animation and raised
            // onPreOpenedAction, because the coroutine runs synchronously up to its first yield.
            onOpenedAction.Invoke();
        }
        /// <summary>
        /// This is reached through the onWillClosed delegate that GuiPanel.Init subscribes, so it
        /// runs only after the close wait has finished.
        /// </summary>
        protected internal override void OnWillClosed(string id)
        {
            base.OnWillClosed(id);
            onWillClosedAction.Invoke();
        }

        protected override void StartOpenedAnimation()
        {
            onPreOpenedAction.Invoke();
            if (animator != null)
            {
                animator.Play(openAnimationState);
                StartCoroutine(WaitForAnimToFinish(animator, openAnimationState));
            }
            else
            {
                // With no Animator, the fixed delay still ends the wait, so the base coroutines
                // cannot stall.
                StartCoroutine(TestAnimation(openAnimationState));
            }
        }
        protected override void StartClosedAnimation()
        {
            onPreWillClosedAction.Invoke();
            if (animator != null)
            {
                animator.Play(closeAnimationState);
                StartCoroutine(WaitForAnimToFinish(animator, closeAnimationState));
            }
            else
            {
                StartCoroutine(TestAnimation(closeAnimationState));
            }
        }
        #endregion

        #region Coroutine
        protected virtual IEnumerator TestAnimation(string finishState)
        {
            yield return new WaitForSeconds(0.5f);
            onAnmationEnded.Invoke();
            if (finishState.Equals(openAnimationState))
            {
                onPostOpenedAction.Invoke();
            }
            if (finishState.Equals(closeAnimationState))
            {
                onPostWillClosedAction.Invoke();
            }
        }

        protected virtual IEnumerator WaitForAnimToFinish(Animator anim, string finishState)
        {
            // The wait is the layer-0 state length plus 0.05 s. For example, a 0.4 s clip waits
            // 0.45 s. Play applies on the Animator's next update, so the state is read one frame
            // later.
            yield return null;
            yield return new WaitForSeconds(anim.GetCurrentAnimatorStateInfo(0).length + 0.05f);
            // This clears the base running flag, and the base coroutine resumes on the next frame,
            // after the post event below has fired.
            onAnmationEnded.Invoke();
            if (finishState.Equals(openAnimationState))
            {
                onPostOpenedAction.Invoke();
            }
            if (finishState.Equals(closeAnimationState))
            {
                onPostWillClosedAction.Invoke();
            }
        }
        #endregion
        /// <summary>
        /// The Serializable subclass lets these parameterless events be edited in the inspector.
        /// </summary>
        [System.Serializable]
        public class Event : UnityEngine.Events.UnityEvent
        {

        }
    }
}

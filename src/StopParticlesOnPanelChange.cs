/*
 * Hides this object's particle system just before its parent GiuPanel starts closing, and shows it
 * again once the panel has opened.
 */
using UnityEngine;

public class StopParticlesOnPanelChange : MonoBehaviour {
    private ParticleSystem pS;
    private GiuPanel panel;
    private void Start() {
        pS = GetComponent<ParticleSystem>();
        panel = GetComponentInParent<GiuPanel>();
        // Start needs a GiuPanel on this object or above it, and these listeners are never removed
        // in this class.
        panel.onPreWillClosedAction.AddListener(OnPreWillClosed);
        panel.onOpenedAction.AddListener(OnOpened);
    }
    private void OnPreWillClosed() {
        pS.gameObject.SetActive(false);
    }
    private void OnOpened() {
        pS.gameObject.SetActive(true);
    }
}

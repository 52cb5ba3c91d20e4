/*
 * Turns a coin into a pickup that fades when collected. Awake gives the coin its own material copy
 * and a full-alpha colour. Start applies the quality tier's animation setting. DoPickup shows the
 * particle, triggers the animator and starts Fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pickup : MonoBehaviour {
	public GameObject pickupGraphics;
	public GameObject pickupParticle;
	public MeshRenderer meshRenderer;
	public Material coinMaterial;
	Color c;

	public PickupData data;
	public Animator animator;

	int idColor;

	void Awake() {
		// Make sure to disable the pickup particle to prevent double instantiation in the editor.
		pickupParticle.SetActive(false);
		// Replace the coin's mesh renderer material with a different instance of the default coin material.
		meshRenderer.material = Instantiate(coinMaterial);
		// This allows the coin's material alpha to change, without effecting all other coin components.

		// Pre-cached _Color property handle so the per-frame Fade() coroutine
		// avoids the runtime's string->int lookup on every SetColor call.
		idColor = Shader.PropertyToID("_Color");
		c = coinMaterial.GetColor(idColor);
		c.a = 1f;
	}

	void Start() {
		// Toggle the pickup idle animator based on quality tier. The pickup
		// scale-pulse animation is presentational only (no gameplay effect), so
		// it's safe to disable on Low for a small per-frame budget win.
		if (animator != null && QualityManager.Instance != null && SaveManager.Instance != null) {
			animator.enabled = QualityManager.Instance.GetQuality().animatePickups;
		}
	}

	public void DoPickup() {
		pickupParticle.SetActive(true);
		animator.SetTrigger("Activate");
		// Each call starts another Fade, and all of them step the same field c.
		StartCoroutine(Fade());
	}

	IEnumerator Fade() {
		while (c.a > 0f) {
			// Alpha falls by 3 per second, so a full coin is gone in about a third of a second. At
			// 60 fps that is 0.05 per frame, or about 20 frames.
			c.a -= 3f * Time.deltaTime;
			// Clamp at zero so we never write a negative alpha.
			if (c.a < 0f) {
				c.a = 0f;
			}
			// After the assignment in Awake, sharedMaterial is this coin's own copy rather than
			// coinMaterial.
			meshRenderer.sharedMaterial.SetColor(idColor, c);
			yield return null;
		}
	}
}

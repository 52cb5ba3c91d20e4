/*
 * Makes a spike's glow face the game camera and fade with distance from it. Nothing starts until
 * Initialize is called. Outside editor mode, Initialize caches the first child as rotator, caches
 * the renderer, takes a staggered slot number, reads the quality thresholds and starts
 * UpdateCoroutine. That loop rotates the glow and then fades it every updateInFrames frames while
 * a game camera exists. In editor mode nothing is cached and no loop runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// This script controls the spike glow effect, including distance-based visibility and rotation towards the camera.
public class SpikeGlow : MonoBehaviour {
	public int updateInFrames = 6; // number of frames between updates — staggered across instances via uniqueNumber
	private static int uniqueNumberCounter;
	private int uniqueNumber;

	private Transform rotator;

	// Visibility distance thresholds. Tracked as squared values to match the
	// squared-magnitude comparison in CheckDistanceVisibility (avoids a sqrt
	// per active spike per update). 100f = 10 units squared, 95f ~ 9.74 units squared.
	private float glowMaxDistance = 100f;
	private float glowFadeDistance = 95f;

	// We always need the renderer to exist for things like editor time spike glow mesh generation and color changes,
	// but we don't want to enable the renderer for the spikes generated for the character editor.
	Renderer glowRenderer;

	// Sets up tracked references and reads distance config once at initialization.
	// In runtime mode, starts the staggered update loop that drives visibility and rotation.
	public void Initialize (bool isEditor) {
		// Editor mode: spikes created for the editor's own use stay as they are.
		if (isEditor) {
			// Returning here leaves rotator and glowRenderer unset, so the update methods must not
			// run for editor spikes.
			return;
		}

		// Only this child is rotated, and the spike's own transform keeps its rotation.
		rotator = transform.GetChild(0);

		glowRenderer = GetComponentInChildren<Renderer>();

		uniqueNumber = uniqueNumberCounter;
		uniqueNumberCounter++;

		// Pull quality-tier-driven distance thresholds from QualityManager if available.
		// Falls back to the defaults declared above when the manager is absent (e.g. running the level editor scene directly).
		if (QualityManager.Instance != null) {
			// Both values are squared distances and are compared directly with sqrMagnitude.
			glowMaxDistance = QualityManager.Instance.GetQuality().glowMaxDistanceSqr;
			glowFadeDistance = QualityManager.Instance.GetQuality().glowFadeDistanceSqr;
		}

		StartCoroutine(UpdateCoroutine());
	}

	// Every few frames the coroutine looks at the distance between this object and the game camera.
	// If the object is far from the camera, the material shader color fades to transparent.
	IEnumerator UpdateCoroutine() {
		glowRenderer.enabled = false;
		// Stagger start frame across instances to spread per-frame work.
		// The unique number modulo updateInFrames gives the frame offset 0..updateInFrames-1.
		int waitFrames = (uniqueNumber % updateInFrames);
		for ( int i = 0; i < waitFrames; i++) {
			yield return null;
		}
		while (true) {

			// if game controller does not exist in the editor
			if (GameController.Instance != null && GameController.Instance.cameraController.gameCamera != null) {
				// Rotation runs before the fade check in each cycle, and both read the same camera
				// position.
				RotateTowardsCamera();
				CheckDistanceVisibility();
			}

			for (int i = 0; i < updateInFrames; i++) {
				yield return null;
			}
		}
	}

	// Hide the glow entirely when beyond glowMaxDistance, otherwise lerp the material alpha between full (at fadeDistance) and zero (at maxDistance).
	void CheckDistanceVisibility() {
		Vector3 dist = GameController.Instance.cameraController.gameCamera.transform.position - transform.position;
		float distanceToCameraSqr = dist.sqrMagnitude;

		if (distanceToCameraSqr < glowMaxDistance) {
			glowRenderer.enabled = true;

			// With fade 95 and max 100, a distanceSqr of 99 gives InverseLerp 0.8 and alpha 0.2.
			// Below 95, alpha stays at 1.
			float alpha = 1.0f - Mathf.InverseLerp(glowFadeDistance, glowMaxDistance, distanceToCameraSqr);
			// Keeps the current RGB and replaces only alpha. Reading material gives this renderer
			// its own copy, so other spikes are unaffected.
			glowRenderer.material.color = new Color(glowRenderer.material.color.r, glowRenderer.material.color.g, glowRenderer.material.color.b, alpha);
		}
		else {
			// Disable the spike glow renderer if it's too far away to be seen. Saves performance.
			glowRenderer.enabled = false;
		}
	}

	// Point the rotator child at the game camera so the glow always faces the player.
	// Euler x and y are kept from the look-rotation; z is forced to zero so glow doesn't roll.
	void RotateTowardsCamera() {
		// The direction runs from the spike to the camera, so the rotator's forward axis points at
		// the camera.
		Quaternion rot = Quaternion.LookRotation(GameController.Instance.cameraController.gameCamera.transform.position - transform.position);
		Vector3 euler = rot.eulerAngles;
		rotator.rotation = Quaternion.Euler(euler.x, euler.y, 0f);
	}
}

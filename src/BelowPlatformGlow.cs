/*
 * Fades a platform's underside glow according to its squared distance from the game camera. Awake
 * caches the child renderer and takes a per-instance number from a class-wide counter. When
 * QualityManager exists, Awake also replaces the default thresholds. UpdateCoroutine hides the
 * renderer and waits a staggered number of frames. It then calls CheckDistanceVisibility every
 * updateInFrames frames, but only while a game camera exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Distance-based visibility for the glow placed on the underside of platforms.
// Mirrors SpikeGlow's update cycle (staggered coroutine, fade by camera distance)
// but has no rotation towards the camera.
public class BelowPlatformGlow : MonoBehaviour {
	public int updateInFrames = 6; // number of frames between updates — staggered across instances via uniqueNumber
	private static int uniqueNumberCounter;
	private int uniqueNumber;

	// Visibility distance thresholds. Should match SpikeGlow's values so the
	// two glow types fade in/out together; kept as plain floats here to match
	// the existing style (SpikeGlow also uses raw floats, no Serialize).
	private float glowMaxDistance = 100f;
	private float glowFadeDistance = 95f;

	// Cached material color; only its alpha is written before it is assigned to the material.
	private Renderer glowRenderer;
	private Color materialColor;

	void Awake() {
		glowRenderer = GetComponentInChildren<Renderer>();
		// The counter is static to this class, so BelowPlatformGlow instances are numbered 0, 1, 2
		// and so on, separately from SpikeGlow's numbering.
		uniqueNumber = uniqueNumberCounter;
		uniqueNumberCounter++;

		// Pull quality-tier-driven distance thresholds from QualityManager if
		// available. Falls back to the defaults declared above when the manager
		// is absent (e.g. running the level editor scene directly).
		if (QualityManager.Instance != null) {
			// The quality values are squared distances, which matches the sqrMagnitude comparison
			// in CheckDistanceVisibility.
			glowMaxDistance = QualityManager.Instance.GetQuality().glowMaxDistanceSqr;
			glowFadeDistance = QualityManager.Instance.GetQuality().glowFadeDistanceSqr;
		}
	}

	// Every few frames the coroutine checks the distance between this object and the
	// camera. If the object is far away the glow material fades to transparent.
	IEnumerator UpdateCoroutine() {
		glowRenderer.enabled = false;
		// Stagger start frame across instances to spread per-frame work.
		int waitFrames = (uniqueNumber % updateInFrames);
		// With updateInFrames at 6, instance 13 waits 1 frame, so instances spread their updates
		// over six frame slots.
		for (int i = 0; i < waitFrames; i++) {
			yield return null;
		}

		while (true) {
			// Only update when a game camera is available.
			if (GameController.Instance != null && GameController.Instance.cameraController.gameCamera != null) {
				CheckDistanceVisibility();
			}

			for (int i = 0; i < updateInFrames; i++) {
				yield return null;
			}
		}
	}

	// Hide the glow entirely when beyond glowMaxDistance, otherwise lerp the
	// material alpha between full (at fadeDistance) and zero (at maxDistance).
	void CheckDistanceVisibility() {
		Vector3 dist = GameController.Instance.cameraController.gameCamera.transform.position - transform.position;
		float distanceSqr = dist.sqrMagnitude;

		// Example with fade 95 and max 100: a distanceSqr of 97.5 gives InverseLerp 0.5 and alpha
		// 0.5, and anything under 95 clamps to alpha 1.
		if (distanceSqr < glowMaxDistance) {
			glowRenderer.enabled = true;
			float alpha = 1.0f - Mathf.InverseLerp(glowFadeDistance, glowMaxDistance, distanceSqr);
			materialColor.a = alpha;
			// Reading material gives this renderer its own material copy, so the alpha change does
			// not spread to other glows that share the asset.
			glowRenderer.material.color = materialColor;
		}
		else {
			glowRenderer.enabled = false;
		}
	}
}

/*
 * Animates an Image's material every frame by moving its texture offset in a circle of size circle
 * around origin and setting its radius.
 */
using System;
using SmartLocalization;
using ALLETOR.GuiManager;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class PercentEffect : MonoBehaviour {
   public Material effectMaterial;
   public Vector2 origin;
   public float radius;
   public float circle;
   public float speed;
   Image image;
   Material material;
   Vector2 offset;


   void LateUpdate() {
      if (image == null) {
         image = GetComponent<Image>();
      }
      if (material == null) {
         // Uses a per-component copy, so changing the offset and radius does not alter the shared
         // effectMaterial.
         material = Instantiate(effectMaterial);
      }

      // Speed is in radians per second of Time.time, so a speed of π completes one circle every 2
      // s.
      offset.x = origin.x + Mathf.Cos(Time.time * speed) * circle;
      offset.y = origin.y + Mathf.Sin(Time.time * speed) * circle;

      if (image != null && material != null) {
         image.material = material;
         material.SetTextureOffset("_MainTex", offset);
         material.SetFloat("_Radius", radius);
      }
   }
}

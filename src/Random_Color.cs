/*
 * Gives each listed mesh renderer a random material from materials when the object wakes. It logs
 * an error with the object's name when the mesh or the picked material is missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class Random_Color : MonoBehaviour {

    public class MaterialColor {
        public Color color;
        public Color rimColor;
        public Color outlineColor;
    }

    public List<MeshRenderer> meshes = new List<MeshRenderer>();
    public List<Material> materials = new List<Material>();

    void Awake() {
        for (int i = 0; i < meshes.Count; i++) {
            int materialIndex = Random.Range(0, materials.Count);

            if (meshes[i] != null && materials[materialIndex] != null) {
                meshes[i].material = materials[materialIndex];
            } else {
                Logger.LogError("Hiányzó material: " + this.gameObject.name);
            }
        }
    }
}

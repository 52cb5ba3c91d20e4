/*
 * Recolours an accessory to its character's colour: every renderer of the accessory gets its own
 * material tinted.
 */
using UnityEngine;

public class AccessoryColorHelper : MonoBehaviour
{
    public void Colorize(Color color)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            r.material.color = color;
        }
    }
}

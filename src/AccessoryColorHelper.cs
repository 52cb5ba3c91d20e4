using System;
using UnityEngine;

/*
 * Recolours an accessory to its character's colour.
 */
public class AccessoryColorHelper : MonoBehaviour
{
    public void Colorize(Color color)
    {
        throw new NotImplementedException();
    }
}

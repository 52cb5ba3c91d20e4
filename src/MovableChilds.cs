using System;
using UnityEngine;

/*
 * A child transform of an accessory that moves with it.
 */
[Serializable]
public class MovableChilds
{
    public Transform child;
}

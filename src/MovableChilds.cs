/*
 * A child part of an accessory that moves with it.
 */
using System;

[Serializable]
public class MovableChilds
{
}

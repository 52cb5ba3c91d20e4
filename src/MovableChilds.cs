using System;

/*
 * A child part of an accessory that moves with it.
 */
[Serializable]
public class MovableChilds
{
}

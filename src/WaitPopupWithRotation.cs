/*
 * Waiting popup that spins objToRotate around its z axis, at speed degrees per second, while the
 * component is enabled.
 */
using System.Collections;
using UnityEngine;

public class WaitPopupWithRotation : WaitPopup
{
    public GameObject objToRotate;

    public float speed;

    protected internal override void OnOpened(System.Collections.Generic.Dictionary<object, object> messages = null)
    {
        base.OnOpened(messages);

        StartCoroutine(Rotate());
    }

    IEnumerator Rotate()
    {
        while (enabled)
        {
            // Scaled by frame time: speed 180 at 60 frames per second turns 3 degrees per frame.
            objToRotate.transform.Rotate(0f, 0f, speed * Time.deltaTime);
            yield return null;
        }
    }
}

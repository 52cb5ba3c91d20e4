/*
 * Plays one of two Animator states, whose names are kept in public string fields.
 */
using UnityEngine;

public class AccessoryPanel : MonoBehaviour
{
    public string highlighted = "Highlighted";
    public string normal = "Normal";

    public Animator animator;


    public void On()
    {
        animator.Play(highlighted);
    }

    public void Off()
    {
        animator.Play(normal);
    }
}

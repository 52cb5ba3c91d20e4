/*
 * Fires a landing animation and a particle burst when a collider enters the trigger, and a jump
 * animation when one leaves.
 */
using UnityEngine;

public class OnTriggerAnim : MonoBehaviour
{
    public Animator animator;
    GameObject go;
    public ParticleSystem particle;

    private void OnTriggerEnter(Collider coll)
    {
        if (animator != null)
            animator.SetTrigger("Land");

        if (particle != null)
            particle.Emit(Random.Range(15, 30));
    }

    private void OnTriggerStay(Collider coll)
    {

    }

    void OnTriggerExit()
    {
        if (animator != null)
            animator.SetTrigger("Jump");
    }
}

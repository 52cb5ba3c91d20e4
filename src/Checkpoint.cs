/*
 * Activate fires the Activate animator trigger and plays the particle effect together.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {

    public Animator animator;
    public ParticleSystem particle;

    private void Awake() {
        
    }

    public void Activate() {
        animator.SetTrigger("Activate");
        particle.Play();
    }

}

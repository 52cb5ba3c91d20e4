/*
 * Pulses the emission of a spike mesh and its glow between zero and their starting values.
 */
using UnityEngine;

public class SpikeTileGlowEmission : MonoBehaviour
{
    public float speed = 2f;
    public MeshRenderer spike;
    public MeshRenderer glow;
    public float origGlowIntensity;
    public float origMeshIntensity;

    void Start()
    {
        if (glow != null)
        {
            // Reading material gives each renderer its own material copy, so the pulse affects
            // only this object.
            origGlowIntensity = glow.material.GetFloat("_Emmision");
        }

        if (spike != null)
        {
            origMeshIntensity = spike.material.GetFloat("_Emmision");
        }
    }

    void Update()
    {
        // PingPong runs from 0 to 1 and back. With speed 2, one way takes half a second.
        float intensityModifier = Mathf.PingPong(Time.time * speed, 1.0f);
        
        if(glow != null)
        {
            // A starting value of 0 is left untouched.
            if(origGlowIntensity != 0)
            {
                glow.material.SetFloat("_Emmision", intensityModifier * origGlowIntensity);
            }
        }

        if(spike != null)
        {
            if(origMeshIntensity != 0)
            {
                spike.material.SetFloat("_Emmision",  intensityModifier * origMeshIntensity);
            }
        }
    }
}

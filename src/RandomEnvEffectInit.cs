/*
 * Adds one randomly chosen effect as a child, with a one-in-rarety chance, when the quality
 * settings allow environment particles.
 */
using UnityEngine;

public class RandomEnvEffectInit : QualityCheck
{
	public GameObject[] effects;
    public int rarety = 6;

    bool quality;

    protected override void Start()
	{
        base.Start();

        if(quality)
		    RandomInit();
	}
	
    private void RandomInit()
	{
        // The integer range excludes rarety. With 6, rolls run from 0 to 5, a 1 in 6 chance.
        if(Random.Range(0, rarety) == 0)
        {
            if(effects.Length != 0)
		        Instantiate(effects[Random.Range(0, effects.Length)], transform).transform.localPosition = Vector3.zero;
        }
    }

    public override void UpdateQuality(QualitySettingsData qsd)
    {
        quality = qsd.showEnvironmentParticles;
    }
}

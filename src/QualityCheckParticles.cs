/*
 * Shows or hides a particle system by activating or deactivating its GameObject according to the
 * quality flag of the category chosen in the inspector. Each of the seven categories maps to
 * exactly one settings flag.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class QualityCheckParticles : QualityCheck
{
    #region Enums

    public enum ParticleEnum
    {
        mainMenuTopBottomAndShineParticles,
        blobJumpingParticles,
        blobBirthAndDeathParticles,
        environmentPrefabParticles,
        platformParticles,
        coinDisplayParticle,
        cameraInGameParticle
    }

    #endregion

    #region Fields

    public ParticleEnum particleType;

    private ParticleSystem particleSystem;

    #endregion

    #region Methods

    /// <summary>
    /// As in the animator check, the system is found on this object or in its children before
    /// base.Start applies the first setting, because UpdateQuality dereferences it.
    /// </summary>
    protected override void Start()
    {
        particleSystem = GetComponent<ParticleSystem>();

        if (particleSystem == null)
        {
            particleSystem = GetComponentInChildren<ParticleSystem>();
        }

        base.Start();
    }

    /// <summary>
    /// SetActive acts on the GameObject that holds the found particle system, which may be a child
    /// rather than this object.
    /// </summary>
    public override void UpdateQuality(QualitySettingsData qsd)
    {
        switch (particleType)
        {
            case ParticleEnum.mainMenuTopBottomAndShineParticles:
                particleSystem.gameObject.SetActive(qsd.showMenuParticles);
                break;

            case ParticleEnum.blobJumpingParticles:
                particleSystem.gameObject.SetActive(qsd.showBlobParticles);
                break;

            case ParticleEnum.blobBirthAndDeathParticles:
                particleSystem.gameObject.SetActive(qsd.showBlobBirthDeathParticles);
                break;

            case ParticleEnum.environmentPrefabParticles:
                particleSystem.gameObject.SetActive(qsd.showEnvironmentParticles);
                break;
            case ParticleEnum.platformParticles:
                particleSystem.gameObject.SetActive(qsd.platformParticles);
                break;
            case ParticleEnum.coinDisplayParticle:
                particleSystem.gameObject.SetActive(qsd.coinParticle);
                break;
            case ParticleEnum.cameraInGameParticle:
                particleSystem.gameObject.SetActive(qsd.cameraInGameParticle);
                break;
            default:
                break;
        }
    }

    #endregion
}

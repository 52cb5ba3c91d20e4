/*
 * Enables or disables an Animator according to the quality flag that the inspector-chosen category
 * maps to.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class QualityCheckAnimator : QualityCheck
{
    #region Enums

    public enum AnimatorEnum
    {
        mainMenuAnimations,
        coinAnimation,
        environmentPrefabsAnimations
    }

    #endregion

    #region Fields

    public AnimatorEnum animatorType;

    private Animator animator;

    #endregion

    #region Methods

    /// <summary>
    /// The Animator is looked up on this object, then in its children, before base.Start runs,
    /// because base.Start calls UpdateQuality, which uses it. Menu animations follow
    /// showMenuAnimations, coins follow animatePickups and environment prefabs follow
    /// showEnvironmentAnimations.
    /// </summary>
    protected override void Start()
    {
        animator = GetComponent<Animator>();

        if (animator == null)
        {
            animator = GetComponentInChildren<Animator>();
        }

        base.Start();
    }

    public override void UpdateQuality(QualitySettingsData qsd)
    {
        switch (animatorType)
        {
            case AnimatorEnum.mainMenuAnimations:
                animator.enabled = qsd.showMenuAnimations;
                break;
            case AnimatorEnum.coinAnimation:
                animator.enabled = qsd.animatePickups;
                break;
            case AnimatorEnum.environmentPrefabsAnimations:
                animator.enabled = qsd.showEnvironmentAnimations;
                break;
            default:
                break;
        }
    }
    #endregion
}

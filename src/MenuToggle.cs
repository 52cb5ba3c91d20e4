/*
 * A main-menu game-mode toggle that adds to MyToggle's group behaviour. When chosen, it plays a
 * highlight animation, shows a laser object and reports its game mode to the
 * MainMenuControllerPanel found in the scene. Select and OnOpenedSelect differ only in whether the
 * laser's particles prewarm.
 */
using UnityEngine;

public class MenuToggle : MyToggle
{
    public GameObject laser;
    private Animator animator;
    public MainMenuControllerPanel.GameMode gameMode;
    private MainMenuControllerPanel panel;

    private ParticleSystem pS;
    private ParticleSystem.MainModule mainModule;
    private ParticleSystem.EmissionModule emissionModule;

    protected override void Awake()
    {
        base.Awake();
        animator = GetComponent<Animator>();
        pS = laser.GetComponentInChildren<ParticleSystem>();
        // ParticleSystem modules are handles that write through to the particle system, so setting
        // prewarm on this cached copy changes the live system.
        mainModule = pS.main;
        emissionModule = pS.emission;
        panel = FindObjectOfType<MainMenuControllerPanel>();
    }

    public override void Select()
    {
        base.Select();
        animator.SetTrigger("Highlighted");
        mainModule.prewarm = true;
        laser.SetActive(true);
        panel.onModeSelection(gameMode);
    }

    /// <summary>
    /// Unlike Select, this turns prewarm off, so the laser particles start from nothing instead of
    /// appearing already running.
    /// </summary>
    public void OnOpenedSelect()
    {
        base.Select();
        animator.SetTrigger("Highlighted");
        mainModule.prewarm = false;
        laser.SetActive(true);
        panel.onModeSelection(gameMode);
    }

    public override void Deselect()
    {
        base.Deselect();
        // animator is only set in Awake, so the null check lets Deselect run before that.
        if (animator!=null) animator.SetTrigger("Normal");
        laser.SetActive(false);
    }
    private void OnDisable()
    {
        animator.StopPlayback();
    }
}

/*
 * Keeps the in-game tutorial's progress: the section being taught (0-3; the game's GUI manager
 * advances it and saves it) and whether the section was done perfectly, which for section 0 means
 * the ball jumped jumpsForPerfectSection times in the run. Every run starts its count anew.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour
{
    public int tutorialSection;
    public int jumpsForPerfectSection = 5;
    [HideInInspector] public bool isTutorialSectionPerfectDone;

    private int jumps;

    void Start()
    {
        GameController.Instance.onGameStarted += OnGameStarted;
        GameController.Instance.ballController.onBallAction += OnBallAction;
    }

    void OnGameStarted()
    {
        jumps = 0;
        isTutorialSectionPerfectDone = false;
    }

    void OnBallAction(BallAction action)
    {
        if (action.action == BallActionType.JumpForward || action.action == BallActionType.JumpUp)
        {
            jumps++;
            isTutorialSectionPerfectDone = jumps >= jumpsForPerfectSection;
        }
    }
}

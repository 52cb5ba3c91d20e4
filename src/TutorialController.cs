using UnityEngine;

/*
 * Keeps the in-game tutorial's progress: the section being taught and whether it was done
 * perfectly.
 */
public class TutorialController : MonoBehaviour
{
    public int tutorialSection;
    [HideInInspector] public bool isTutorialSectionPerfectDone;
}

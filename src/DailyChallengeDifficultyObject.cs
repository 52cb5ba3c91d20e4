/*
 * Holds one difficulty tile's UI parts and switches them with two flags. IsUnlocked shows the
 * button and reward and hides the lock, completion count and description. IsDisabled, on an
 * unlocked tile only, shows disabledObject, turns the button off and shows the description in
 * place of the reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeDifficultyObject : MonoBehaviour {
    public Text coinText;

    public Image lockImage;

    public Button button;

    public Text completionText;

    public Text completeDescriptionText;

    public Text percentText;

    [HideInInspector]
    private bool isUnlocked = true;
    public bool IsUnlocked {
        get { return isUnlocked; }
        set
        {
            isUnlocked = value;
            button.enabled = isUnlocked;
            coinText.gameObject.SetActive(isUnlocked);

            lockImage.enabled = !isUnlocked;
            completionText.enabled = !isUnlocked;
            completeDescriptionText.transform.parent.gameObject.SetActive(!isUnlocked);

        }
    }

    [TooltipAttribute("If you already selected a difficulty for the day, disable the others")]
    public GameObject disabledObject;

    [HideInInspector]
    private bool isDisabled = false;
    public bool IsDisabled {
        get { return isDisabled; }
        set
        {
            isDisabled = value;

            // On a locked tile, IsDisabled only stores the flag, and setting IsUnlocked later does
            // not apply it, so callers set the lock state first.
            if (isUnlocked) {
                disabledObject.SetActive(isDisabled);
                button.enabled = !isDisabled;
            }
            if(isUnlocked && isDisabled) {
                coinText.gameObject.SetActive(false);
                completeDescriptionText.transform.parent.gameObject.SetActive(true);
            }

        }
    }
}

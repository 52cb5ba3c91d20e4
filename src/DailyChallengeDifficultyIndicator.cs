/*
 * Shows a daily challenge's difficulty: setting Diff paints every arrow image in that difficulty's
 * colour and sets the label to the localized, upper-cased text for the key "DailyChallenge."
 * followed by the enum name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeDifficultyIndicator : MonoBehaviour
{
    public List<Image> arrowList = new List<Image>();
    public Text diffText;

    private DailyChallengeDifficulty diff;

    public DailyChallengeDifficulty Diff
    {
        get { return diff; }
        // A value other than Easy, Medium or Hard leaves the arrows in their previous colour, but
        // the label is still updated.
        set
        {
            diff = value;
            switch (diff)
            {
                case DailyChallengeDifficulty.Easy:
                    PaintArrows(ColorDatabase.Instance.easyDiffColor);
                    break;
                case DailyChallengeDifficulty.Medium:
                    PaintArrows(ColorDatabase.Instance.mediumDiffColor);
                    break;
                case DailyChallengeDifficulty.Hard:
                    PaintArrows(ColorDatabase.Instance.hardDiffColor);
                    break;
            }

            diffText.text =
                SmartLocalization.LanguageManager.Instance.GetTextValue("DailyChallenge." + diff).ToUpper();
        }
    }

    void PaintArrows(Color c)
    {
        foreach (var a in arrowList)
        {
            a.color = c;
        }
    }
}

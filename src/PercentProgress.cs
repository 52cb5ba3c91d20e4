/*
 * Writes a rounded percentage to a text, from either a tile index over the level length or a
 * progress value from 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class PercentProgress : MonoBehaviour
{
   public Text percentageText;
   public void SetProgress(int tileIndex, int levelLenght)
   {
      // The float cast avoids integer division, so 37 of 50 gives 74%.
      int percentage = Mathf.RoundToInt((float)tileIndex / levelLenght * 100);
      percentageText.text = percentage + "%";
   }

   public void SetProgress(float progress)
   {
      int percentage = Mathf.RoundToInt(progress * 100);
      percentageText.text = percentage + "%";
   }

   public void SetColor(Color color) {
      percentageText.color = color;
   }
}

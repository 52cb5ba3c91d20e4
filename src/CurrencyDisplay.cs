/*
 * Shows the player's coin or diamond total in this object's Text and keeps it up to date. While
 * the object is enabled, it listens to the static SaveManager.onCurrencyChanged event. It redraws
 * at once on enable, or one frame later if SaveManager.Instance does not exist yet.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class CurrencyDisplay : MonoBehaviour {
    public enum CurrencyType {
        Coin
        ,Diamond
    }
    public CurrencyType      currency;
    private Text text;
    private void Awake() {
        text = GetComponent<Text>();
    }
    private void OnEnable() {
        SaveManager.onCurrencyChanged += OnCurrencyChange;
        if (SaveManager.Instance==null) {
            StartCoroutine(ChangeOneFrameLater());
            return;
        }
        OnCurrencyChange();
    }
    /// <summary>
    /// Tries only once more; if Instance is still null one frame later, the text keeps its old
    /// value until the next currency change event.
    /// </summary>
    IEnumerator ChangeOneFrameLater() {
        yield return null;
        OnCurrencyChange();
    }

    private void OnDisable() {
        // Unsubscribing here stops the static event from calling a disabled or destroyed display.
        SaveManager.onCurrencyChanged -= OnCurrencyChange;
    }

    private void OnCurrencyChange() {
        
        if (SaveManager.Instance==null) {
            return;
        }

        int value = 0;
        switch(currency) {
            case CurrencyType.Coin :
                value = SaveManager.Instance.GetTotalCollectedCoins();
                break;
            case CurrencyType.Diamond :
                value = SaveManager.Instance.GetDiamonds();
                break;
            // The two enum values never reach this; a value added later would show -1.
            default:
                value = -1;
                break;
        }
        
        text.text=value.ToString();
    }
    
}

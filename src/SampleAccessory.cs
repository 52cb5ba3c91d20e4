/*
 * Holds one accessory's data (type, rarity, ids, unlock state and sources) and toggles its
 * unlocked-by buttons.
 */
using System.Collections.Generic;
using UnityEngine;

public class SampleAccessory : MonoBehaviour
{
    public enum AccType
    {
        nonInitialized,
        hat,
        face,
        hand
    }
    public AccType acc;
    public Rarity rarity;
    [HideInInspector]
    public HatId hatId;
    [HideInInspector]
    public FaceId faceId;
    [HideInInspector]
    public HandId handId;
    public bool isUnlocked;
    public List<AccesoriesDatabase.UnlockedBy> unlockedByList;
    public List<GameObject> unlockedByButtonList;

    /// <summary>
    /// Sets every listed button active or inactive. A null list leaves everything unchanged.
    /// </summary>
    public void ShowUnlockedByButtons(bool value)
    {
        if (unlockedByButtonList != null)
        {
            for (int i = 0; i < unlockedByButtonList.Count; i++)
            {
                unlockedByButtonList[i].SetActive(value);
            }
        }
    }
}

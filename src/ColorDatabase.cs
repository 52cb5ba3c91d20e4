/*
 * Lists the colour options, with their unlock type and coin and diamond values, for each
 * character, hat, face and hand, plus the colours for the three daily challenge difficulties. The
 * scene instance registers itself in Awake. The getters scan the matching array for the first
 * entry with that id and a non-empty colour list, and return that list or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ColorDatabase : MonoBehaviour
{
    [Header("CHARACTER COLORS")]
    public CharacterColor[] characterColorListEntries;

    [Header("HAT COLORS")]
    public HatColor[] hatColorListEntries;

    [Header("FACE COLORS")]
    public FaceColor[] faceColorListEntries;

    [Header("HAND COLORS")]
    public HandColor[] handColorListEntries;

    [Header("Daily Challenge Difficulty Colors")]
    public Color easyDiffColor;
    public Color mediumDiffColor;
    public Color hardDiffColor;

    [Serializable]
    public struct CharacterColor 
    {
        [HideInInspector]
        public string name;
        public CharacterId character;
        public List<ColorUnlockedBy> colorList;
    }

    [Serializable]
    public struct HatColor 
    {
        [HideInInspector]
        public string name;
        public HatId hat;
        public List<ColorUnlockedBy> colorList;
    }

    [Serializable]
    public struct FaceColor 
    {
        [HideInInspector]
        public string name;
        public FaceId face;
        public List<ColorUnlockedBy> colorList;
    }

    [Serializable]
    public struct HandColor 
    {
        [HideInInspector]
        public string name;
        public HandId hand;
        public List<ColorUnlockedBy> colorList;
    }

    [Serializable]
    public struct ColorUnlockedBy 
    {
        public Color color;

        [Tooltip("You only need to fill in the corresponding field from below")]
        public UnlockType unlock;

        public int coinValue;
        public int diamondValue;
    }

    private static ColorDatabase instance;

    // make this component like a singleton
    public static ColorDatabase Instance
    {
        get
        {
            if (null == instance)
            {
                // Finds the scene component if accessed before Awake; stays null when none exists.
                instance = FindObjectOfType<ColorDatabase>();
            }

            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    public List<ColorUnlockedBy> GetCharacterColorList(CharacterId id) 
    {
        foreach (CharacterColor cc in characterColorListEntries)
        {
            // An entry with an empty list is skipped, so a later entry for the same character can
            // still match; e.g. two entries for one id, the first empty and the second with three
            // colours, return the second list.
            if (cc.colorList.Count >= 1 && cc.character == id)
            {
                // The stored list itself is returned, so changes made by a caller alter the
                // database's entry.
                return cc.colorList;
            }
        }

        // Callers get null, not an empty list, when no entry matches.
        return null;
    }

    public List<ColorUnlockedBy> GetAccessoryColorList(HatId hat) 
    {
        foreach (HatColor c in hatColorListEntries)
        {
            // Same rule as the character lookup: the first non-empty match wins, otherwise null.
            if (c.colorList.Count >= 1 && c.hat == hat)
            {
                return c.colorList;
            }
        }

        return null;
    }

    public List<ColorUnlockedBy> GetAccessoryColorList(HandId hand) 
    {
        foreach (HandColor c in handColorListEntries)
        {
            if (c.colorList.Count >= 1 && c.hand == hand)
            {
                return c.colorList;
            }
        }

        return null;
    }

    public List<ColorUnlockedBy> GetAccessoryColorList(FaceId face) 
    {
        foreach (FaceColor c in faceColorListEntries)
        {
            if (c.colorList.Count >= 1 && c.face == face)
            {
                return c.colorList;
            }
        }

        return null;
    }
}

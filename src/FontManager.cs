/*
 * Maps language codes to fonts through an inspector-filled table, and provides one shared manager.
 * On first access that manager is found in the scene or spawned from a Resources prefab.
 */
using System;
using UnityEngine;

public class FontManager : MonoBehaviour
{
    [Serializable]
    public class FontEntry
    {
        public string languageCode;
        public Font font;
    }

    public FontEntry[] fonts;
    public Font defaultFont;

    private static FontManager instance;
    public static FontManager Instance
    {
        get
        {
            // ReferenceEquals skips Unity's overloaded null check, so a destroyed instance that is
            // still referenced is returned as is.
            if(ReferenceEquals(instance, null))
            {
                instance = FindObjectOfType<FontManager>();

                if(ReferenceEquals(instance, null))
                {
                    instance = Instantiate(Resources.Load<FontManager>("Font Manager"));
                }
            }
            return instance;
        }
    }

    public Font GetFont(string languageCode)
    {
        // A linear scan where the first entry with a matching code wins; defaultFont is returned
        // when none matches.
        for (int i = 0; i < fonts.Length; i++)
        {
            if (fonts[i].languageCode == languageCode)
            {
                return fonts[i].font;
            }
        }
        return defaultFont;
    }
}

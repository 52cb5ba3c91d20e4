/*
 * Keeps the hat, face and hand accessory entries configured in the inspector and looks them up by
 * id. Awake registers the scene instance and copies the arrays into one dictionary per accessory
 * kind, keeping the first entry for each id. Lookups return a copy of the matching entry, or the
 * first array entry when the id resolves to None. Each entry loads its prefab from Resources on
 * demand, and static helpers read the tint of an entry's painted material.
 */
using System.Collections.Generic;
using ALLETOR;
using UnityEngine;

public class AccesoriesDatabase : MonoBehaviour
{

    [Header("HAT ACCESSORIES")]
    public HatAccesoryPrefabEntry[] hatAccesoryEntries;

    [Header("FACE ACCESSORIES")]
    public FaceAccesoryPrefabEntry[] faceAccesoryEntries;


    [Header("HAND ACCESSORIES")]
    public HandAccesoryPrefabEntry[] handAccesoryEntries;


    /// <summary>
    /// Filled from the arrays in PopulateDictionaries and keyed by id, so lookups do not scan the
    /// arrays.
    /// </summary>
    private Dictionary<HatId, HatAccesoryPrefabEntry> hatAccesoryPrefabs = new Dictionary<HatId, HatAccesoryPrefabEntry>();
    private Dictionary<FaceId, FaceAccesoryPrefabEntry> faceAccesoryPrefabs = new Dictionary<FaceId, FaceAccesoryPrefabEntry>();
    private Dictionary<HandId, HandAccesoryPrefabEntry> handAccesoryPrefabs = new Dictionary<HandId, HandAccesoryPrefabEntry>();



    private static AccesoriesDatabase instance;

    // make this component like a singleton
    public static AccesoriesDatabase Instance
    {
        get
        {
            if (null == instance)
            {
                // Lazily finds the component in the scene if accessed before Awake has run;
                // returns null when none exists.
                instance = FindObjectOfType<AccesoriesDatabase>();
            }

            return instance;
        }
    }

    private void Awake()
    {
        instance = this;

        // Lookups made before this Awake run against empty dictionaries and get only the
        // None-handling in GetHat, GetFace and GetHand.
        PopulateDictionaries();
    }






    [System.Serializable]
    public struct HatAccesoryPrefabEntry
    {
        // ReSharper disable once InconsistentNaming

        [HideInInspector]
        public string name;

        
        public HatId id;
        private GameObject prefab;

        [AssetPath("t:prefab", "Assets/Resources/Accessories/Head", isPathRelative: true)]
        public string pref;

        [HideInInspector]
        public Material paintedMaterial;

        [Range(0, 1)]
        public float sinkToHeadValue;
        public bool hideCharaterParts;

        /// <summary>
        /// Each item pairs an unlock type with a coin value, and one accessory can list several
        /// items.
        /// </summary>
        public List<UnlockedBy> unlockedBy;

        public Rarity rarity;

        public GameObject Prefab 
        { 
            get
            {
                // Loads from Resources on first access and keeps the result in the private field
                // of this struct value; the path is the Resources-relative folder plus pref.
                if(prefab != null)
                {
                    return prefab;
                }
                prefab = Resources.Load<GameObject>("Accessories/Head/" + pref);
                

                return prefab;
            }  
        }

    }

    [System.Serializable]
    public struct FaceAccesoryPrefabEntry
    {
        [HideInInspector]
        public string name;

        public FaceId id;
        private GameObject prefab;

        [AssetPath("t:prefab", "Assets/Resources/Accessories/Face", isPathRelative: true)]
        public string pref;

        [HideInInspector]
        public Material paintedMaterial;

        [Range(0, 1)]
        public float sinkToHeadValue;

        public bool hideLeftEye;
        public bool hideRightEye;

        public List<UnlockedBy> unlockedBy;

        public Rarity rarity;

        public GameObject Prefab 
        { 
            get
            {
                if(prefab != null)
                {
                    return prefab;
                }
                prefab = Resources.Load<GameObject>("Accessories/Face/" + pref);
                

                return prefab;
            }  
        }

    }

    [System.Serializable]
    public struct HandAccesoryPrefabEntry
    {
        [HideInInspector]
        public string name;

        public HandId id;

        private GameObject prefabLeftHand;
        private GameObject prefabRightHand;

        [AssetPath("t:prefab", "Assets/Resources/Accessories/Hand", isPathRelative: true)]
        public string prefLeftHand;
        [AssetPath("t:prefab", "Assets/Resources/Accessories/Hand", isPathRelative: true)]
        public string prefRightHand;
        [HideInInspector]
        public Material paintedMaterialLeft;
        [HideInInspector]
        public Material paintedMaterialRight;
        
        public List<UnlockedBy> unlockedBy;

        public Rarity rarity;

        public GameObject PrefabLeftHand 
        { 
            get
            {
                if(prefabLeftHand != null)
                {
                    return prefabLeftHand;
                }
                // Each hand getter loads and caches its own side independently of the other.
                prefabLeftHand = Resources.Load<GameObject>("Accessories/Hand/" + prefLeftHand);
                

                return prefabLeftHand;
            }  
        }

        public GameObject PrefabRightHand 
        { 
            get
            {
                if(prefabRightHand != null)
                {
                    return prefabRightHand;
                }
                prefabRightHand = Resources.Load<GameObject>("Accessories/Hand/" + prefRightHand);
                

                return prefabRightHand;
            }  
        }
    }

    [System.Serializable]
    public struct UnlockedBy
    {
        [Tooltip("You only need to fill in the corresponding field from below")]
        public UnlockType unlock;

        public int coinValue;
    }

    public HatAccesoryPrefabEntry GetHat(HatId id)
    {
        HatAccesoryPrefabEntry entry = new HatAccesoryPrefabEntry();
        entry.id = HatId.None;
        // TryGetValue overwrites entry in either case, with the stored entry on a hit or the
        // default struct on a miss, so the None assignment above does not survive; the fallback
        // then applies whenever the resulting id equals HatId.None.
        hatAccesoryPrefabs.TryGetValue(id, out entry);

        if(entry.id == HatId.None)
        {
            // Falls back to the first configured hat, so hatAccesoryEntries must not be empty.
            entry = hatAccesoryEntries[0];
        }

        return entry;
    }

    public FaceAccesoryPrefabEntry GetFace(FaceId id)
    {
        FaceAccesoryPrefabEntry entry = new FaceAccesoryPrefabEntry();
        entry.id = FaceId.None;
        faceAccesoryPrefabs.TryGetValue(id, out entry);

        if(entry.id == FaceId.None)
        {
            // Same lookup and fallback rule as GetHat, using the first face entry.
            entry = faceAccesoryEntries[0];
        }

        return entry;
    }

    public HandAccesoryPrefabEntry GetHand(HandId id)
    {
        HandAccesoryPrefabEntry entry = new HandAccesoryPrefabEntry();
        entry.id = HandId.None;
        handAccesoryPrefabs.TryGetValue(id, out entry);

        if(entry.id == HandId.None)
        {
            entry = handAccesoryEntries[0];
        }

        return entry;
    }



    public void PopulateDictionaries()
    {
        //hat
        for(int i=0; i<hatAccesoryEntries.Length; i++)
        {
            // The first entry for an id wins and a later duplicate, e.g. a second entry for the
            // same HatId, is skipped; calling this again adds only ids not already present.
            if(!hatAccesoryPrefabs.ContainsKey(hatAccesoryEntries[i].id))
            {
                hatAccesoryPrefabs.Add(hatAccesoryEntries[i].id, hatAccesoryEntries[i]);
            }
            
        }

        //face
        for(int i=0; i<faceAccesoryEntries.Length; i++)
        {
            if(!faceAccesoryPrefabs.ContainsKey(faceAccesoryEntries[i].id))
            {
                faceAccesoryPrefabs.Add(faceAccesoryEntries[i].id, faceAccesoryEntries[i]);
            }
            
        }
    
        //hand
        for(int i=0; i<handAccesoryEntries.Length; i++)
        {
            if(!handAccesoryPrefabs.ContainsKey(handAccesoryEntries[i].id))
            {
                handAccesoryPrefabs.Add(handAccesoryEntries[i].id, handAccesoryEntries[i]);
            }
            
        }
    }

    /// <summary>
    /// Returns the painted material's colour, or Color.clear (all channels zero) when the entry has
    /// no painted material; both cases are logged.
    /// </summary>
    public static Color GetAccessoryColor(HatAccesoryPrefabEntry hat)
    {
        if(hat.paintedMaterial != null)
        {
            Color color = hat.paintedMaterial.color;
            Logger.Log(hat.id.ToString() + " paintedColor: " + color, color);
            return color;
            
        } else 
        {
            Logger.Log(hat.id.ToString() + " does not have painted material!");
            return Color.clear;
        }

    }

    public static Color GetAccessoryColor(FaceAccesoryPrefabEntry face)
    {
        if(face.paintedMaterial != null)
        {
            Color color = face.paintedMaterial.color;
            Logger.Log(face.id.ToString() + " paintedColor: " + color, color);
            return color;
            
        } else 
        {
            Logger.Log(face.id.ToString() + " does not have painted material!");
            return Color.clear;
        }
    }

    public static Color GetAccessoryColor(HandAccesoryPrefabEntry hand)
    {
        // The left-hand material takes precedence; the right-hand one is used only when the left
        // is missing.
        if(hand.paintedMaterialLeft != null)
        {
            Color color = hand.paintedMaterialLeft.color;
            Logger.Log(hand.id.ToString() + " paintedColorLeft: " + color, color);
            return color;
            
        } 
        if(hand.paintedMaterialRight != null)
        {
            Color color = hand.paintedMaterialRight.color;
            Logger.Log(hand.id.ToString() + " paintedColorRight: " + color, color);
            return color;
            
        } 

        
        Logger.Log(hand.id.ToString() + " does not have painted material!");
        return Color.clear;
        
    }
}

/*
 * Holds per-theme environment settings edited in the Unity inspector and offers them by ThemeId
 * through a scene singleton. Awake turns the serialized list into a dictionary, and GetThemeData
 * reads from it. Each theme carries spline entries, and each spline entry carries weighted prefab
 * entries, some of which have a flag paired with a per-prefab value.
 */
using AssetPathAttribute = ALLETOR.AssetPath;
using System.Collections.Generic;
using UnityEngine;

public class LevelEditorEnvironmentConfig : MonoBehaviour
{
    private static LevelEditorEnvironmentConfig instance;
    /// <summary>
    /// The field is set in Awake. Before Awake runs, the getter falls back to a scene search.
    /// </summary>
    public static LevelEditorEnvironmentConfig Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<LevelEditorEnvironmentConfig>();
            }

            return instance;
        }
    }

    public Material errorMaterial;

    [HideInInspector]
    public bool inverseSplineOffset=false;
    [HideInInspector]
    public bool globalPrefabXOffset=false;
    public List<ThemeData> themeDataList;
    private Dictionary<ThemeId, ThemeData> themeDataDictionary;

    /// <summary>
    /// Returns null for a theme with no entry. This depends on Awake having built the dictionary
    /// first.
    /// </summary>
    public ThemeData GetThemeData(ThemeId themeId)
    {
        if(!themeDataDictionary.ContainsKey(themeId))
        {
            return null;
        }

        return themeDataDictionary[themeId];
    }

    /// <summary>
    /// When a theme appears twice in the list, the first entry is kept and an error naming the
    /// theme is logged for each later one.
    /// </summary>
    private void Awake()
    {
        instance = this;
        themeDataDictionary = new Dictionary<ThemeId, ThemeData>();
        foreach(ThemeData themeData in themeDataList)
        {
            if(!themeDataDictionary.ContainsKey(themeData.theme))
            {
                themeDataDictionary.Add(themeData.theme, themeData);
            }
            else
            {
                Logger.LogError("Ez a téma kéteszer van configolva: " + themeData.theme);
            }
        }
    }

    [System.Serializable]
    public class ThemeData
    {
        public ThemeId theme;
        public Vector2 defaultEnvironmentDistanceMinMax;
        public List<EnvironmentSplineData> splineDataList;

        [System.Serializable]
        public class EnvironmentSplineData
        {
            public float mainSplineAndThisDistance = 0f;
            public bool checkConflictWithExistsEnvironmentElements;
            public bool checkConflictWithGamePlatforms;
            public float firstControlPointOffset = -1f;
            public float lastControlPointOffset = 1f;
            public float defaultEnvironmentScaleMultiplier = 1f;
            public Vector2 defaultEnvironmentPositionOffsetMinMaxXaxis;
            public Vector2 defaultEnvironmentPositionOffsetMinMaxYaxis;
            public Vector2 defaultEnvironmentRotationOffsetMinMaxYaxisIncrease;
            public bool rotateByAngle = false;
            public float angle = 90f;
            public Vector2 environmentDistanceMinMax;
            public bool overrideEnvironmentDistance = false;
            /// <summary>
            /// Several prefab entries can sit under one spline, each with its own weight.
            /// </summary>
            public List<EnvironmentPrefabData> environmentPrefabDataList;

            [System.Serializable]
            public class EnvironmentPrefabData
            {
                /// <summary>
                /// The AssetPath attribute stores the prefab as a path string, filtered to prefabs
                /// in that folder.
                /// </summary>
                [AssetPath("t:prefab", "Assets/Prefabs/Environments/Resources", true, false, true)]
                public string environmentPrefab;
                /// <summary>
                /// Each override flag sits directly above the per-prefab value it pairs with on the
                /// spline level.
                /// </summary>
                public bool overrideEnvironmentPositionOffsetMinMaxXaxis = false;
                public Vector2 positionOffsetMinMaxXaxis;
                public bool overrideEnvironmentPositionOffsetMinMaxYaxis = false;
                public Vector2 positionOffsetMinMaxYaxis;
                public bool overrideEnvironmentRotationOffsetMinMaxYaxisIncrease = false;
                public Vector2 rotationOffsetMinMaxYaxisIncrease;
                /// <summary>
                /// Weight is limited to 0 to 1 in the inspector.
                /// </summary>
                [Range(0, 1)]
                public float weight = 1f;
                public bool checkConflictWithExistsEnvironmentElements = true;
                public bool checkConflictWithGamePlatforms = true;
                public Vector2 environmentPrefabMinMaxScaleMultiplier = Vector2.one;

            }
        }
    }
}

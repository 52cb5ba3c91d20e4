/*
 * Keeps one instance of the world map environment prefab for the configured LOD under this object,
 * replacing it only when the LOD changes. Each instance's Static child is combined through
 * BatchingUtility.
 */
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class QualityCheckEnvironmentLOD : QualityCheck
{
    #region Fields

    public List<GameObject> worldmapEnvLODLevels;

    private GameObject worldMapEnvObject;
    private int instancedWorldMapEnvObjectLODlevel;

    #endregion

    #region Methods

    public override void UpdateQuality(QualitySettingsData qsd)
    {
        int lod = qsd.environmentLOD;

        // A LOD past the end of the list is clamped to the last entry, so with three prefabs a
        // requested LOD of 5 uses index 2.
        if (lod >= worldmapEnvLODLevels.Count)
        {
            lod = worldmapEnvLODLevels.Count - 1;
        }

        if (worldMapEnvObject == null)
        {
            worldMapEnvObject = Instantiate(worldmapEnvLODLevels[lod], transform);
            worldMapEnvObject.transform.SetAsFirstSibling(); //Set first to avoid suddenly shift to particles being set active. 

            BatchingUtility.Combine(worldMapEnvObject.transform.Find("Static").gameObject, false);
            instancedWorldMapEnvObjectLODlevel = lod;
        }
        else if (worldMapEnvObject != null)
        {
            // A new level destroys the old instance and builds the new one in its place, while the
            // same level leaves the instance untouched.
            if (instancedWorldMapEnvObjectLODlevel != lod)
            {
                Destroy(worldMapEnvObject);
                GameObject newWorldMapEnvObject = Instantiate(worldmapEnvLODLevels[lod], transform);
                newWorldMapEnvObject.transform.SetAsFirstSibling();

                BatchingUtility.Combine(newWorldMapEnvObject.transform.Find("Static").gameObject, false);
                instancedWorldMapEnvObjectLODlevel = lod;
                worldMapEnvObject = newWorldMapEnvObject;
            }
        }
    }
    #endregion
}

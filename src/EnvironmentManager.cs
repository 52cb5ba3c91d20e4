using System;
using System.Collections;
using System.Collections.Generic;
using FluffyUnderware.Curvy;
using UnityEngine;

/*
 * Loads and builds a level's scenery along its splines (the placed items and the ground), per
 * theme.
 */
public class EnvironmentManager : MonoBehaviour
{
    /// <summary>
    /// A scenery prefab's footprint radius and default scale and rotation.
    /// </summary>
    [Serializable]
    public class EnvironmentPrefabData
    {
        public float radius = 1f;
        public Vector3 defaultScale = Vector3.one;
        public Quaternion defaultRotation = Quaternion.identity;
    }

    public static EnvironmentManager Instance { get; private set; }

    [HideInInspector] public string environmentName;

    private void Awake()
    {
        Instance = this;
    }

    public void Initialize(bool inEditor, ThemeId themeId, int minHeight, CurvySpline spline = null)
    {
        throw new NotImplementedException();
    }

    public void LoadEnvironment(string name, ThemeId themeId, int minHeight)
    {
        throw new NotImplementedException();
    }

    public void LoadEnvironment(string name, ThemeId themeId, int minHeight, CurvySpline spline, out LevelEnvironmentData data)
    {
        throw new NotImplementedException();
    }

    public IEnumerator LoadEnvironment(string name, CurvySpline spline, Action<List<EnvironmentItem>> onSuccess, Action onFail, int count)
    {
        throw new NotImplementedException();
    }

    public void CreateGround(CurvySpline spline)
    {
        throw new NotImplementedException();
    }

    public EnvironmentItem CreateEnvironmentItem(EnvironmentItemData data)
    {
        throw new NotImplementedException();
    }

    public EnvironmentPrefabData GetEnvironmentPrefabData(string name)
    {
        throw new NotImplementedException();
    }

    public void RemoveAllEnvironmentItem()
    {
        throw new NotImplementedException();
    }

    public LevelEnvironmentData UpdateEnvironmentData()
    {
        throw new NotImplementedException();
    }
}

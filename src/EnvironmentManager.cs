/*
 * Loads and builds a level's scenery along its splines (the placed items and the ground), per
 * theme. An environment file (EnvironmentSaveFiles/<name>, a LevelEnvironmentData) lists items by
 * their Resources prefab name with world position, scale and rotation. The items of the level's
 * environment are children of the manager, kept in the order they were placed, so that the editor
 * can read them back; an endless segment's items and every ground are children of their spline
 * and go with it. The ground is one ground prefab per tile width along a spline, standing at the
 * level's lowest tile height.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FluffyUnderware.Curvy;
using UnityEngine;

public class EnvironmentManager : MonoBehaviour
{
    /// <summary>
    /// A scenery prefab's footprint radius and default scale and rotation.
    /// </summary>
    public class EnvironmentPrefabData
    {
        public float radius;
        public Vector3 defaultScale;
        public Quaternion defaultRotation;
    }

    private const string GroundName = "Ground";

    public static EnvironmentManager Instance { get; private set; }

    public GameObject groundPrefab;

    [HideInInspector] public string environmentName;

    private ThemeId themeId;
    private int minHeight;
    private List<EnvironmentItem> items = new List<EnvironmentItem>();

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Sets the theme and the lowest tile height of what follows, and lays the ground along the
    /// spline when one is given. inEditor is not read: the editor and the game place alike.
    /// </summary>
    public void Initialize(bool inEditor, ThemeId themeId, int minHeight, CurvySpline spline = null)
    {
        this.themeId = themeId;
        this.minHeight = minHeight;

        if (spline != null)
        {
            CreateGround(spline);
        }
    }

    public void LoadEnvironment(string name, ThemeId themeId, int minHeight)
    {
        LevelEnvironmentData data;
        LoadEnvironment(name, themeId, minHeight, null, out data);
    }

    /// <summary>
    /// Places the items of the environment file and, when a spline is given, lays the ground
    /// along it; gives the file's data back.
    /// </summary>
    public void LoadEnvironment(string name, ThemeId themeId, int minHeight, CurvySpline spline, out LevelEnvironmentData data)
    {
        environmentName = name;
        this.themeId = themeId;
        this.minHeight = minHeight;

        data = GameSplineData.Deserialize(FileManager.Load(name, FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.EnvironmentSave));
        foreach (EnvironmentItemData itemData in data.environmentItemDataList)
        {
            CreateEnvironmentItem(itemData);
        }

        if (spline != null)
        {
            CreateGround(spline);
        }
    }

    /// <summary>
    /// An endless segment's environment: the file's items moved to the start of the segment's
    /// spline (a segment is built from its spline's start) and made children of it, count items
    /// a frame. onFail runs when the file is missing.
    /// </summary>
    public IEnumerator LoadEnvironment(string name, CurvySpline spline, Action<List<EnvironmentItem>> onSuccess, Action onFail, int count)
    {
        string content = FileManager.Load(name, FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.EnvironmentSave);
        if (content == null)
        {
            onFail();
            yield break;
        }

        Vector3 start = spline.Interpolate(0f);
        List<EnvironmentItem> created = new List<EnvironmentItem>();
        foreach (EnvironmentItemData itemData in GameSplineData.Deserialize(content).environmentItemDataList)
        {
            created.Add(PlaceItem(itemData, start + itemData.position, spline.transform));
            if (created.Count % count == 0)
            {
                yield return null;
            }
        }

        onSuccess(created);
    }

    /// <summary>
    /// Lays the ground prefab at every tile width along the spline, at the lowest tile height and
    /// facing along the spline, under a "Ground" child of the spline that replaces its earlier one.
    /// </summary>
    public void CreateGround(CurvySpline spline)
    {
        Transform oldGround = spline.transform.Find(GroundName);
        if (oldGround != null)
        {
            Destroy(oldGround.gameObject);
        }

        Transform ground = new GameObject(GroundName).transform;
        ground.SetParent(spline.transform, false);

        float tileWidth = ConfigDatabase.Instance.levelConfig.tileWidth;
        float height = minHeight * ConfigDatabase.Instance.levelConfig.tileHeight;
        for (float distance = 0f; distance <= spline.Length; distance += tileWidth)
        {
            Vector3 position = spline.InterpolateByDistance(distance);
            position.y = height;
            Instantiate(groundPrefab, position, Quaternion.LookRotation(spline.GetTangentByDistance(distance)), ground);
        }
    }

    public EnvironmentItem CreateEnvironmentItem(EnvironmentItemData data)
    {
        EnvironmentItem item = PlaceItem(data, data.position, transform);
        items.Add(item);
        return item;
    }

    /// <summary>
    /// The prefab's EnvironmentItem radius and its own scale and rotation.
    /// </summary>
    public EnvironmentPrefabData GetEnvironmentPrefabData(string name)
    {
        EnvironmentItem prefab = Resources.Load<EnvironmentItem>(name);

        EnvironmentPrefabData data = new EnvironmentPrefabData();
        data.radius = prefab.radius;
        data.defaultScale = prefab.transform.localScale;
        data.defaultRotation = prefab.transform.localRotation;
        return data;
    }

    public void RemoveAllEnvironmentItem()
    {
        foreach (EnvironmentItem item in items)
        {
            Destroy(item.gameObject);
        }

        items.Clear();
        environmentName = null;
    }

    /// <summary>
    /// The environment as the placed items now stand, in the order they were placed.
    /// </summary>
    public LevelEnvironmentData UpdateEnvironmentData()
    {
        LevelEnvironmentData data = new LevelEnvironmentData(themeId);
        foreach (EnvironmentItem item in items)
        {
            data.environmentItemDataList.AddLast(new EnvironmentItemData(item.environmentType, item.transform.position, item.transform.localScale, item.scaleMultiplier, item.transform.rotation));
        }

        return data;
    }

    private EnvironmentItem PlaceItem(EnvironmentItemData data, Vector3 position, Transform parent)
    {
        EnvironmentItem item = Instantiate(Resources.Load<EnvironmentItem>(data.environmentType), position, data.rotation, parent);
        item.transform.localScale = data.scale;
        item.environmentType = data.environmentType;
        item.scaleMultiplier = data.scaleMultiplier;
        return item;
    }
}

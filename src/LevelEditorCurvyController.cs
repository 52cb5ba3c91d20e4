/*
 * The level editor's splines: the main game spline of the edited layer (a prefab of
 * Resources/Splines that becomes the layer's spline in the level data), the clones of the level's
 * main splines and the assistant splines, offset beside them, that scenery is placed along. The
 * clones and assistant splines are children of this controller. They are saved as GameSplineData
 * files (GameSplineSaveFiles/<environment>_<kind>_<i>) and loaded back onto a copy of the main
 * spline, since a prefab cannot be written while the game runs (FileManager.SavePrefab).
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelEditorCurvyController : MonoBehaviour
{
    public enum SplineType
    {
        Main,
        MainClone,
        Assitanat
    }

    public static LevelEditorCurvyController Instance { get; private set; }

    private List<GameSpline> mainSplineClones = new List<GameSpline>();
    private List<GameSpline> assistantSplines = new List<GameSpline>();

    private void Awake()
    {
        Instance = this;
    }

    private Level Level3D
    {
        get { return Level3DEditorController.Instance.levelRoot.GetComponentInChildren<Level>(); }
    }

    /// <summary>
    /// The 3D level's spline of the edited layer.
    /// </summary>
    public GameSpline ActualSpline()
    {
        return Level3D.GetSpline(LevelEditorController.Instance.ActualLayer);
    }

    /// <summary>
    /// Main: the Resources/Splines prefab becomes the edited layer's spline and the 3D level is
    /// rebuilt with it; the prefab is given back. MainClone and Assitanat: the saved spline file is
    /// laid onto a copy of the main spline, which is kept with the others of its kind.
    /// </summary>
    public GameSpline LoadGameSplinePrefab(string name, SplineType type)
    {
        if (type == SplineType.Main)
        {
            LevelEditorController.Instance.SetSplineToLevel(LevelEditorController.Instance.ActualLayer, name);
            StartCoroutine(LevelEditorController.Instance.Refresh3DLevel());
            return Resources.Load<GameSpline>(FileManager.curvyFilesFolderPath + "/" + name);
        }

        GameSplineData data = JsonUtility.FromJson<GameSplineData>(FileManager.Load(name, FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.GameSplineSave));
        GameSpline spline = Instantiate(ActualSpline(), Vector3.zero, Quaternion.identity, transform);
        spline.SplineName = name;
        spline.Initialize(data);
        (type == SplineType.MainClone ? mainSplineClones : assistantSplines).Add(spline);
        return spline;
    }

    /// <summary>
    /// Replaces the clones with a new clone of each layer's main spline.
    /// </summary>
    public List<GameSpline> CreateMainAssistantSplines()
    {
        DestroyAll(mainSplineClones);
        foreach (GameSpline spline in Level3D.SplinesForLayer.Values)
        {
            mainSplineClones.Add(Instantiate(spline, spline.transform.position, spline.transform.rotation, transform));
        }

        return new List<GameSpline>(mainSplineClones);
    }

    /// <summary>
    /// A copy of the parent spline moved by distance along the orientation (the other way when
    /// left), with a control point added before its first and after its last one, set off by the
    /// two offsets; the move runs on the copy over the next frames.
    /// </summary>
    public GameSpline CreateAssistantGameSpline(bool left, float distance, float firstControlPointOffset, float lastControlPointOffset, Vector3 orientation, GameSpline parent)
    {
        GameSpline spline = Instantiate(parent, parent.transform.position, parent.transform.rotation, transform);
        spline.StartCoroutine(spline.OffsetControlPointsListWihtTangent(left ? -distance : distance, firstControlPointOffset, lastControlPointOffset, orientation));
        assistantSplines.Add(spline);
        return spline;
    }

    public void DeleteAllAssistantGameSpline()
    {
        DestroyAll(assistantSplines);
    }

    public List<string> SaveAssistantGameSplines()
    {
        return SaveSplines(assistantSplines, "Assistant");
    }

    public List<string> SaveMainSplineClones()
    {
        return SaveSplines(mainSplineClones, "MainClone");
    }

    /// <summary>
    /// Writes each spline's data under the level's environment name, its kind and its number, and
    /// gives the names back in order.
    /// </summary>
    private List<string> SaveSplines(List<GameSpline> splines, string kind)
    {
        List<string> names = new List<string>();
        for (int i = 0; i < splines.Count; i++)
        {
            string name = LevelEditorController.Instance.EnvironmentName + "_" + kind + "_" + i;
            splines[i].SplineName = name;
            FileManager.Save(name, JsonUtility.ToJson(splines[i].ToGameSplineData()), FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.GameSplineSave, true);
            names.Add(name);
        }

        return names;
    }

    private void DestroyAll(List<GameSpline> splines)
    {
        foreach (GameSpline spline in splines)
        {
            Destroy(spline.gameObject);
        }

        splines.Clear();
    }
}

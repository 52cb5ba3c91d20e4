using System;
using System.Collections.Generic;
using UnityEngine;

/*
 * The level editor's splines: the main game spline, its clones and the assistant splines that
 * scenery is placed along. DeleteAllAssistantGameSpline destroys the assistant splines it holds.
 */
public class LevelEditorCurvyController : MonoBehaviour
{
    public enum SplineType
    {
        Main,
        MainClone,
        Assitanat
    }

    public static LevelEditorCurvyController Instance { get; private set; }

    private List<GameSpline> assistantSplines = new List<GameSpline>();

    private void Awake()
    {
        Instance = this;
    }

    public GameSpline ActualSpline()
    {
        throw new NotImplementedException();
    }

    public GameSpline LoadGameSplinePrefab(string name, SplineType type)
    {
        throw new NotImplementedException();
    }

    public List<GameSpline> CreateMainAssistantSplines()
    {
        throw new NotImplementedException();
    }

    public GameSpline CreateAssistantGameSpline(bool left, float distance, float height, float step, Vector3 offset, GameSpline parent)
    {
        throw new NotImplementedException();
    }

    public void DeleteAllAssistantGameSpline()
    {
        foreach (GameSpline spline in assistantSplines)
        {
            Destroy(spline.gameObject);
        }

        assistantSplines.Clear();
    }

    public List<string> SaveAssistantGameSplines()
    {
        throw new NotImplementedException();
    }

    public List<string> SaveMainSplineClones()
    {
        throw new NotImplementedException();
    }
}

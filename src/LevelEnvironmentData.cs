/*
 * The saved scenery of an editor level: its theme, the placed items and the names of the
 * assistant splines and main-spline clones.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

[Serializable]
[fsObject]
public class LevelEnvironmentData
{
    public ThemeId themeId;
    public LinkedList<EnvironmentItemData> environmentItemDataList = new LinkedList<EnvironmentItemData>();
    public List<string> assistantSplines;
    public List<string> mainSplineClones;

    public LevelEnvironmentData()
    {
    }

    public LevelEnvironmentData(ThemeId themeId)
    {
        this.themeId = themeId;
    }
}

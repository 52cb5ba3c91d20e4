/// <summary>
/// Plain data: level name, optional start-position override, theme and two flags.
/// </summary>
public class LevelEditorTestData
{
    public string levelName;
    public bool overrideStartPosition;
    public Position startPosition;
    public ThemeId themeId;
    public bool endless;
    public bool isGameData;
}

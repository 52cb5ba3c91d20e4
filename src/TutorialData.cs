/*
 * Scene data for a tutorial level: the level resource to play and the tutorial section it teaches.
 */
public class TutorialData
{
    public string levelResource;
    public int sectionNumber;
}

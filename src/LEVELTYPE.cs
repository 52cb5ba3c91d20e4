/*
 * Level kinds, each the build index of the scene that plays it: a 3D stage plays in the in-game
 * scene.
 */
public enum LEVELTYPE
{
    THREED = (int)Scenes.Ingame
}

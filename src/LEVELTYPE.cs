/*
 * Level kinds that open a scene of their own; the value is the scene's build index.
 */
public enum LEVELTYPE
{
    THREED = 6
}

/*
 * The slot an accessory goes into.
 */
public enum AccesoryType
{
    Hat,
    Hand
}

/*
 * How an accessory moves with its character.
 */
public enum AccessoriesMoveType
{
}

/*
 * Integer grid coordinate of a tile (index along the level, height, layer), used as a value key in
 * LevelData's sets and dictionaries. Equality compares all three fields, and both operators go
 * through Equals.
 */
using System;
using FullSerializer;
using UnityEngine;

[Serializable]
public struct Position
{
    #region Fields

    public int index;
    public int height;
    public int layer;

    #endregion

    #region Constructors

    /// <summary>
    /// The layer defaults to 0 when omitted.
    /// </summary>
    public Position(int index, int height, int layer = 0)
    {
        this.index = index;
        this.height = height;
        this.layer = layer;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gives axis access by number: 0 is index, 1 is height and 2 is layer. Any other number throws
    /// IndexOutOfRangeException on get or set.
    /// </summary>
    public int this[int i]
    {
        get
        {
            switch (i)
            {
                case 0:
                    return index;
                case 1:
                    return height;
                case 2:
                    return layer;
                default:
                    throw new IndexOutOfRangeException();
            }
        }
        set
        {
            switch (i)
            {
                case 0:
                    index = value;
                    break;
                case 1:
                    height = value;
                    break;
                case 2:
                    layer = value;
                    break;
                default:
                    throw new IndexOutOfRangeException();
            }
        }
    }

    #endregion

    #region Methods

    public override string ToString()
    {
        return string.Format("({0}, {1}, {2})", index, height, layer);
    }

    public override bool Equals(object obj)
    {
        var other = (Position) obj;
        if (index == other.index && height == other.height && layer == other.layer)
            return true;
        return false;
    }

    public static bool operator ==(Position positionA, Position positionB)
    {
        return positionA.Equals(positionB);
    }

    public static bool operator !=(Position positionA, Position positionB)
    {
        return !(positionA.Equals(positionB));
    }

    /// <summary>
    /// Adds component by component, so (1, 2, 0) + (3, -1, 1) is (4, 1, 1).
    /// </summary>
    public static Position operator +(Position positionA, Position positionB)
    {
        return new Position(positionA.index + positionB.index, positionA.height + positionB.height,
            positionA.layer + positionB.layer);
    }

    /// <summary>
    /// Counts only the index axis and ignores height and layer, so (3, 5, 0) to (7, 1, 2) gives 4
    /// whichever order the arguments take.
    /// </summary>
    public static int Distance(Position a, Position b)
    {
        return Mathf.Abs(a.index - b.index);
    }

    public int DistanceTo(Position other)
    {
        return Distance(this, other);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    #endregion
}

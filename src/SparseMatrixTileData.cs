/*
 * Keeps level tiles in a dictionary keyed by a hash of column, height and layer, so only stored
 * cells take memory and missing cells read back as new empty tiles. Each insert widens the cached
 * bounds, and each removal rebuilds them by rescanning every stored tile. CleanUp drops empty
 * tiles, and Trim drops tiles outside a narrow margin around the non-empty ones. The leftmost and
 * rightmost searches read the cached bounds, so those must be current before they are called. Only
 * the dictionary is serialized.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FullSerializer;

[fsObject]
public class SparseMatrixTileData : IEnumerable
{
    [fsProperty]
    Dictionary<int, TileData> data = new Dictionary<int, TileData>();

    [fsIgnore]
	int[] length = new int[3];

    [fsIgnore]
	int[] start = new int[] { int.MaxValue, int.MaxValue, int.MaxValue };

    public SparseMatrixTileData()
    {
    }

    public SparseMatrixTileData(SparseMatrixTileData other) : this()
    {
        // Each tile goes through TileData's copy constructor. The length and start arrays keep
        // their initial values.
        foreach (KeyValuePair<int, TileData> pair in other.data)
        {
            data.Add(pair.Key, new TileData(pair.Value));
        }
    }

    public void RemoveAt(int index, int height, int layer)
    {
        // The arithmetic is unchecked int, so large coordinates wrap rather than throw.
        int hash = 911 * 4643 + index;
        hash = hash * 4643 + height;
        hash = hash * 4643 + layer;
        data.Remove(hash);
        // A full rescan is needed because the removed tile may have set one of the bounds.
        RecalculateBoundsOnDelete();
    }

    public void CleanUp()
    {
        List<int> remove = new List<int>();
        // Keys are collected first because removing from a Dictionary while enumerating it throws.
        foreach (KeyValuePair<int, TileData> pair in data)
        {
            if (pair.Value.type == TileType.Empty)
            {
                remove.Add(pair.Key);
            }
        }
        foreach (int key in remove)
        {
            data.Remove(key);
        }
        RecalculateBoundsOnDelete();
    }

    [fsIgnore]
    public int Length
    {
        get
        {
            // Volume of the box from the origin to the bounds. For example, a lone tile at (4,2,1)
            // gives 5*3*2 = 30.
            return length[0] * length[1] * length[2];
        }
    }

    public int GetLength(int dimension)
    {
        return length[dimension];
    }

    [fsIgnore]
    public TileData this[Position p]
    {
        get
        {
            return this[p.index, p.height, p.layer];
        }
        set
        {
            this[p.index, p.height, p.layer] = value;
        }
    }

    [fsIgnore]
    public TileData this[int index, int height, int layer]
    {
        get
        {
            int hash = 911 * 4643 + index;
            hash = hash * 4643 + height;
            hash = hash * 4643 + layer;
			if (data.ContainsKey(hash))
				return data[hash];
            else
                return ReturnDefault(index, height, layer);
        }
        set
        {
            int hash = 911 * 4643 + index;
            hash = hash * 4643 + height;
            hash = hash * 4643 + layer;
            if(value.IsEmpty && value.type == TileType.Empty)
            {
                data.Remove(hash);
                RecalculateBoundsOnDelete();
                return;
            }
            data[hash] = value;
            // Bounds only grow here. A tile at (4,2,1) in an empty grid makes length {5,3,2} and
            // start {4,2,1}.
            RecalculateBoundsWhenInsert(index, height, layer);
        }
    }

    void RecalculateBoundsWhenInsert(int index, int height, int layer)
    {
        length[0] = Mathf.Max(length[0], index + 1);
        length[1] = Mathf.Max(length[1], height + 1);
        length[2] = Mathf.Max(length[2], layer + 1);

        start[0] = Mathf.Min(start[0], index);
        start[1] = Mathf.Min(start[1], height);
        start[2] = Mathf.Min(start[2], layer);
    }

    public IEnumerator<TileData> GetEnumerator()
    {
        foreach (KeyValuePair<int, TileData> pair in data)
        {
            yield return pair.Value;
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        foreach (KeyValuePair<int, TileData> pair in data)
        {
            yield return pair.Value;
        }
    }

    /// <summary>
    /// A new tile is built on every lookup, so writing to it does not change the grid.
    /// </summary>
    protected TileData ReturnDefault(int index, int height, int layer)
    {
        return new TileData(index, height, layer, TileType.Empty);
    }

    public void Trim()
    {
        // Minimums start at int.MaxValue and maximums at 0, so only non-empty tiles shape the box.
        int min_index = int.MaxValue;
        int min_height = int.MaxValue;
        int min_layer = int.MaxValue;
        int max_index = 0;
        int max_height = 0;
        int max_layer = 0;

        foreach (KeyValuePair<int, TileData> d in data)
        {
            if (d.Value.type != TileType.Empty)
            {
                min_index = Mathf.Min(min_index, d.Value.position.index);
                min_height = Mathf.Min(min_height, d.Value.position.height);
                min_layer = Mathf.Min(min_layer, d.Value.position.layer);
                max_index = Mathf.Max(max_index, d.Value.position.index);
                max_height = Mathf.Max(max_height, d.Value.position.height);
                max_layer = Mathf.Max(max_layer, d.Value.position.layer);
            }
        }

        // Keys are snapshotted so entries can be removed inside the loop. A tile survives up to
        // one column or height step outside the box, but it must lie within the layer range.
        List<int> keys = new List<int>(data.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            Position pos = data[keys[i]].position;
            if (pos.index > max_index + 1 || pos.index < min_index - 1 ||
                pos.height > max_height + 1 || pos.height < min_height - 1 ||
                pos.layer > max_layer || pos.layer < min_layer)
            {
                data.Remove(keys[i]);
            }
        }

        RecalculateBoundsOnDelete();
    }

    public void RecalculateBoundsOnDelete()
    {
        length = new int[3];

        start = new int[] { int.MaxValue, int.MaxValue, int.MaxValue };

        foreach (KeyValuePair<int, TileData> d in data)
        {
            length[0] = Mathf.Max(length[0], d.Value.position.index + 1);
            length[1] = Mathf.Max(length[1], d.Value.position.height + 1);
            length[2] = Mathf.Max(length[2], d.Value.position.layer + 1);

            start[0] = Mathf.Min(start[0], d.Value.position.index);
            start[1] = Mathf.Min(start[1], d.Value.position.height);
            start[2] = Mathf.Min(start[2], d.Value.position.layer);
        }
    }

    public Position GetLeftMost()
    {
        // Scans heights upward in layer 0 of the lowest column and returns the first non-empty
        // tile. If none is found within 100000 steps, it returns the default Position.
        int index = start[0];
        for (int i = 0; i < 100000; i++)
        {
            TileData d = this[index, i, 0];
            if (d.type != TileType.Empty)
            {
                return d.position;
            }
        }
        return default(Position);
    }

    public Position GetRightMost()
    {
        // The highest column is length[0]-1. The height scan is the same as in GetLeftMost.
        int index = length[0] - 1;
        for (int i = 0; i < 100000; i++)
        {
            TileData d = this[index, i, 0];
            if (d.type != TileType.Empty)
            {
                return d.position;
            }
        }
        return default(Position);
    }
}

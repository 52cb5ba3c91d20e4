/*
 * Converts a three-dimensional SparseMatrixTileData into a serializable flat list with its three
 * dimensions, and rebuilds the matrix from that list. Flatten and Inflate walk the same order: the
 * first index changes fastest, then the second, then the third. So the tile at [k, j, i] sits at
 * position k + maxIndex*j + maxIndex*maxHeight*i.
 */
using FullSerializer;
using System.Collections.Generic;
using UnityEngine;

[fsObject]
public class FlattenedLevelData {
    public int maxIndex;
    public int maxHeight;
    public int maxLayer;
    public List<TileData> tiles;

    public static FlattenedLevelData Flatten(ref SparseMatrixTileData tiles) {
        // A null input gives an object with zero dimensions and a null tile list, which Inflate
        // turns into an empty matrix because its loops never run.
        if (tiles == null) {
            return new FlattenedLevelData();
        }
        FlattenedLevelData flattenedLevelData = new FlattenedLevelData();
        flattenedLevelData.tiles = new List<TileData>(tiles.Length);
        flattenedLevelData.maxIndex = tiles.GetLength(0);
        flattenedLevelData.maxHeight = tiles.GetLength(1);
        flattenedLevelData.maxLayer = tiles.GetLength(2);
        for (int i = 0; i < flattenedLevelData.maxLayer; i++) {
            for (int j = 0; j < flattenedLevelData.maxHeight; j++) {
                for (int k = 0; k < flattenedLevelData.maxIndex; k++) {
                    flattenedLevelData.tiles.Add(tiles[k, j, i]);
                }
            }
        }
        return flattenedLevelData;
    }

    public static SparseMatrixTileData Inflate(FlattenedLevelData flattenedLevelData) {
        SparseMatrixTileData sparseMatrixTileData = new SparseMatrixTileData();
        for (int i = 0; i < flattenedLevelData.maxLayer; i++) {
            for (int j = 0; j < flattenedLevelData.maxHeight; j++) {
                for (int k = 0; k < flattenedLevelData.maxIndex; k++) {
                    // Example: with maxIndex 4 and maxHeight 3, the tile [1, 2, 1] is read from
                    // position 1 + 4*2 + 12*1 = 21.
                    sparseMatrixTileData[k, j, i] = flattenedLevelData.tiles[k + flattenedLevelData.maxIndex * j + flattenedLevelData.maxIndex * flattenedLevelData.maxHeight * i];
                }
            }
        }
        return sparseMatrixTileData;
    }
}

/*
 * Saves, loads and removes LevelData as JSON files through FileManager, using one shared
 * FullSerializer instance. Saving cleans up the tile matrix, serializes it to compressed JSON and
 * passes that through JsonHelper.FormatJson. Loading parses the text and deserializes it, and
 * returns null for empty content.
 */
using System;
using System.Collections.Generic;
using FullSerializer;
using UnityEngine;
using ALLETOR;

public static class SerializedLevelDataManager
{
    #region private members

    private static fsSerializer _serializer = new fsSerializer();
    private static Dictionary<string, SparseMatrixTileData> cache;
    private static Dictionary<string, Dictionary<int, SplineData>> cacheCurve = new Dictionary<string, Dictionary<int, SplineData>>();

    #endregion

    #region Constructor

    static SerializedLevelDataManager()
    {
        cache = new Dictionary<string, SparseMatrixTileData>();
    }
    #endregion

    #region public methods

    public static bool SaveLevelData(string fileName, LevelData levelData,
        FileManager.DirectoryType directoryType, FileManager.FileType fileType, bool overrideOldSave = false)
    {
        // A level without a matrix skips CleanUp and is serialized as it is.
        if (levelData.tiles != null)
            levelData.tiles.CleanUp();
        var json = JsonHelper.FormatJson(Serialize(levelData));
        // Forces a collection after each large serialization step, here and after loading.
        GC.Collect();
        return FileManager.Save(fileName, json, directoryType, fileType, overrideOldSave);
    }

    public static bool RemoveLevelData(string fileName,
        FileManager.DirectoryType directoryType, FileManager.FileType fileType)
    {
        return FileManager.Remove(fileName, directoryType, fileType);
    }

    public static LevelData LoadLevelData(string fileName,
        FileManager.DirectoryType directoryType, FileManager.FileType fileType)
    {
        var levelData = Deserialize(FileManager.Load(fileName,
            directoryType, fileType));
        GC.Collect();
        return levelData;
    }

    #endregion

    #region private methods

    private static string Serialize(LevelData serializedLevelData)
    {
        Logger.Log("Serialize: " + serializedLevelData);
        var data = fsData.Null;
        var res = _serializer.TrySerialize(serializedLevelData, out data);
        // In debug mode warnings also fail the assertion, and in every mode an outright failure
        // does.
        if (ALLETOR.DebugMode.IsDebug)
            res.AssertSuccessWithoutWarnings();
        res.AssertSuccess();

        return fsJsonPrinter.CompressedJson(data);
    }

    private static LevelData Deserialize(string content)
    {
        // Null or empty content gives null, so LoadLevelData and CreateFromSave can return null.
        if (string.IsNullOrEmpty(content))
            return null;
        var data = fsData.Null;
        var res = fsJsonParser.Parse(content, out data);
        if (ALLETOR.DebugMode.IsDebug)
            res.AssertSuccessWithoutWarnings();
        res.AssertSuccess();
        var levelData = default(LevelData);
        res = _serializer.TryDeserialize(data, ref levelData);
        if (ALLETOR.DebugMode.IsDebug)
            res.AssertSuccessWithoutWarnings();
        res.AssertSuccess();
        return levelData;
    }

    #endregion
}

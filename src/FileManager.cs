/*
 * Reads and writes text content as .bytes files under a project folder or the per-device
 * persistent data folder, or hands it to LevelEditorMemory for undo, redo and refresh. GetPath
 * combines a DirectoryType root with a FileType subfolder, and both Save and Load go through it;
 * loads from Resources during play use GetResourcesPath instead. Saved text is gzip-packed by
 * Compress behind an 8-byte header. Load accepts either that packing or plain text, falling back
 * to the text when decompression fails. Failures are logged or reported through two static events
 * rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Unity.IO.Compression;
using UnityEngine;
using Object = UnityEngine.Object;

public class FileManager
{
    public static string environmentFilesFolderPath = "EnvironmentSaveFiles";
    public static string levelFilesFolderPath = "LevelSaveFiles";
    public static string dailyLevelFilesFolderPath = "DailyLevelSaveFiles";
    public static string gameSplineSaveFolderPath = "GameSplineSaveFiles";
    public static string assistantGameSplineSaveFolderPath = "AssistantGameSplineSaveFiles";
    public static string curvyFilesFolderPath = "Splines";
    public static string resources = "Resources";
    /// <summary>
    /// Every disk Save reads this global switch; Load copes with either setting because it falls
    /// back to plain text.
    /// </summary>
    public static bool compressLevelSave = true;
    private static string profileFolderPath = "Profile";

    /// <summary>
    /// Lies under Application.dataPath, so ResourcesDirectory files land in SaveFiles/Resources
    /// inside the project, where Resources.Load finds them under their FileType folder name.
    /// </summary>
    private static string projectSaveFilesPath = Application.dataPath + "/SaveFiles";

    /// <summary>
    /// Writable per-device root used for GameDirectory.
    /// </summary>
    private static string gameSaveFilesPath =
        Application.persistentDataPath + "/SaveFiles";

    private static string levelBackupFolder = "Backups";
    private static string clipboardFolder = "Clipboards";
    private static string levelFileExtension = ".bytes";
    private static string prefabFileExtension = ".prefab";

    /// <summary>
    /// Both events start as empty handlers, so the class invokes them without a null check.
    /// </summary>
    public static Action<ErrorData> onExistsFileNotOverrideEvent = new Action<ErrorData>(a => { });
    public static Action<ErrorData> onFileNotExistsEvent = new Action<ErrorData>(a => { });

    /// <summary>
    /// Describes a failed save or load. On save failures content is the text that was not written.
    /// On load failures it carries the file name instead, and path is the full disk path that was
    /// looked for.
    /// </summary>
    public struct ErrorData
    {
        public string path;
        public String content;
        public DirectoryType directoryType;
        public FileType fileType;

        public ErrorData(string path, String content, DirectoryType directoryType, FileType fileType)
        {
            this.path = path;
            this.content = content;
            this.directoryType = directoryType;
            this.fileType = fileType;
        }
    }

    /// <summary>
    /// Memory bypasses the file system, and GetPath gives it no root.
    /// </summary>
    public enum DirectoryType
    {
        ResourcesDirectory,
        GameDirectory,
        Memory
    }

    /// <summary>
    /// Chooses the subfolder in GetPath and GetResourcesPath. The three memory types only matter in
    /// the memory branches of Save and Load.
    /// </summary>
    public enum FileType
    {
        None,
        LevelSave,
        DailyLevelSave,
        LevelBackupSave,
        LevelClipboardSave,
        LevelMemoryUndoSave,
        LevelMemoryRedoSave,
        LevelMemoryRefreshSave,
        LevelEditorProfileSave,
        EnvironmentSave,
        GameSplineSave,
        AssistantGameSplineSave,
        CurvyPrefab
    }


    /// <summary>
    /// Returns true after a disk write or a memory hand-off, and false when an existing file is
    /// kept or the write throws. For Memory, only the undo, redo and refresh types are stored; any
    /// other FileType is dropped yet still reported as success. overrideFile defaults to false, so
    /// saving the same name again fails until the caller passes true.
    /// </summary>
    public static bool Save(string fileName, string content, DirectoryType directoryType, FileType fileType,
        bool overrideFile = false)
    {
        if (directoryType != DirectoryType.Memory)
        {
            var path = GetPath(directoryType, fileType);
            string filePath = "";
            // Creating the folder first lets the write succeed on a fresh device or project.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // Backups get a time stamp in the pattern _yy_MM_dd_H_mm_ss, so each backup keeps its
            // own file unless two are made in the same second.
            if (fileType == FileType.LevelBackupSave)
            {
                filePath = path + "/" + fileName + System.DateTime.Now.ToString("_yy_MM_dd_H_mm_ss") +
                           levelFileExtension;
            }
            else
            {
                filePath = path + "/" + fileName + levelFileExtension;
            }

            // The existing file is left untouched and nothing is written; the event receives the
            // full path and the unsaved content.
            if (!overrideFile && File.Exists(filePath))
            {
                onExistsFileNotOverrideEvent(new ErrorData(filePath, content, directoryType, fileType));
                return false;
            }

            try
            {
                // Compressed saves write the raw Compress package. Plain saves use UTF-8 without a
                // byte-order mark, matching how Load reads text back.
                if (compressLevelSave)
                {
                    File.WriteAllBytes(filePath, Compress(content));
                }
                else
                {
                    File.WriteAllText(filePath, content, new UTF8Encoding(false));
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return false;
            }
        }
        else
        {
            // Undo and redo saves both go through CreateBackupToMemory, and the call does not pass
            // the FileType along.
            if (fileType == FileType.LevelMemoryRedoSave || fileType == FileType.LevelMemoryUndoSave)
            {
                LevelEditorMemory.Instance.CreateBackupToMemory(
                    LevelEditorMemory.LevelBackup.CreateNew(fileName, content));
            }
            else if (fileType == FileType.LevelMemoryRefreshSave)
            {
                LevelEditorMemory.Instance.CreateRefreshBackup(LevelEditorMemory.LevelBackup.CreateNew(fileName,
                    content));
            }
        }


        // Runs only on the success path, after disk and memory saves alike, since failures return
        // earlier.
        GC.Collect();

        return true;
    }


    public static bool SavePrefab(string fileName, GameObject go, FileType pathType)
    {
        GameObject prefab = null;

        string path = "Assets/Prefabs/";

        // For fileName Track this builds Assets/Prefabs/Splines/Resources/Splines/Track.prefab;
        // other types keep the bare folder.
        if (pathType == FileType.CurvyPrefab)
            path = path + curvyFilesFolderPath + "/Resources/" + curvyFilesFolderPath + "/" + fileName +
                   prefabFileExtension;


        if (prefab != null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }


    /// <summary>
    /// Tries the bytes as a Compress package first and falls back to textAsset when Decompress
    /// returns null or throws. For example, a byte array shorter than four bytes makes BitConverter
    /// throw; the catch logs it and the text is returned. The result is null only if both routes
    /// fail, for instance when textAsset is also null.
    /// </summary>
    public static string Load(byte[] byteAsset, string textAsset)
    {
        string jsonString = null;
        try
        {
            jsonString = Decompress(byteAsset);
            if (jsonString == null)
            {
                Logger.Log("Decompress failed, try if as not compressed");
                try
                {
                    jsonString = textAsset.ToString();
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }
            }
        }
        catch (Exception e)
        {
            // Decompress can throw outside its own try, for instance on a negative stored length,
            // so this catch repeats the plain-text fallback.
            Logger.LogException(e);
            if (jsonString == null)
            {
                Logger.Log("Decompress failed, try if as not compressed");
                try
                {
                    jsonString = textAsset.ToString();
                }
                catch (Exception e1)
                {
                    Logger.LogException(e1);
                }
            }
        }

        return jsonString;
    }

    /// <summary>
    /// Memory loads return early and never raise onFileNotExistsEvent. The path built here is used
    /// for disk reads and for error reports.
    /// </summary>
    public static string Load(string fileName, DirectoryType directoryType, FileType fileType)
    {
        string path = GetPath(directoryType, fileType) + "/" + fileName + levelFileExtension;
        string jsonString = null;

        // While playing, Resources files are read through Resources.Load by folder name and file
        // name without extension. In the editor outside play mode, ResourcesDirectory is read from
        // the project folder on disk instead.
        if (directoryType == DirectoryType.ResourcesDirectory && Application.isPlaying)
        {
            TextAsset asset = (TextAsset)Resources.Load(GetResourcesPath(fileType) + "/" + fileName);

            if (asset != null)
            {
                jsonString = Load(asset.bytes, asset.text);
            }
            else
            {
                onFileNotExistsEvent(new ErrorData(path, fileName, directoryType, fileType));
            }
        }
        else
        {
            if (directoryType == DirectoryType.Memory)
            {
                // Returns null when the matching undo, redo or refresh entry is absent.
                if (ExistsLavelSaveInMemory(fileName, fileType))
                {
                    return GetLevelSaveInMemory(fileName, fileType);
                }

                return null;
            }


            if (File.Exists(path))
            {
                // The file is read twice: as raw bytes for Decompress and as UTF-8 text for the
                // plain fallback.
                jsonString = Load(File.ReadAllBytes(path), File.ReadAllText(path, new UTF8Encoding(false)));
            }
            else
            {
                onFileNotExistsEvent(new ErrorData(path, fileName, directoryType, fileType));
            }
        }


        return jsonString;
    }

    /// <summary>
    /// Lists names without extension. Only ResourcesDirectory and GameDirectory are handled; Memory
    /// returns an empty list.
    /// </summary>
    public static LinkedList<string> GetFileNames(DirectoryType directoryType, FileType type)
    {
        LinkedList<string> fileNames = new LinkedList<string>();

        string path = "";

        if (directoryType == DirectoryType.ResourcesDirectory)
        {
            path = GetResourcesPath(type);
            Object[] objects = Resources.LoadAll(path);

            foreach (var o in objects)
            {
                // Keeps the text before the first dot, so an asset named Level.v2 is listed as
                // Level.
                fileNames.AddLast(o.name.Split('.')[0]);
            }
        }
        else if (directoryType == DirectoryType.GameDirectory)
        {
            // The GameDirectory listing always reads the Backups folder, whatever type is passed.
            path = GetPath(directoryType, FileType.LevelBackupSave);

            if (Directory.Exists(path))
            {
                foreach (var filePath in Directory.GetFiles(path, "*" + levelFileExtension))
                {
                    // Takes the part after the last slash or backslash as the file name, then drops
                    // everything from the first dot, which also removes .bytes.
                    var pathParts = filePath.Split('\\', '/');
                    fileNames.AddLast(pathParts[pathParts.Length - 1].Split('.')[0]);
                }
            }
        }

        return fileNames;
    }


    /// <summary>
    /// True only when the FileType is one of the three memory types and LevelEditorMemory reports
    /// an entry for that name; every other type gives false.
    /// </summary>
    public static bool ExistsLavelSaveInMemory(string levelName, FileType fileType)
    {
        return
            (fileType == FileType.LevelMemoryUndoSave && LevelEditorMemory.Instance.ExistsUndo(levelName)) ||
            (fileType == FileType.LevelMemoryRedoSave && LevelEditorMemory.Instance.ExistsRedo(levelName)) ||
            (fileType == FileType.LevelMemoryRefreshSave && LevelEditorMemory.Instance.ExistsRefreshBackup(levelName));
    }

    /// <summary>
    /// Applies the same tests as ExistsLavelSaveInMemory, then returns the content of Undo(),
    /// Redo() or Refresh(); those calls take no level name, so the name only gates the check.
    /// Returns null when no test passes.
    /// </summary>
    public static string GetLevelSaveInMemory(string levelName, FileType fileType)
    {
        string jsonString = null;

        if (fileType == FileType.LevelMemoryUndoSave && LevelEditorMemory.Instance.ExistsUndo(levelName))
        {
            jsonString = LevelEditorMemory.Instance.Undo().content;
        }
        else if (fileType == FileType.LevelMemoryRedoSave && LevelEditorMemory.Instance.ExistsRedo(levelName))
        {
            jsonString = LevelEditorMemory.Instance.Redo().content;
        }
        else if (fileType == FileType.LevelMemoryRefreshSave && LevelEditorMemory.Instance.ExistsRefreshBackup(levelName))
        {
            jsonString = LevelEditorMemory.Instance.Refresh().content;
        }

        return jsonString;
    }

    /// <summary>
    /// File.Delete does not throw for a missing file, so a missing file still returns true. Bad
    /// paths or access errors are logged and return false. ext lets callers delete files that are
    /// not .bytes.
    /// </summary>
    public static bool Remove(string fileName, DirectoryType directoryType, FileType fileType, string ext)
    {
        try
        {
            File.Delete(GetPath(directoryType, fileType) + "/" + fileName + ext);
            return true;
        }
        catch (Exception e)
        {
            Logger.LogException(e);
            return false;
        }
    }

    public static bool Remove(string fileName, DirectoryType directoryType, FileType fileType)
    {
        return Remove(fileName, directoryType, fileType, levelFileExtension);
    }

    /// <summary>
    /// Deletes the FileType folder and everything in it. A missing folder makes Directory.Delete
    /// throw, and the method returns false.
    /// </summary>
    public static bool DeleteDirectory(DirectoryType directoryType, FileType fileType)
    {
        var fileDeleted = true;
        try
        {
            Directory.Delete(GetPath(directoryType, fileType), true);
        }
        catch (Exception e)
        {
            fileDeleted = false;
            Logger.LogException(e);
        }

        return fileDeleted;
    }


    /// <summary>
    /// Maps a FileType to its folder name relative to a Resources root. Types without a case return
    /// null; concatenated into Load's path, that null becomes empty, so Resources is asked for
    /// /fileName.
    /// </summary>
    public static string GetResourcesPath(FileType type)
    {
        string path = null;

        if (type == FileType.LevelSave)
        {
            path = levelFilesFolderPath;
        }
        else if (type == FileType.DailyLevelSave)
        {
            path = dailyLevelFilesFolderPath;
        }
        else if (type == FileType.CurvyPrefab)
        {
            path = curvyFilesFolderPath;
        }
        else if (type == FileType.EnvironmentSave)
        {
            path = environmentFilesFolderPath;
        }
        else if (type == FileType.GameSplineSave)
        {
            path = gameSplineSaveFolderPath;
        }

        return path;
    }

    /// <summary>
    /// Joins a DirectoryType root with a FileType subfolder; for example, GameDirectory with
    /// LevelSave gives persistentDataPath/SaveFiles/LevelSaveFiles. Memory leaves the root null, so
    /// concatenation starts from empty, as in /LevelSaveFiles. Types without a case add no
    /// subfolder.
    /// </summary>
    public static string GetPath(DirectoryType directoryType, FileType fileType)
    {
        string path = null;

        if (directoryType == DirectoryType.ResourcesDirectory)
        {
            path = projectSaveFilesPath + "/" + resources;
        }
        else if (directoryType == DirectoryType.GameDirectory)
        {
            path = gameSaveFilesPath;
        }

        switch (fileType)
        {
            case FileType.LevelSave:
                path = path + "/" + levelFilesFolderPath;
                break;

            case FileType.DailyLevelSave:
                path = path + "/" + dailyLevelFilesFolderPath;
                break;

            case FileType.LevelBackupSave:
                path = path + "/" + levelBackupFolder;
                break;

            case FileType.LevelClipboardSave:
                path = path + "/" + clipboardFolder;
                break;

            case FileType.LevelEditorProfileSave:
                path = path + "/" + profileFolderPath;
                break;

            case FileType.EnvironmentSave:
                path = path + "/" + environmentFilesFolderPath;
                break;

            case FileType.GameSplineSave:
                path = path + "/" + gameSplineSaveFolderPath;
                break;
            case FileType.AssistantGameSplineSave:
                path = path + "/" + assistantGameSplineSaveFolderPath;
                break;
        }


        return path;
    }


    /// <summary>
    /// Package layout: bytes 0 to 3 hold a fixed marker int, bytes 4 to 7 the uncompressed UTF-8
    /// length, then the gzip stream. For example, text of 1000 UTF-8 bytes that gzips to 300 bytes
    /// yields a 308-byte array whose bytes 4 to 7 hold 1000. BitConverter uses the machine's byte
    /// order, and Decompress reads both ints the same way.
    /// </summary>
    public static byte[] Compress(string text)
    {
        var utf8 = new UTF8Encoding(false);
        // Incase we get some crazy characters
        // in our text we should encode it as UTF8
        // which is what the StreamWriter does by
        // default when we pass in a string
        byte[] data = utf8.GetBytes(text);
        var compressed = new MemoryStream();

        // leaveOpen is true because disposing the GZipStream writes the final gzip block, and the
        // MemoryStream must still be readable afterwards.
        using (var gzip = new GZipStream(compressed, CompressionMode.Compress, true))
        {
            gzip.Write(data, 0, data.Length);
        }

        // Rewinds before reading; otherwise Read would start at the end and copy nothing.
        compressed.Position = 0;

        // copy the gzip stream into a new byte[] array
        var compressedBytes = new byte[compressed.Length];
        compressed.Read(compressedBytes, 0, compressedBytes.Length);


        // This is important!
        // Write out a marker as the first 4 bytes and the uncompressed data length as the next 4 bytes.
        var package = new byte[compressedBytes.Length + 4 + 4];
        System.Buffer.BlockCopy(compressedBytes, 0, package, 8, compressedBytes.Length);
        System.Buffer.BlockCopy(BitConverter.GetBytes(data.Length), 0, package, 4, 4);
        System.Buffer.BlockCopy(BitConverter.GetBytes(13303790), 0, package, 0, 4);

        return package;
    }

    /// <summary>
    /// Reverses Compress. The first int decides the layout: without the marker, the buffer is read
    /// as a plain length prefix followed by gzip data. A length above a fixed limit returns null so
    /// Load can use the text instead.
    /// </summary>
    public static string Decompress(byte[] gZipBuffer)
    {
        using (var compressedStream = new MemoryStream())
        {
            int dataLength;

            //Check if dataLength is stored to bytes, else use old method
            if (BitConverter.ToInt32(gZipBuffer, 0) == 13303790)
            {
                dataLength = BitConverter.ToInt32(gZipBuffer, 4);
                // Copies only the gzip bytes after the 8-byte header into the stream.
                compressedStream.Write(gZipBuffer, 8, gZipBuffer.Length - 4 - 4);
            }
            else
            {
                dataLength = BitConverter.ToInt32(gZipBuffer, 0);
                compressedStream.Write(gZipBuffer, 4, gZipBuffer.Length - 4);
                Logger.LogWarning("DECOMPRESSING " + dataLength + " BYTES, this is most likely not compressed");
                if (dataLength > 1069218683)
                {
                    return null;
                }
            }


            // The stored length sizes the output exactly; a negative value makes this allocation
            // throw, and Load catches it.
            var buffer = new byte[dataLength];

            compressedStream.Position = 0;
            using (var gZipStream =
                   new GZipStream(compressedStream, CompressionMode.Decompress))
            {
                try
                {
                    int offset = 0;
                    int read;
                    // Read may return fewer bytes than asked for, so the loop continues until the
                    // buffer is full or the stream ends.
                    while (offset < buffer.Length &&
                           (read = gZipStream.Read(buffer, offset, buffer.Length - offset)) > 0)
                    {
                        offset += read;
                    }
                }
                catch (Exception e)
                {
                    Logger.Log("Failed to decompress, exception: " + e.Message);
                    return null;
                }
            }

            var utf8 = new UTF8Encoding(false);
            return utf8.GetString(buffer);
        }
    }
}

/*
 * Keeps an in-memory undo and redo history of level snapshots, each a name and content pair, plus
 * one separate refresh snapshot. The undo list's last entry is the current state. Undo and Redo
 * move the last entry between the two lists and return the new current state. The lists are
 * created in Awake; the Instance getter finds an existing object or creates one from the "Level
 * Memory" resource.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelEditorMemory : MonoBehaviour
{
    public struct LevelBackup
    {
        public string levelName;
        public string content;

        public static LevelBackup CreateNew(string levelName, string content)
        {
            return new LevelBackup()
            {
                levelName = levelName,
                content = content
            };
        }
    }

    private static LevelEditorMemory instance;
    public static LevelEditorMemory Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<LevelEditorMemory>();
            }
            if (instance == null)
            {
                // When none is in the scene, one is made from the resource and placed under the
                // level editor controller.
                LevelEditorMemory memory = Instantiate(Resources.Load<LevelEditorMemory>("Level Memory"));
                memory.transform.parent = LevelEditorController.Instance.transform;
                instance = memory;
            }
            return instance;
        }
    }

    private LinkedList<LevelBackup> undoBackupList;
    private LinkedList<LevelBackup> redoBackupList;

    private LevelBackup? refreshBackup;

    /// <summary>
    /// A snapshot of a different level drops the previous undo history, and every new snapshot
    /// drops the redo history.
    /// </summary>
    public void CreateBackupToMemory(LevelBackup backup)
    {
        if (undoBackupList.Last != null)
        {
            if (undoBackupList.Last.Value.levelName != backup.levelName)
            {
                undoBackupList.Clear();
            }
        }
        redoBackupList.Clear();
        undoBackupList.AddLast(backup);
    }

    public void CreateRefreshBackup(LevelBackup backup)
    {
        refreshBackup = backup;
    }

    /// <summary>
    /// More than one entry is needed because Undo drops the current state and returns the one
    /// before it. The last entry must also belong to this level.
    /// </summary>
    public bool ExistsUndo(string levelName)
    {
        if (undoBackupList.Count > 1)
        {
            if (undoBackupList.Last.Value.levelName == levelName)
            {
                return true;
            }
        }

        return false;
    }

    public bool ExistsRedo(string levelName)
    {
        if (redoBackupList.Count > 0)
        {
            if (redoBackupList.Last.Value.levelName == levelName)
            {
                return true;
            }
        }

        return false;
    }

    public bool ExistsRefreshBackup(string levelName)
    {
        return (refreshBackup != null && refreshBackup.Value.levelName == levelName);
    }

    /// <summary>
    /// Undo [A, B, C] with redo [] becomes undo [A, B] and redo [C], returning B. Call only when
    /// ExistsUndo is true.
    /// </summary>
    public LevelBackup Undo()
    {
        redoBackupList.AddLast(undoBackupList.Last.Value);
        undoBackupList.RemoveLast();
        return undoBackupList.Last.Value;
    }

    /// <summary>
    /// Reverses Undo: undo [A, B] with redo [C] becomes undo [A, B, C] and redo [], returning C.
    /// Call only when ExistsRedo is true.
    /// </summary>
    public LevelBackup Redo()
    {
        undoBackupList.AddLast(redoBackupList.Last.Value);
        redoBackupList.RemoveLast();
        return undoBackupList.Last.Value;
    }

    public LevelBackup Refresh()
    {
        // Call only when ExistsRefreshBackup is true, since the slot may be empty.
        return refreshBackup.Value;
    }

    // Use this for initialization
    void Awake()
    {
        instance = this;

        // Both lists exist only after Awake; calls made earlier find them null.
        undoBackupList = new LinkedList<LevelBackup>();
        redoBackupList = new LinkedList<LevelBackup>();
    }
}

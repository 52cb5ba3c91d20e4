/*
 * Organises mesh batching as a tree of batchers. Register walks a mesh's submeshes, asks the
 * subclass for an existing child batcher or a new one, records that child in a per-filter set and
 * passes the registration down. UnRegister and SetVisible use those per-filter sets to reach
 * exactly the children a filter was given. Changes set isDirty (triangles only) and isFullyDirty
 * (whole geometry). The two Rebuild methods descend into the children carrying the matching flag,
 * then clear it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public abstract class AbstractBatcher : MonoBehaviour
{
    [Serializable]
    public class FilterWithSubMeshIndecies
    {
        public MeshFilter filter;
        public int[] subMeshIndecies;
        public Batchable batchable;
    }

    [Serializable]
    public class ExtraData
    {
        public Vector2 gridIndex;
        public List<FilterWithSubMeshIndecies> filterWithSubmeshIndecies = new List<FilterWithSubMeshIndecies>();
        public Material material;
    }

    /// <summary>
    /// Maps each filter to every child batcher holding part of it; having a key here is what counts
    /// as registered.
    /// </summary>
    protected Dictionary<MeshFilter, HashSet<AbstractBatcher>> filterToLowerLevelBatch = new Dictionary<MeshFilter, HashSet<AbstractBatcher>>();
    protected List<AbstractBatcher> allLowerLevel = new List<AbstractBatcher>();
    public bool isDirty = false;
    public bool isFullyDirty = false;
    public ExtraData data;
    public AbstractBatcher parentBatch;

    protected Dictionary<object, AbstractBatcher> breakerConditionToBatch = new Dictionary<object, AbstractBatcher>();

    protected abstract AbstractBatcher CreateLowerLevel(MeshFilter filter, MeshRenderer renderer, int subMeshIndex);
    protected abstract AbstractBatcher GetLowerLevelBatcher(MeshFilter filter, MeshRenderer renderer, int subMeshIndex);

    protected abstract bool CareAboutSubMeshes();


    /// <summary>
    /// Keys are gathered before removal because removing from a Dictionary while enumerating it
    /// throws.
    /// </summary>
    public void OnBatchDestroyed(AbstractBatcher child)
    {
        allLowerLevel.Remove(child);

        List<object> keyCollector = new List<object>();
        foreach (var pair in breakerConditionToBatch)
        {
            if (pair.Value == child)
            {
                keyCollector.Add(pair.Key);
            }
        }

        foreach (var key in keyCollector)
        {
            breakerConditionToBatch.Remove(key);
        }
    }

    protected virtual bool shouldDestruct
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Each child's flag is cleared as soon as its call returns, even if that child defers the
    /// actual work.
    /// </summary>
    public virtual void RebuildFully()
    {
        for (int i = 0; i < allLowerLevel.Count; i++)
        {
            if (allLowerLevel[i].isFullyDirty)
            {
                allLowerLevel[i].RebuildFully();
                allLowerLevel[i].isFullyDirty = false;
            }
        }
    }

    public virtual void RebuildDirty()
    {
        for (int i = 0; i < allLowerLevel.Count; i++)
        {
            if (allLowerLevel[i].isDirty)
            {
                allLowerLevel[i].RebuildDirty();
                allLowerLevel[i].isDirty = false;
            }
        }
    }


    private bool IsAlreadyRegistered(MeshFilter filter)
    {
        return filterToLowerLevelBatch.ContainsKey(filter);
    }



    /// <summary>
    /// Flags are set before the loop, so an early return when CreateLowerLevel yields null still
    /// leaves them set. When CareAboutSubMeshes is false, only the submesh 0 pass runs and that one
    /// child receives the whole filter.
    /// </summary>
    public virtual void Register(MeshFilter filter, MeshRenderer renderer)
    {
        if (IsAlreadyRegistered(filter))
        {
            return;
        }


        isFullyDirty = true;
        isDirty = true;

        for (int i = 0; i < filter.sharedMesh.subMeshCount; i++)
            {
            var batcher = GetLowerLevelBatcher(filter, renderer, i);
            if (batcher == null)
            {
                batcher = CreateLowerLevel(filter, renderer, i);
                if (batcher == null)
                {
                    return;
                }

                allLowerLevel.Add(batcher);

            }

            // Recorded before the child's Register, so the filter already counts as registered at
            // this level.
            AddToSet(filter, batcher);

            batcher.Register(filter, renderer);

            if (!CareAboutSubMeshes()) break;
        }
    }

    void AddToSet(MeshFilter filter, AbstractBatcher batcher)
    {
        GetSet(filter).Add(batcher);
    }

    protected HashSet<AbstractBatcher> GetSet(MeshFilter filter)
    {

        HashSet<AbstractBatcher> s;
        if (!filterToLowerLevelBatch.TryGetValue(filter, out s))
        {
            s = new HashSet<AbstractBatcher>();
            filterToLowerLevelBatch.Add(filter, s);
        }
        return s;
    }
    /// <summary>
    /// GetSet adds an empty set for an unknown filter and the final Remove drops it again, so no
    /// entry is left behind.
    /// </summary>
    public virtual void UnRegister(MeshFilter filter, MeshRenderer renderer)
    {
        isFullyDirty = true;
        isDirty = true;

        foreach (var batcher in GetSet(filter))
        {
            batcher.UnRegister(filter, renderer);
        }

        filterToLowerLevelBatch.Remove(filter);
    }

    /// <summary>
    /// Visibility only changes which triangles are drawn, so only isDirty is set.
    /// </summary>
    public virtual void SetVisible(bool visible, MeshFilter filter, MeshRenderer renderer)
    {
        if (!IsAlreadyRegistered(filter))
        {
            return;
        }

        isDirty = true;

        foreach (var batcher in GetSet(filter))
        {
            batcher.SetVisible(visible, filter, renderer);
        }

    }
}

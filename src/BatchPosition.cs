using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 1th level - split objects by their position
/// </summary>
public class BatchPosition : AbstractBatcher {

	/// <summary>
	/// declare and setup a width & height of the grid, rotation and plane in world space
	/// </summary>
	public float angle = 30;
	public float width = 40;
	public float height = 20;

	
	private static Dictionary<string, BatchPosition> instances = new Dictionary<string, BatchPosition>();
	public string tag;
	


	/// <summary>
	/// create and configure grid by it's tag from BatchConfig file
	/// </summary>
	/// <param name="tag">Tag.</param>
	public static BatchPosition InstanceWithTag(string tag)
	{
		BatchPosition ret = null;
		instances.TryGetValue(tag ?? "", out ret);

		//try to find old one with such tag in the scene
		if(ret == null) {
			var tmp = FindObjectsOfType<BatchPosition>();
			for (int i = 0; i < tmp.Length; i++) {
				instances[tmp[i].tag ?? ""] = tmp[i];
				if( tmp[i].tag == tag) {
					ret = tmp[i];
				}
			}
		}

		//if not found - lets create and configure a fresh one
		if(ret == null) {
			var go = new GameObject("Batch [" + tag + "]");
			ret = go.AddComponent<BatchPosition>();

			var cfg = Resources.Load<BatchConfig>("BatchConfig").Find(tag);
			ret.width = cfg.width;
			ret.height = cfg.height;
			ret.angle = cfg.angle;
			ret.tag = tag;

			instances[ret.tag ?? ""] = ret;
		}

		return ret;
	}


	/// <summary>
	/// return grid for empty tag
	/// </summary>
	/// <value>The instance.</value>
	public static BatchPosition Instance {
		get {
			return InstanceWithTag(null);
		}
	}


	protected override bool shouldDestruct {
		get {
			return false;
		}
	}


	void Update()
	{
		RebuildFully();
		RebuildDirty();
	}



	Vector2 GetGridPos(MeshFilter filter, MeshRenderer renderer)
	{
		Vector3 rot = Quaternion.AngleAxis(angle, Vector3.up) * renderer.transform.position;

		Vector2 pos;
		pos.x = Mathf.RoundToInt(rot.x / width);
		pos.y = Mathf.RoundToInt(rot.z / height);

		return pos;
	}


	protected override AbstractBatcher CreateLowerLevel (MeshFilter filter, MeshRenderer renderer, int subMeshIndex)
	{
		var gridPos = GetGridPos(filter, renderer);

		var go = new GameObject("Level 1 - " + gridPos);
		go.transform.SetParent(transform, false);

		var batch = go.AddComponent<BatchMaterial>();
		batch.parentBatch = this;
		batch.data = new ExtraData();
		batch.data.gridIndex = gridPos;

		breakerConditionToBatch.Add(gridPos, batch);

		return batch;
	}


	protected override AbstractBatcher GetLowerLevelBatcher (MeshFilter filter, MeshRenderer renderer, int subMeshIndex)
	{
		var pos = GetGridPos(filter, renderer);

		AbstractBatcher ret = null;
		breakerConditionToBatch.TryGetValue(pos, out ret);

		return ret;
	}


	protected override bool CareAboutSubMeshes ()
	{
		return false;
	}
}

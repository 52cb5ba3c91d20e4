/*
 * Serializable named accessory group holding its type, its hat, face and hand id lists, and two
 * placements, one for hands.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GroupObject
{
	public string groupName;

	public AccesoryType accType;

	public List<HatId> hatList;

	public List<FaceId> faceList;

	public List<HandId> handList;

	public AccessoryTransform transform;

	public AccessoryTransform transformHand;

	public GroupObject()
	{
	}
}

using System;
using UnityEngine;

/// <summary>
/// An item placed in the store: which item, where and how it is turned (GridObject.rotationState).
/// </summary>
[Serializable]
public class ParkingItemData
{
	public string categoryIndex;
	public string itemIndex;
	public Vector3 position;
	public int rotationState;
}

using UnityEngine;

/// <summary>
/// A spot beside a facility that agents walk to. PathChecker sets checkedBlocking, and isBlocked when
/// no path leads there from the door.
/// </summary>
public class EntrancePoint : MonoBehaviour {

	public bool checkedBlocking;
	public bool isBlocked;
}

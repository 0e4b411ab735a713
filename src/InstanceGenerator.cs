using UnityEngine;

/// <summary>
/// Holds the prefabs that ambient walkers are made from.
/// </summary>
public class InstanceGenerator : MonoBehaviour {

	public GameObject[] p_toBeGenerated;
}

using UnityEngine;

/// <summary>
/// Base of the notes shown over store items. While MasterEnabled is false (design mode) no note
/// shows, whatever its own state.
/// </summary>
public class ItemNote : MonoBehaviour {
	public static bool MasterEnabled = true;
}

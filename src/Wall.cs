using UnityEngine;

/// <summary>
/// Marker component for walls, with no behaviour of its own.
/// </summary>
public class Wall : MonoBehaviour {}

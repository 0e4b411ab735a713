using UnityEngine;

/// <summary>
/// Marks where a served object is parented on a table.
/// </summary>
public class AttachPoint : MonoBehaviour {}

using UnityEngine;

/// <summary>
/// Marks where a customer or staff stands at a facility (chair seat, host desk, door).
/// </summary>
public class StayPoint : MonoBehaviour {}

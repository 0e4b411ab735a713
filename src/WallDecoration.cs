using UnityEngine;

/// <summary>
/// Facility type for wall decorations, with no added behaviour.
/// </summary>
public class WallDecoration : NormalFacility {}

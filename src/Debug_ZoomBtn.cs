/*
 * A component with no members, so it adds no behavior to its object.
 */
using UnityEngine;

public class Debug_ZoomBtn : MonoBehaviour {
}

using UnityEngine;

/// <summary>
/// Marks a page dot under a book's display bar, so the book can find and clear its dots.
/// </summary>
public class DisplayPageIcon : MonoBehaviour {
}

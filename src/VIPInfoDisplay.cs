/*
 * Holds a TextMesh for showing a value; it has no behavior of its own.
 */
using UnityEngine;

public class VIPInfoDisplay : MonoBehaviour
{
    public TextMesh theDisplayValueText;
}

/*
 * Context-menu helper that at once destroys each collider on this object and its active children.
 */
using UnityEngine;

public class Temp_removeCollider : MonoBehaviour
{
    [ContextMenu("Remove Colliders")]
    void removeC()
    {
        Collider[] cs = GetComponentsInChildren<Collider>();

        foreach (Collider c in cs)
        {
            DestroyImmediate(c);
        }
    }
}

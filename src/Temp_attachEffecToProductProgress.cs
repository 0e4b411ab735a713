/*
 * Context-menu helper that assigns one effect transform to every ProductProgress on this object
 * and its active children.
 */
using UnityEngine;

public class Temp_attachEffecToProductProgress : MonoBehaviour
{
    public Transform p_effect;

    [ContextMenu("Attach Effect to all children ProductProgress")]
    void init()
    {
        ProductProgress[] productProgress = GetComponentsInChildren<ProductProgress>();

        foreach (ProductProgress pp in productProgress)
        {
            pp.p_progressEffect = p_effect;
        }
    }
}

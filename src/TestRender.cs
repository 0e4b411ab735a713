/*
 * Logs A when a camera starts rendering this object and B when no camera does.
 */
using UnityEngine;

public class TestRender : MonoBehaviour
{
  
    void OnBecameVisible()
    {
        Debug.Log("A");

    }

    void OnBecameInvisible()
    {
        Debug.Log("B");
    }
}

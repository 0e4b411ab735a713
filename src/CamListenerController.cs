/*
 * Each frame, places this object in its parent's space from the shared touch-orbit offset.
 */
using UnityEngine;

public class CamListenerController : MonoBehaviour {

    public GameObject cam;
    public GameObject focusPt;

    public void Update()
    {
        updateListenerZPos();
    }

    public void updateListenerZPos()
    {
        Vector2 vec = GameController.GetInstance().touchOrbit.offset;
        // An offset of (2, 3) becomes local position (2, 0, -3); local y stays zero.
        gameObject.transform.localPosition = new Vector3(vec.x, 0, -vec.y);
    }

}

/*
 * Hides container and its associated objects and shows the opposite ones when container's forward
 * points the same way as faceCamera's, meaning a positive dot product. Otherwise it does the
 * reverse. Awake runs Update once with _isInited false to force every object into a consistent
 * state, and later frames only switch when container's state changes.
 */
using UnityEngine;

public class FaceCamCheckEnabler : MonoBehaviour {
	public Transform faceCamera;
	public GameObject container;
    public GameObject[] associatedContainers;
    public GameObject[] oppositeContainers;
    private bool _isInited = false;
	public bool isActive{
		get{
			return container.activeInHierarchy;
		}
	}
	
	void Awake(){
		Update();
		_isInited = true;
	}
	
	void Update () {
		if(Vector3.Dot(container.transform.forward,faceCamera.transform.forward)>0){
			if(container.activeInHierarchy || !_isInited){
				container.SetActive (false);
				foreach(GameObject go in associatedContainers){
					go.SetActive(false);
                }
                foreach(GameObject go in oppositeContainers){
                    go.SetActive(true);
                }
			}
		}else{
			if(!container.activeInHierarchy || !_isInited){
				container.SetActive (true);
				foreach(GameObject go in associatedContainers){
					go.SetActive(true);
                }
                foreach (GameObject go in oppositeContainers) {
                    go.SetActive(false);
                }
			}
		}
	}
}

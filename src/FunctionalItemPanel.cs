using UnityEngine;

/// <summary>
/// Shows or hides the functional item panel by toggling its GameObject.
/// </summary>
public class FunctionalItemPanel : MonoBehaviour {

	public void enable(bool isOn){
		gameObject.SetActive(isOn);
    }

	public void togglePanel(){
		enable(!gameObject.activeInHierarchy);
	}
}

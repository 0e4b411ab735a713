/*
 * When the finger is released, stops neighbour fetching, disables this collider, shows the loading
 * screen, reinitialises game data and loads the Store scene.
 */
using UnityEngine;

public class QuitLoadStoreButton : GUI3D_Button
{

	public GameObject loadingScreen;

	void FingerEnd(FingerTouch fingerTouch)
	{
		ServerSyncController.StopNeighbourSavesFetching();
		
		GetComponent<Collider>().enabled = false ;
		loadingScreen.SetActive(true) ;
		
		GameData.Init(true) ;
		LoadScene.LoadLevel("Store");
	}



}

/*
 * This is a loading screen. A car loops an iTween ping-pong squash and slides toward local x zero
 * as ServerSyncController.TotalNeighbourProgress rises. Start logs that server loading is disabled
 * and goes no further. loadStore initialises GameData and opens the Store scene, and OnDestroy
 * detaches both handlers from ServerSyncController's events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using Object = UnityEngine.Object;

public class VersionedSave
{
	public int version;
	public string data;
}

/// <summary>
/// Legacy, was used for version comparing before loading anything from the store, no longer in use.
/// </summary>
public class SyncWithServerAndLoadStore : MonoBehaviour
{
	public static bool 	LoadNeighbourSaves;

	public			 static		string	NeighbourUDID	=	string.Empty;
	public			 static		string	NeighbourAPPID	=	string.Empty;
	
	public Collider btn_quitLoadStore;
	public TextMesh tm_loadingText;
	public Transform car;

	private Vector3 _initialCarLocalPos;
	
	IEnumerator Start()
	{
		_initialCarLocalPos = car.transform.localPosition;

		// Each 0.5 second half-cycle narrows x by 0.02 and stretches y by 0.03, then reverses,
		// indefinitely.
		iTween.ScaleTo(car.gameObject, iTween.Hash("x", car.localScale.x - 0.02f, "y", car.localScale.y + 0.03f, "time", 0.5, "easetype", iTween.EaseType.easeInSine, "looptype", iTween.LoopType.pingPong));

		if(LoadNeighbourSaves)
		{
			Debug.LogError("Server Loading/saving disabled in this version!!!");
			yield break;
		}
		else
		{
			btn_quitLoadStore.gameObject.SetActive(false);
			Debug.LogError("Server Loading/saving disabled in this version!!!");
			yield return null;
		}	
	}
	
	void OnDestroy()
	{
		ServerSyncController.OnNeigbourSavesFetchCompleted -= loadNeighbourStore;
		ServerSyncController.OnOnlineSavesCheckCompleted -= loadStore;
	}
	
	void Update()
	{
		// Each frame closes 5% of the gap to the target, whose x is the initial x times one minus
		// progress; for example, initial x 2 and progress 0.25 give a target of 1.5.
		car.transform.localPosition = Vector3.Lerp(car.transform.localPosition, new Vector3(_initialCarLocalPos.x * (1f - ServerSyncController.TotalNeighbourProgress), _initialCarLocalPos.y, _initialCarLocalPos.z), 0.05f);
	}
	
	void loadNeighbourStore(bool success)
	{
		Debug.LogError("Server Loading/saving disabled in this version!!!");
	}
	
	void loadStore()
	{
		// It unsubscribes itself first, so one completion event loads the store only once.
		ServerSyncController.OnOnlineSavesCheckCompleted -= loadStore;
		
		GameData.Init(true);
		LoadScene.LoadLevel("Store");
	}
}

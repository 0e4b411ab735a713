/*
 * Keeps one manager per scene that maps each camera type to its Camera, so any code can switch a
 * camera on or off by type through the static EnableCam.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraManager : MonoBehaviour {
	
	public CameraUnit[] cameraUnits;
	
	/// <summary>
	/// The map is static and is filled in Awake. A later unit with the same camType overwrites an
	/// earlier one, and EnableCam throws KeyNotFoundException for a type that was never registered.
	/// </summary>
	private static Dictionary<CameraType, CameraUnit> CameraUnitMaps = new Dictionary<CameraType, CameraUnit> ();

	void Awake()
	{
		// A second manager destroys itself before it registers anything, so only the first
		// manager's units end up in the map.
		if (FindObjectsOfType (typeof(CameraManager)).Length > 1) 
		{
			Debug.LogWarning ("More than 1 CameraManager?");
			DestroyImmediate (this.gameObject);
			return;
		}

		foreach (CameraManager.CameraUnit u in cameraUnits) 
		{
			CameraUnitMaps [u.camType] = u;
		}
	}
	
	public static void EnableCam(CameraType ct, bool enable) {
		CameraUnitMaps [ct].cam.enabled = enable;
	}

	[System.Serializable]
	public class CameraUnit{
		public CameraType camType;
		public Camera cam;
	}

}

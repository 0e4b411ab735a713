/*
 * On Awake, if enabled, shrinks this object's box collider to downSize. It restores the collider
 * when Store raises InitialPathCheckCompleted.
 */
using UnityEngine;

public class PathColliderAdapter : MonoBehaviour
{
	public bool useScaledDownColliderAtWake = true;
	public Vector3 downSize = new Vector3(0.1f, 1, 0.1f);
	private Vector3 _originalSize;
	
	void Awake()
	{
		_originalSize = (GetComponent<Collider>() as BoxCollider).size;
		Store.InitialPathCheckCompleted += storePathCheckCompleted;
		if (useScaledDownColliderAtWake)
			scaleDown();
	}
	
	void storePathCheckCompleted()
	{
		backToNormalScale();
	}
	
	public void scaleDown()
	{
		(GetComponent<Collider>() as BoxCollider).size = downSize;
	}
	
	public void backToNormalScale()
	{
		(GetComponent<Collider>()as BoxCollider).size = new Vector3(_originalSize.x >= 1 ? 0.9f : _originalSize.x, _originalSize.y, _originalSize.z >= 1 ? 0.9f : _originalSize.z);
	}
	
	void OnDestroy()
	{
		Store.InitialPathCheckCompleted -= storePathCheckCompleted;
	}
}

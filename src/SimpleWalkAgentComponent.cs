using System;
using UnityEngine;
using SimpleAI.Navigation;

/// <summary>
/// Walks the path it is given at m_maxSpeed (units a second of game time), facing where it goes. At
/// the path's end it raises OnNodeArrived, always from Update and never inside SteerAlongPath, so a
/// customer has finished changing state before it hears of the arrival.
/// </summary>
public class SimpleWalkAgentComponent : MonoBehaviour, SimplePathSteerable {

	public static event Action<SimpleWalkAgentComponent> OnNodeArrived;

	public float m_maxSpeed = 1.5f;

	private Vector3[] _path;
	private int _nextPoint;

	public void SteerAlongPath(Vector3[] path, IPathTerrain pathTerrain){
		_path = path ?? new Vector3[0];
		_nextPoint = 0;
	}

	public void StopSteering(){
		_path = null;
	}

	void Update(){
		if(_path == null){
			return;
		}

		float step = m_maxSpeed * Time.deltaTime;
		while(_nextPoint < _path.Length){
			Vector3 toPoint = _path[_nextPoint] - transform.position;
			face(toPoint);
			float dist = toPoint.magnitude;
			if(dist > step){
				transform.position += toPoint * (step / dist);
				return;
			}
			transform.position = _path[_nextPoint];
			step -= dist;
			_nextPoint++;
		}

		_path = null;
		if(OnNodeArrived != null){
			OnNodeArrived(this);
		}
	}

	private void face(Vector3 dir){
		dir.y = 0;
		if(dir.sqrMagnitude > 0.000001f){
			transform.rotation = Quaternion.LookRotation(dir);
		}
	}
}

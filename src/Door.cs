/*
 * Animates a store door open and closed with iTween and gates customer entry. Awake builds fixed
 * open and close tween settings whose completion callbacks clear the busy flags, and subscribes to
 * the path checker. open cancels any pending delayed close, and close waits for its delay before
 * it rotates back. Path checks are sized from the store dimensions, and their result is passed on
 * to the store.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Door : MonoBehaviour {

	public float openTime = 0.2f;
	public float closeTime = 1f;
	public float openAngle = -90;
	
	public Store store;
	public StayPoint enterPoint;
	public StayPoint leavePoint;

	public PathChecker pathChecker;
	
	public GameObject doorPivot;
	private Hashtable _openHash;
	private Hashtable _closeHash;
	private bool _isOpening;
	private bool _isClosing;

	private void Awake(){
		// Tween hashes are built once here, so changing openTime, closeTime or openAngle after
		// Awake has no effect.
		_openHash = iTween.Hash("time",openTime,"z",openAngle,"islocal",true,
		                        "oncomplete","onOpenComplete","oncompletetarget",gameObject);
		
		_closeHash = iTween.Hash("time",closeTime,"z",0,"islocal",true,
		                           "oncomplete","onCloseComplete","oncompletetarget",gameObject);

		pathChecker.onPathsChecked += OnPathsChecked;
	}
	
	public bool checkEnterable(){
		// Entry is refused only when more than one collider overlaps the leave point and at least
		// one of them carries a FootprintComponent.
		Collider[] cs = Physics.OverlapSphere(leavePoint.transform.position, Store.GridSize * 0.3f);
		if(cs.Length > 1){
			foreach(Collider c in cs){
				if(c.GetComponent<FootprintComponent>()){
					return false;
				}
			}
		}
		return true;
	}

	private void OnPathsChecked(bool anyPathChecked){
		store.initialFacilityPathCheckCompleted(anyPathChecked);
	}

	public void checkIsPathClearTo(List<Enterable> toBeTested){
		pathChecker.init(store.width-Store.GridSize, store.height-Store.GridSize);
		pathChecker.checkIsPathClearTo(toBeTested);
	}

	public void open(){
		// The close coroutine is started by name, which is what lets this name-based StopCoroutine
		// cancel a pending delayed close.
		StopCoroutine("close");
		if(!_isOpening){
			_isOpening = true;
			_isClosing = false;
			
			// Stops any running rotation so the open tween does not compete with a close tween.
			iTween.Stop(doorPivot);
			iTween.RotateTo(doorPivot,_openHash);
		}
	}
	
	public void closeAfter(float delay){
		if(!_isClosing){
			StartCoroutine("close",delay);
		}
	}
	
	public IEnumerator close(float delay){
		yield return new WaitForSeconds(delay);
		// The flag is checked again after the delay because the door may have begun closing
		// meanwhile.
		if(!_isClosing){
			_isClosing = true;
			_isOpening = false;
			
			iTween.Stop(doorPivot);
			iTween.RotateTo(doorPivot,_closeHash);

		}
	}
	
	private void onOpenComplete(){
		_isOpening = false;
	}
	
	private void onCloseComplete(){
		_isClosing = false;
	}

}

/*
 * Like button used only for a non-host store. Awake hides it and turns it off for the host, and a
 * touch sends one like with the count plus one, swaps the texture and turns off further touches.
 */
using UnityEngine;

public class LikeButton : MonoBehaviour
{
	public Texture		t_liked;
	public Renderer		r_Like;


	private void Awake(){
		if( GameData.IsHostPlayer ){
			gameObject.GetComponent<Renderer>().enabled = false;
			gameObject.GetComponent<Collider>().enabled = false;
			r_Like.enabled = false;
		}
	}

	private void FingerEnd (FingerTouch fingerTouch){
		
		if( !GameData.IsHostPlayer ){

			GameController.LikeNeighbourShop(GameData.CurrentPlayerData.ID, GameData.CurrentPlayerData.numBeingLikes+1);
			gameObject.GetComponent<Renderer>().material.mainTexture = t_liked;
			gameObject.GetComponent<Collider>().enabled = false;
		}
	}
}

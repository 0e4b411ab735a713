/*
 * Shows the host player's like count and, on Awake, starts a coroutine that posts a getvalue
 * request for the NumLikes key to a server API. If the server reports more likes than are stored,
 * the difference is added to the unclaimed amount. The stored count and the label are then
 * updated, the data is saved and the button starts pulsing. A touch passes the unclaimed amount to
 * GenOfflineRewardSystem.GenPremiumCoin, zeroes it and stops the pulse. For other players the
 * button and its label are hidden.
 */
using UnityEngine;
using System.Collections;

public class LikedButton : MonoBehaviour
{
	public TextMesh tm_numLikes;
	public Renderer r_Likes;
	/// <summary>
	/// This is set only for host players, matching claimLikes, which only acts for the host.
	/// </summary>
	private Vector3 _originalScale;
	public string serverAPI = "http://petsalon-ipa.example/api.php";
	
	void Awake()
	{
		if (GameData.IsHostPlayer)
		{
			_originalScale = transform.localScale;
			tm_numLikes.text = GameData.CurrentPlayerData.numBeingLikes.ToString();
			StartCoroutine(sync());
			
			if (GameData.CurrentPlayerData.numLikesToClaim > 0)
			{
				// Pulses between normal size and 1.1 times that size in 0.5 s legs, looping until
				// claimLikes stops it.
				iTween.ScaleBy(gameObject, iTween.Hash("amount", new Vector3(1.1f, 1.1f, 1.1f), "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.linear, "time", 0.5f));
			}
		}
		else
		{
			GetComponent<Renderer>().enabled = false;
			tm_numLikes.text = string.Empty;
			r_Likes.enabled = false;
		}
	}
	
	IEnumerator sync()
	{
		// When there is no network no request is made, and the coroutine ends with the stored
		// count still shown.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
		}
		else
		{
			string UDID = CrossPlatformManager.GetUDID();

			// Builds the JSON body by string concatenation, so the values are inserted exactly as
			// they are.
			string jsonText = "{\"udid\":\"" + UDID + "\",\"appid\":\"" + CurrentPlatformSetting.bundleID +	"\",\"ver\":\"" + CurrentPlatformSetting.version + "\",\"key\":\"NumLikes\"}";

			WWWForm wwwForm = new WWWForm();
			wwwForm.AddField("method", "getvalue");
			wwwForm.AddField("data", jsonText);
		  
			WWW www = new WWW(serverAPI, wwwForm);
			yield return www;
				
			if (www.error != null)
			{
				Debug.Log("Error calling online save API - LikedButton -" + UDID + " - " + www.error);
				
				yield break;
			}
			else
			{
				System.Collections.Generic.Dictionary<string,string> jsonDict = JsonSerializer.ToDictionary(www.text);
				if(jsonDict != null)
				{
					if(jsonDict["result"] == "failure")
					{
						Debug.Log("LikedButton failed to be loaded- " + jsonDict["reason"]);
						yield break;
					}
					else if(jsonDict["result"] == "success")
					{
						Debug.Log("- Liked Button successfully loaded -");
						if(jsonDict.ContainsKey("data"))
						{
							string onlineSaveText = jsonDict["data"];
							int numLikes = 0;
							if (int.TryParse(onlineSaveText, out numLikes))
							{
								// Only an increase counts. If 10 likes are stored and the server
								// says 13, then 3 are added to the claimable amount. If the server
								// says 9, nothing changes and the local count is not lowered.
								int pendingExtraLikes = numLikes - GameData.CurrentPlayerData.numBeingLikes;
								if (pendingExtraLikes > 0)
								{
									// Adds to any amount still unclaimed from an earlier sync; the
									// stored count is raised with it, so each like counts once.
									GameData.CurrentPlayerData.numLikesToClaim += pendingExtraLikes;
									GameData.CurrentPlayerData.numBeingLikes = numLikes;
									GameData.SavePlayerData();
									tm_numLikes.text = onlineSaveText;
									iTween.ScaleBy(gameObject, iTween.Hash("amount", new Vector3(1.1f, 1.1f, 1.1f), "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.linear, "time", 0.5f));
								}
							}
							else
							{
								Debug.Log("- LikedButton: save data is not integer -");
								FlurryController.LogEvent("Sync: LikedButton: save data is not integer");
							}
						}
						else
						{
							Debug.LogWarning("=LikedButton: Server response is in wrong format=");
							FlurryController.LogEvent("Sync: LikedButton: Server response is in wrong format","details",UDID);
							yield break;
						}
					}	
					
				}
				else
				{
					Debug.Log("WWW returns wrong format data at LikedButton loading: "+ www.text);
					FlurryController.LogEvent("Sync: LikedButton: WWW returns wrong format data","details", UDID);
					yield break;
				}
			}
		}
	}

	void FingerEnd(FingerTouch fingerTouch)
	{
		claimLikes();
	}

	public void claimLikes()
	{
		// Both checks matter: _originalScale is only set for the host, and a zero amount would
		// grant nothing and still play the sound.
		if (GameData.IsHostPlayer && GameData.CurrentPlayerData.numLikesToClaim > 0)
		{
			GenOfflineRewardSystem.GenPremiumCoin(GameData.CurrentPlayerData.numLikesToClaim);
			GameData.CurrentPlayerData.numLikesToClaim = 0;
			GameData.SavePlayerData();
			iTween.Stop(gameObject, "ScaleBy");
			transform.localScale = _originalScale;
			AudioController.PlayOneShot(5);
		}
	}
}

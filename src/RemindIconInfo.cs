/*
 * Pulses the DailyQuest remind icon. On Start it records the local scale, then, for that type
 * only, iTween loops the icon between that scale and 1.5 times it, ping-pong, every 0.5 seconds.
 */
using UnityEngine;

public class RemindIconInfo : MonoBehaviour 
{
	public RemindIconType	remindIconType;
		
	/* === */

	private Vector3 _OrgScale;
	private float scaleRatio = 1.5f;
	private float scaleTime = 0.5F;
	private iTween.LoopType loopType = iTween.LoopType.pingPong;
	private iTween.EaseType easeType = iTween.EaseType.linear;
	
	void Start () 
	{
		_OrgScale = gameObject.transform.localScale;
		scaleIcon();
	}

	public void scaleIcon()
	{
		if(remindIconType == RemindIconType.DailyQuest) 
		{
			iTween.ScaleTo(gameObject, 
				iTween.Hash(
				"x", _OrgScale.x * scaleRatio, 
				"y", _OrgScale.y * scaleRatio, 
				"time", scaleTime, 
				"looptype", loopType, 
				"easetype", easeType)
				);
		}
		
    }

}

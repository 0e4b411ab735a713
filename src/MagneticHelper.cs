using UnityEngine;

/// <summary>
/// Magnet item that turns its RewardMagnet on while active and saves the player data when it
/// switches off. Update plays an animation that matches the current status.
/// </summary>
public class MagneticHelper : FunctionalItem {

	public RewardMagnet rewardMagnet;

    // Use this for initialization
    void Start(){
		// Starting through deactivate sets the Ready status and hides the magnet, and it also
		// saves the game once.
		deactivate();
    }

	public override void activateAction(){
		rewardMagnet.activate(true);
	}

	public override void deactivateAction(){
		rewardMagnet.activate(false);

		GameController.SavePlayerData();
		GameData.SaveGameStatisticsData();
	}

	// Update is called once per frame
	void Update(){
		// CrossFade is requested every frame, so the animation follows status changes without
		// separate calls.
		switch(_status){
			case FunctionalItemStatus.InActivation:
				GetComponent<Animation>().CrossFade("active0");
				break;
			case FunctionalItemStatus.Ready:
				GetComponent<Animation>().CrossFade("idle");
				break;
		}
	}
}

/*
 * Starts timed trials of the two robot features when reward events pass a threshold after the
 * tutorial, and shows a sales dialog when either trial starts. Awake adds a host-player check to
 * the base controller's trial checks and subscribes to the static reward and trial events.
 * OnDestroy unsubscribes the same three handlers.
 */
using UnityEngine;

public class GameFeatureTrialController : FeatureTrialController
{
#region Singleton:FeatureTrialController
	
	private void Awake(){
		
		base.Awake();
		
		// Adds GameData.IsHostPlayer as an extra condition, so the base controller starts trials
		// only for the host player.
		FeatureTrialController.SetAdditionalTrialCheck( isHostPlayer );

		addListeners();
	}

	private void OnDestroy()
	{
		removeListeners();
	}

#endregion


#region Events listeners
	
	private void addListeners()
	{
		GenOfflineRewardSystem.OnOfflineRewardsCreated += onOfflineRewardsCreated;
		CoinsRewardCreator.OnCreateOnlineCoins += onCreateOnlineCoins;
		FeatureTrialController.OnTrialStarted += onTrialStarted;
	}

	private void removeListeners()
	{
		GenOfflineRewardSystem.OnOfflineRewardsCreated -= onOfflineRewardsCreated;
		CoinsRewardCreator.OnCreateOnlineCoins -= onCreateOnlineCoins;
		FeatureTrialController.OnTrialStarted -= onTrialStarted;
	}



	private void onTrialStarted( FeatureTrial trial )
	{
		switch( trial.featureID ){
			case "CoinRobot":
			case "TrashRobot":
				TutorSystem.DisplaySalesDialog(trial.featureID);
			break;
		}
	}

	private void onOfflineRewardsCreated(int num){
		if(TutorSystem.FinishedAllTutor()){
			
			// num comes from the offline reward event; at 5 or more the TrashRobot trial starts,
			// unless its item is already in the inventory or parked in the store.
			if(num >= 5){ //递送食物5次及以上触发垃圾机试用
				
				if(!InventorySystem.HaveStoreItem( "3_53_0" ) && 
					Store.GetNumParkingItems( "3", "53_0" ) == 0  ){
					FeatureTrialController.CheckAndStartTrial( "TrashRobot" );
				}
			}
		}
	}

	private void onCreateOnlineCoins(){
		
		if(TutorSystem.FinishedAllTutor()){

			if(GameController.GetInstance().currentBonusCoin >= 3){ //金币掉落3次及以上触发金币机试用
				if(!InventorySystem.HaveStoreItem( "3_52_0" ) &&
					Store.GetNumParkingItems( "3", "52_0" ) == 0 ){
					FeatureTrialController.CheckAndStartTrial( "CoinRobot" );
				}
			}
			
		}
	}

#endregion

	private bool isHostPlayer()
	{
		return GameData.IsHostPlayer;
	}

	protected override bool checkMeetCondition( string featureID )
	{
		switch(featureID){
			case "TrashRobot":
				return true;
			case "CoinRobot":
				// Only these two feature IDs meet the condition; any other ID fails it.
				return true;
		}
		return false;
	}
}

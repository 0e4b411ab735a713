/*
 * Turns fetched sister-game saves into coins and premium coins for this game. From Awake until
 * OnDestroy it listens to the fetch-completed event and to the calculator's finish event. A
 * successful fetch leads to GetPetCafeBonus, which decrypts and deserializes the four saves and
 * passes them to TotalMarketValueCalculator. The calculator raises OnFinishGettingValue before
 * StartCalculateTotalValue returns, so result handling runs inside that same call. That handling
 * closes the loading dialog, unsubscribes, and then credits or rejects the totals.
 */
using UnityEngine;

public class PetCafeSaveMarketValueConverter : MonoBehaviour {

	public static event System.Action<bool> OnHandledMarketValueConverted;

	void Awake(){
		addListener();
	}

	void addListener(){
		ConvertPetCafeSaveToDinerCity.OnPetCafeVersionedSavesFetchCompleted += onPetCafeVersionedSavesFetchCompleted;
		TotalMarketValueCalculator.OnFinishGettingValue += onFinishGettingValue;
	}

	void removeListener(){
		ConvertPetCafeSaveToDinerCity.OnPetCafeVersionedSavesFetchCompleted -= onPetCafeVersionedSavesFetchCompleted;
		TotalMarketValueCalculator.OnFinishGettingValue -= onFinishGettingValue;
	}

	/// <summary>
	/// A failed fetch closes the loading dialog and shows a no-connection message; no calculation
	/// starts.
	/// </summary>
	void onPetCafeVersionedSavesFetchCompleted(bool isFetched){
		if(isFetched)
			GetPetCafeBonus();
		else{
			GameController.CloseManagePanel(GameDialogPanelType.PurchaseLoadingDialog);
			GameController.ShowManagePanel(GameDialogPanelType.MsgDialog2, Language.Get("STORE_TRANSFER_NO_CONNECTION"));
		}
	}
	
	void OnDestroy()
	{
		removeListener();
	}

	/// <summary>
	/// Unsubscribes after the first result, so this instance ignores later fetch and finish events.
	/// </summary>
	void onFinishGettingValue(int coins, int pCoins, int exceptions){
		Debug.Log("- Compute finished -");
		GameController.CloseManagePanel(GameDialogPanelType.PurchaseLoadingDialog);
		removeListener();
		handlePetCafeCoinConvertionResults(coins, pCoins, exceptions);
	}

	/// <summary>
	/// Each save is deserialized only if its key exists with a non-null entry, so missing files
	/// reach the calculator as null, which it counts as exceptions or skips. Any decrypt or
	/// deserialize exception aborts the whole conversion with an error dialog.
	/// </summary>
	public static void GetPetCafeBonus(){
		Debug.Log ("- GetPetCafeBonus -");

		PlayerData pd = null;
		StoreData sd = null;
		SerializableDictionary<string, StaffSaveData> ssd = null;
		SerializableDictionary<string, int> inventoryStoreDatas = null;

		try{
			if(ConvertPetCafeSaveToDinerCity.PetCafeVersionedSaves.ContainsKey("playerData_versioned.xml")&&ConvertPetCafeSaveToDinerCity.PetCafeVersionedSaves["playerData_versioned.xml"]!=null)
				pd = GameSerializer.DeserializeObject2<PlayerData>(SecurityUtils.Decrypt(ConvertPetCafeSaveToDinerCity.PetCafeVersionedSaves["playerData_versioned.xml"].data));
			if(ConvertPetCafeSaveToDinerCity.PetCafeVersionedSaves.ContainsKey("storeData_versioned.xml")&&ConvertPetCafeSaveToDinerCity.PetCafeVersionedSaves["storeData_versioned.xml"]!=null)
				sd = GameSerializer.DeserializeObject2<StoreData>(SecurityUtils.Decrypt(ConvertPetCafeSaveToDinerCity.PetCafeVersionedSaves["storeData_versioned.xml"].data));
			if(ConvertPetCafeSaveToDinerCity.PetCafeVersionedSaves.ContainsKey("InventoryStoreDatas_versioned.xml")&&ConvertPetCafeSaveToDinerCity.PetCafeVersionedSaves["InventoryStoreDatas_versioned.xml"]!=null)
				inventoryStoreDatas = GameSerializer.DeserializeObject2<SerializableDictionary<string, int>>(SecurityUtils.Decrypt(ConvertPetCafeSaveToDinerCity.PetCafeVersionedSaves["InventoryStoreDatas_versioned.xml"].data));
			if(ConvertPetCafeSaveToDinerCity.PetCafeVersionedSaves.ContainsKey("StaffSaveDatas_versioned.xml")&&ConvertPetCafeSaveToDinerCity.PetCafeVersionedSaves["StaffSaveDatas_versioned.xml"]!=null)
				ssd = GameSerializer.DeserializeObject2<SerializableDictionary<string, StaffSaveData>>(SecurityUtils.Decrypt(ConvertPetCafeSaveToDinerCity.PetCafeVersionedSaves["StaffSaveDatas_versioned.xml"].data));
		}
		catch(System.Exception e){
			Debug.Log("Cannot deserialize pet cafe saves: " + e.ToString());
			FlurryController.LogEvent ("Pet Cafe Saving Convertion Error", "error", e.ToString());
			
			GameController.CloseManagePanel(GameDialogPanelType.PurchaseLoadingDialog);
			GameController.ShowManagePanel(GameDialogPanelType.MsgDialog2, Language.Get ("STORE_TRANSFER_CANT_PROCEED"));
			
			return;
		}
		
		TotalMarketValueCalculator.StartCalculateTotalValue(sd, ssd, inventoryStoreDatas, pd);
	}

	/// <summary>
	/// Rejects the totals when exceptions exceed 199 or either total is negative; for example, a
	/// missing store save adds 100, so 100 more unknown items make 200 and a refusal. On success it
	/// credits both currencies, sets the flags that stop future checks, saves them, raises
	/// OnHandledMarketValueConverted(true) and shows the bonus dialog.
	/// </summary>
	public static void handlePetCafeCoinConvertionResults(int coins, int pCoins, int exceptions){
		if(exceptions > 199 || coins < 0 || pCoins < 0){
			FlurryController.LogEvent ("Pet Cafe Saving Convertion Error", "Too many convertion exceptions", exceptions.ToString());
			
			GameController.ShowManagePanel(GameDialogPanelType.MsgDialog2, Language.Get ("STORE_TRANSFER_CANT_PROCEED"));
			if(OnHandledMarketValueConverted != null){
				OnHandledMarketValueConverted(false);
			}
			return;
		}
		else{
			GameController.AddCoins(CurrencyType.BasicCoin, coins, false);
			GameController.AddCoins(CurrencyType.PremiumCoin, pCoins, true);
		
			GameData.GameStatisticsDatas.isSisterGameSaveConverted = true;
			GameData.GameStatisticsDatas.shouldCheckSisterGameSaveConvertion = false;
			GameData.SaveGameStatisticsData();

			if(OnHandledMarketValueConverted != null){
				OnHandledMarketValueConverted(true);
			}

			GameController.ShowManagePanel(GameDialogPanelType.PetCafeBonusDialog, coins.ToString(), pCoins.ToString());
		}
	}
}

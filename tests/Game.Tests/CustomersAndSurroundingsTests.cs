using System;
using System.Linq;
using Muneris;
using UnityEngine;
using Xunit;

[CollectionDefinition("Customers in-process", DisableParallelization = true)]
public class CustomersInProcessCollection
{
}

[Collection("Customers in-process")]
public class CustomersAndSurroundingsInProcessTests
{
	// The start's scenes on a fresh data folder, run until the store has checked its paths.
	static Store StartStore(bool noVip = true)
	{
		EngineHost.Reset();
		Callbacks.Clear();
		// What the game resets before it reloads its data (GameController.ResetGameData): the statics
		// of an earlier start in this process.
		StaffServiceManager.Reset();
		InventorySystem.Reset();
		ProductSystem.Reset();
		StaffManager.Reset();
		VIPSystem.Reset();
		QuestSystem.Reset();
		TutorSystem.Reset();
		Scenes.Register();
		Prefabs.Register();
		EngineHost.PersistentDataPath = GameRun.NewDataDir();
		EngineHost.LoadScene("initialization");
		EngineHost.Step();
		for (int i = 0; i < 300 && !(Store.CurrentStore && Store.CurrentStore.state == StoreState.Running); i++)
			EngineHost.Step();
		Assert.True(Store.CurrentStore.canOpenStore);
		// As after a VIP's visit: a VIP waits at the host table until seated, whatever the rule tested.
		if (noVip)
			VIPSystem.VIPSave.nextVIPTime = DateTime.Now.AddHours(1);
		return Store.CurrentStore;
	}

	// Past the tutorial (which holds customers back), a waiter on duty and dishes on the counter.
	static Store StartServingStore()
	{
		Store store = StartStore();
		for (int i = 0; i < GameData.TutorFinishedDatas.Count; i++)
			TutorSystem.FinishedTutorStep(i);
		StaffManager.HireStaff(StaffManager.StaffDatasMap["waiter0"]);
		GameController.CloseManagePanel(GameDialogPanelType.QuestCompleteDialog);
		store.productCounters[0].restorePool(new ProductPoolData { categoryIndex = "9", itemIndex = "0", quantity = 20 });
		EngineHost.Run(5);
		Assert.True(store.activeHostTable.isStaffAtSite());
		return store;
	}

	static bool RunUntil(Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 30 && !done(); i++)
			EngineHost.Step();
		return done();
	}

	[Fact]
	public void ACarDrivesToItsPathsEndAndIsRemoved()
	{
		StartStore();
		EnviromentMovingObjController car = null;
		Assert.True(RunUntil(() => (car = UnityEngine.Object.FindObjectsOfType<EnviromentMovingObjController>().FirstOrDefault(m => m.GetComponent<EnviromentCarInfo>())) != null, 60));
		Vector3 start = car.transform.position, end = car.movingPath.movingPath.Last().transform.position, last = start;
		Assert.Equal(car.movingPath.movingPath[0].transform.position, start);
		Assert.True(RunUntil(() => { if (car) last = car.transform.position; return !car; }, 30));
		Assert.True((last - end).magnitude < 0.5f, "the car was removed at " + last + ", its path ends at " + end);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheLevelsBuildingsStandAtTheirAnchorsWithTheirSound()
	{
		StartStore();
		Transform house = EnviromentSystem.GrowPlaceDatas["GrowPlace_0"].transform, shop = EnviromentSystem.GrowPlaceDatas["GrowPlace_1"].transform;
		Assert.Equal("building_house_0(Clone)", house.GetChild(0).name);
		Assert.Equal(house.position, house.GetChild(0).position);
		Assert.True(house.GetComponentInChildren<AudioSource>().isPlaying);
		Assert.Equal(0, shop.childCount);

		GameController.GainExp(GameController.GetLevelRequiredExp(3) - GameData.CurrentPlayerData.playerExp);
		EngineHost.Run(1);
		Assert.Equal(3, GameData.CurrentPlayerData.playerLevel);
		Assert.Equal("building_house_1(Clone)", house.GetChild(0).name);
		Assert.Equal(1, house.childCount);
		Assert.Equal("building_shop_0(Clone)", shop.GetChild(0).name);
		Assert.True(shop.GetComponentInChildren<AudioSource>().isPlaying);
	}

	[Fact]
	public void WithNoStaffOnDutyCustomersLeaveAndTheSecondBringsTheTip()
	{
		Store store = StartStore();
		store.addCustomer();
		Assert.True(RunUntil(() => store.customers.Count == 0, 20));
		Assert.Equal(1, GameData.GameStatisticsDatas.maxSpreeCustomersLeaveDueToNotEnoughStaffsInThisSession);
		store.addCustomer();
		Assert.True(RunUntil(() => store.customers.Count == 0, 20));
		Assert.Equal(2, GameData.GameStatisticsDatas.maxSpreeCustomersLeaveDueToNotEnoughStaffsInThisSession);
		Assert.Equal(0, GameData.GameStatisticsDatas.maxSpreeCustomersLeaveDueToNotEnoughSeatsInThisSession);
		Assert.Equal(2000, GameData.CurrentPlayerData.basicCoins);
	}

	[Fact]
	public void WithEverySeatTakenACustomerLeavesForWantOfASeat()
	{
		Store store = StartServingStore();
		foreach (Chair c in store.chairs.ToArray())
			store.setChairOccupied(c, true);
		store.addCustomer();
		Assert.True(RunUntil(() => store.customers.Count == 0, 20));
		Assert.Equal(1, GameData.GameStatisticsDatas.maxSpreeCustomersLeaveDueToNotEnoughSeatsInThisSession);
		Assert.Equal(0, GameData.GameStatisticsDatas.maxSpreeCustomersLeaveDueToNotEnoughStaffsInThisSession);
		Assert.Equal(0, GameData.GameStatisticsDatas.numCustomersServed);
	}

	[Fact]
	public void EveryFifthPayerDropsABonusCoinThatATapCollects()
	{
		Store store = StartServingStore();
		GameController.StartGenCustomer();
		Func<int> coinsOut = () => GameObject.FindObjectsOfType<CoinsReward>().Count(c => c.rewardType == RewardType.Online);
		Assert.True(RunUntil(() => GameData.GameStatisticsDatas.numCustomersServed == 4, 200));
		Assert.Equal(0, coinsOut());
		Assert.True(RunUntil(() => GameData.GameStatisticsDatas.numCustomersServed == 5, 60));
		Assert.Equal(1, coinsOut());
		// Nobody else pays meanwhile.
		store.removeAllCustomers();
		int before = GameData.CurrentPlayerData.basicCoins;
		Commands.Run("tap coin_online");
		Assert.Equal(0, coinsOut());
		Assert.Equal(before + 5 * GameData.CurrentPlayerData.playerLevel, GameData.CurrentPlayerData.basicCoins);
	}
}

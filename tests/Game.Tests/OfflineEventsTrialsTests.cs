using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Muneris;
using UnityEngine;
using Xunit;

// Offline earnings and rewards (J12), interactive events (J13), feature trials and power-ups (J14).
public class OfflineEventsTrialsTests
{
	// Time away is written into the saves by the game's own serializer, as the game writes them on leaving.
	static T Load<T>(string dir, string file)
	{
		return GameSerializer.DeserializeObject2<T>(SecurityUtils.Decrypt(GameSerializer.DeserializeObject<VersionedSave>(Path.Combine(dir, file)).data));
	}

	static void Change<T>(string dir, string file, Action<T> change)
	{
		T save = Load<T>(dir, file);
		change(save);
		GameSerializer.SerializeObject(save, Path.Combine(dir, file), true);
	}

	// A player back from the tutorial: away since `logout`, pickups last dropped at `pickups`, the stove idle.
	static string Back(DateTime logout, DateTime pickups)
	{
		string dir = Tutorial.PlayedThrough();
		Change<StoreData>(dir, "storeData_versioned.xml", s => s.productLifeCycleDatas.Clear());
		AwaySince(dir, logout, pickups);
		return dir;
	}

	static void AwaySince(string dir, DateTime logout, DateTime pickups)
	{
		Change<PlayerData>(dir, "playerData_versioned.xml", p => p.lastLogoutTime = logout);
		Change<PickableData>(dir, "PickableDatas_versioned.xml", p => p.lastTimeGenPickableItem = pickups);
	}

	// Buying gives exp: a level-up or a finished quest may open its dialog over the store.
	const string Close = "tap LevelUpDialogClose; wait 1; tap QuestCompleteClose; wait 1; ";

	[Fact]
	public void AnHourAwayPaysTheComputedOfflineEarning()
	{
		string dir = Back(DateTime.Now.AddHours(-1), DateTime.Now);
		int coins = Load<PlayerData>(dir, "playerData_versioned.xml").basicCoins;
		int dishes = Load<StoreData>(dir, "storeData_versioned.xml").productPoolDatas.Sum(p => p.quantity);
		GameRun run = GameRun.Play(dir, "wait 3; show");
		// One waiter (tips 0.28 x chance 0.1) sells every pancake (15 coins) within the hour: the earning is
		// capped at the stock's worth, times EarningModifier 0.87.
		int earned = (int)Math.Round(0.87 * dishes * 15 * (1 + 0.28 * 0.1));
		Assert.Contains("dialog open: OfflineEarning", run.Out);
		Assert.Equal(earned.ToString(), run.Shown("OfflineEarning/Content/Info/Text1"));
		Assert.Equal(coins + earned, run.ShownInt("Top/Coins"));
	}

	[Fact]
	public async System.Threading.Tasks.Task BackFromTheBackgroundTheTimeAwayIsPaid()
	{
		string dir = Back(DateTime.Now, DateTime.Now);
		var psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		foreach (string a in new[] { Path.Combine(AppContext.BaseDirectory, "Play.dll"), "--data", dir })
			psi.ArgumentList.Add(a);
		using Process p = Process.Start(psi);
		var err = p.StandardError.ReadToEndAsync();
		p.StandardInput.Write("wait 3\ntap OfflineEarningClose\nwait 1\nshow\npause\n");
		p.StandardInput.Flush();
		// Once the game has shown the screen it goes to the background; five real seconds pass.
		string shown = "", line;
		while ((line = await p.StandardOutput.ReadLineAsync()) != null && !line.StartsWith("--- screen"))
			shown += line + "\n";
		await System.Threading.Tasks.Task.Delay(5000);
		p.StandardInput.Write("resume\nwait 1\nshow\nquit\n");
		p.StandardInput.Close();
		GameRun run = new GameRun { Out = shown + line + "\n" + await p.StandardOutput.ReadToEndAsync(), Err = await err };
		int before = int.Parse(run.Out.Split("--- screen")[1].Split('\n').First(l => l.Contains("Top/Coins")).Split(": ")[1]);
		int earned = int.Parse(run.Shown("OfflineEarning/Content/Info/Text1"));
		// Seconds away earn a little: far less than the counter's stock is worth.
		Assert.InRange(earned, 1, 50);
		Assert.Equal(before + earned, run.ShownInt("Top/Coins"));
	}

	[Fact]
	public void TheDueTimedRewardAndTheOneTimeGiftPayOnceOnly()
	{
		string dir = Back(DateTime.Now, DateTime.Now);
		int premium = Load<PlayerData>(dir, "playerData_versioned.xml").premiumCoins;
		GameRun run = GameRun.Play(dir, "wait 2; tap OfflineEarningClose; " + Close + "tap BonusGift; wait 3; gui +Debug; gui set get gift date; show");
		Assert.Equal(premium + 30, run.ShownInt("Top/PremiumCoins"));

		run = GameRun.Play(dir, "wait 3; show; tap OfflineEarningClose; tap MsgDialogClose; wait 1; tap BonusGift");
		Assert.Equal("Welcome back! Here is your / daily gift.", run.Shown("MsgDialog/Content/Info/Text1"));
		Assert.Equal(premium + 30 + 200, run.ShownInt("Top/PremiumCoins"));
		Assert.Contains("nothing to tap: BonusGift", run.Out);

		run = GameRun.Play(dir, "wait 3; show");
		Assert.DoesNotContain("dialog open: MsgDialog", run.Out);
		Assert.Equal(premium + 230, run.ShownInt("Top/PremiumCoins"));
	}

	[Fact]
	public void ATappedEventPaysItsGiftAndTheNextIsDueInFiveMinutes()
	{
		string dir = Back(DateTime.Now, DateTime.Now);
		Change<InteractiveEventSaveData>(dir, "interactiveEvent_versioned.xml", e => e.nextInteractiveEventDateTime = DateTime.Now);
		DateTime start = DateTime.Now;
		GameRun run = GameRun.Play(dir, "wait 2; tap OfflineEarningClose; " + Close + "show; tap event_0(Clone); tap event_1(Clone); wait 2; show");
		DateTime end = DateTime.Now;
		string[] screens = run.Out.Split("--- screen");
		int Gain(string name) => int.Parse(screens[2].Split('\n').First(l => l.Contains(name + ": ")).Split(": ")[1])
			- int.Parse(screens[1].Split('\n').First(l => l.Contains(name + ": ")).Split(": ")[1]);
		// event_0: 100 coins, or (its chance) 2 premium coins; event_1: 20 exp, or 3 premium coins. A quest the
		// gift finishes pays what its dialog shows on top.
		int Quest(string name) => int.Parse(GameRun.Shown(screens[2], "CompletedQuest/" + name)?.TrimStart('+') ?? "0");
		bool first = !run.Out.Contains("nothing to tap: event_0(Clone)");
		int coins = Gain("Top/Coins") - Quest("coinText"), exp = Gain("Top/Exp") - Quest("expText"), gems = Gain("Top/PremiumCoins") - Quest("pcoinText");
		Assert.True(first ? coins == 100 || gems == 2 : exp == 20 || gems == 3, run.Out);
		Assert.Equal(1, GameRun.Count(run.Out, "nothing to tap: event_"));
		DateTime next = Load<InteractiveEventSaveData>(dir, "interactiveEvent_versioned.xml").nextInteractiveEventDateTime;
		Assert.InRange(next, start.AddSeconds(300), end.AddSeconds(300));
	}

	[Fact]
	public void TheLastTrialIsUsedAndTheNextStartIsRefused()
	{
		// An hour away leaves 6 offline pickups: 5 or more offer the trash robot's trial.
		string dir = Back(DateTime.Now, DateTime.Now.AddHours(-1));
		Change<SerializableDictionary<string, FeatureTrial>>(dir, "FeatureTrialData_versioned.xml", t => t["TrashRobot"].numTrialsLeft = 1);
		GameRun run = GameRun.Play(dir, "wait 3; show");
		Assert.Equal("Trash Robot", run.Shown("SalesTutorInfo/titleText"));
		Assert.Equal(0, Load<SerializableDictionary<string, FeatureTrial>>(dir, "FeatureTrialData_versioned.xml")["TrashRobot"].numTrialsLeft);

		// Refused the next time; resetting the game's data leaves the count as it is.
		AwaySince(dir, DateTime.Now, DateTime.Now.AddHours(-1));
		run = GameRun.Play(dir, "wait 3; show; tap OfflineEarningClose; tap MainMenuBtn; wait 1; tap ResetDataMenuBtn; wait 1; tap YesNoPanelYes; wait 3; show");
		Assert.DoesNotContain("dialog open: SalesTutor", run.Out);
		Assert.StartsWith("Welcome!", run.Shown("TutorTip/TextBox/Text"));
		Assert.Equal(0, Load<SerializableDictionary<string, FeatureTrial>>(dir, "FeatureTrialData_versioned.xml")["TrashRobot"].numTrialsLeft);
	}

	[Fact]
	public void NoTrialForARobotThePlayerOwns()
	{
		string dir = Back(DateTime.Now, DateTime.Now);
		GameRun.Play(dir, "wait 2; tap OfflineEarningClose; tap BonusGift; wait 1; tap DesignBtn; wait 1; tap AssetsPage; wait 1; "
			+ "tap Item3; wait 1; tap BuyItemBtn; wait 1; " + Close + "tap PlaceItemBtn; wait 1; tap InventoryClose; wait 1");
		// Trials are left, but the trash robot stands in the store: an hour's pickups offer nothing.
		AwaySince(dir, DateTime.Now, DateTime.Now.AddHours(-1));
		GameRun run = GameRun.Play(dir, "wait 3; show");
		Assert.DoesNotContain("dialog open: SalesTutor", run.Out);
		Assert.Equal(3, Load<SerializableDictionary<string, FeatureTrial>>(dir, "FeatureTrialData_versioned.xml")["TrashRobot"].numTrialsLeft);
	}

	[Fact]
	public void TheMagnetCollectsCoinsUntilItsTimeIsUp()
	{
		string dir = Back(DateTime.Now, DateTime.Now);
		// The one-time gift's 30 premium coins buy the coin robot; its button starts it for 30 s.
		GameRun run = GameRun.Play(dir, "wait 2; tap OfflineEarningClose; tap BonusGift; wait 1; tap DesignBtn; wait 1; tap AssetsPage; wait 1; "
			+ "tap Item2; wait 1; tap BuyItemBtn; wait 1; " + Close + "tap PlaceItemBtn; wait 1; tap InventoryClose; wait 2; "
			+ "tap FunctionalBtn; wait 1; tap PickAllCoinsBtn; wait 1; gui +Debug; gui +Trash; gui +Trash; wait 3; tap coin_offline; "
			+ "wait 30; " + Close + "gui +Trash; wait 3; tap coin_offline; wait 1");
		Assert.Equal(1, GameRun.Count(run.Out, "nothing to tap: coin_offline"));
		Assert.Equal(3, GameRun.Count(run.Err, "EVENT Pick Offline Bonus Coins"));
		Assert.Contains("EVENT Functional Items - Panel Use {Item=PickAllCoins}", run.Err);
	}
}

[CollectionDefinition("Events in-process", DisableParallelization = true)]
public class EventsInProcessCollection
{
}

[Collection("Events in-process")]
public class OfflineEventsTrialsInProcessTests
{
	static void StartStore()
	{
		GameRun.StartInProcess(GameRun.NewDataDir());
		EngineHost.Step();
		for (int i = 0; i < 300 && !(Store.CurrentStore && Store.CurrentStore.state == StoreState.Running); i++)
			EngineHost.Step();
	}

	[Fact]
	public void EventsAppearOnlyAtThePlacesUnlockedAtTheLevel()
	{
		if (Isolated.Elsewhere(this))
			return;
		StartStore();
		foreach (int level in new[] { 2, 3 }) {
			GameData.CurrentPlayerData.playerLevel = level;
			var seen = Enumerable.Range(0, 60).Select(i => {
				InteractiveEventSystem.CreateInteractiveEvent();
				Transform t = InteractiveEventSystem.interactiveEventAnimationController.transform;
				return t.name + "@" + t.parent.name;
			}).Distinct().OrderBy(s => s).ToArray();
			// event_1's EventPlace_0 opens at level 3; event_0's places are open from level 1.
			Assert.Equal(level == 2 ? new[] { "event_0(Clone)@EventPlace_0", "event_0(Clone)@EventPlace_1", "event_1(Clone)@EventPlace_1" }
				: new[] { "event_0(Clone)@EventPlace_0", "event_0(Clone)@EventPlace_1", "event_1(Clone)@EventPlace_0", "event_1(Clone)@EventPlace_1" }, seen);
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ARobotDisabledAndEnabledAgainStillShowsItsNote()
	{
		if (Isolated.Elsewhere(this))
			return;
		StartStore();
		GameObject robot = GameController.Instantiate("3", "52_0");
		EngineHost.Run(0.5f);
		robot.SetActive(false);
		EngineHost.Step();
		robot.SetActive(true);
		EngineHost.Step();
		ActionSelectableItem item = robot.GetComponent<FunctionalGameObject>().actionSelectableItem;
		item.setSelected(true);
		EngineHost.Run(0.5f);
		Assert.True(item.canShowActionNote);
		Assert.Equal("Coin Robot", item.normalNote.tm_texts[0].text);
		Assert.Empty(EngineHost.Exceptions);
	}
}

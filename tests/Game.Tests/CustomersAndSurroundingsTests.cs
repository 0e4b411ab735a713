/*
 * Tests how customers move through the store and how the surroundings behave. The customer tests
 * start the game in its own process from a copy of a data folder where the tutorial is finished,
 * then type commands into it. They read back two things: the screens that `show` printed on
 * stdout, and the `customer_` and `EVENT` lines logged on stderr, which the helper methods filter,
 * name and sum. The surroundings tests load the scenes in this test process, each test inside a
 * child process started by Isolated, then step the engine and look at the objects it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Muneris;
using UnityEngine;
using Xunit;

public class CustomersTests
{
	// Customers come only once the tutorial is over (TUTORIAL.md); the dialogs the restart may show are closed.
	static GameRun PlayPastTutorial(string commands)
	{
		return GameRun.Play(Tutorial.PlayedThrough(), "wait 2; tap OfflineEarningClose; wait 1; tap QuestCompleteClose; wait 1; "
			+ "tap LevelUpDialogClose; wait 1; tap QuestCompleteClose; wait 1; show; " + commands);
	}

	static int FirstShownCoins(GameRun run)
	{
		// Index 1 of the split is the first screen, the `show` that PlayPastTutorial types before
		// the test's own commands.
		return int.Parse(Regex.Match(run.Out.Split("--- screen")[1], @"Top/Coins: (\d+)").Groups[1].Value);
	}

	static List<string> Log(GameRun run, string customer = "")
	{
		// With the default empty prefix every customer and EVENT line passes; passing a name
		// followed by a space keeps that customer's lines only.
		return run.Err.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith(customer) && (l.StartsWith("customer_") || l.StartsWith("EVENT"))).ToList();
	}

	static int Paid(GameRun run)
	{
		// Adds up N from every line ending " pays N coins", so two payments of 15 give 30.
		return Log(run).Select(l => Regex.Match(l, @" pays (\d+) coins$")).Where(m => m.Success).Sum(m => int.Parse(m.Groups[1].Value));
	}

	static List<string> Customers(GameRun run, string saying)
	{
		// The first word of each matching line is the customer's name; a customer who says it
		// twice is listed twice.
		return Log(run).Where(l => l.Contains(saying)).Select(l => l.Split(' ')[0]).ToList();
	}

	[Fact]
	public void CustomersComeInAreServedPayAndGoOut()
	{
		GameRun run = PlayPastTutorial("wait 100; show");
		string[] wayInAndOut = { "comes in at the door", "is shown to a seat", "pays  coins", "goes out through the door" };
		List<string> payers = Customers(run, " pays ");
		Assert.NotEmpty(payers);
		foreach (string c in payers) {
			// The last payer may still be on the way out when the run ends.
			List<string> way = Log(run, c + " ").Select(l => Regex.Replace(l.Substring(c.Length + 1), @"\d+| \(VIP.*", "")).ToList();
			// The first three steps are always required; the fourth is required only if it was
			// logged.
			Assert.Equal(wayInAndOut.Take(Math.Max(3, way.Count)), way);
		}
		Assert.Contains(payers[0] + " goes out through the door", run.Err);
		// The final coin count must equal the first shown count plus every logged payment.
		Assert.Equal(FirstShownCoins(run) + Paid(run), run.ShownInt("Top/Coins"));
		Assert.True(run.ShownInt("Top/Popularity") >= payers.Count);
	}

	[Fact]
	public void WithNoStaffOnDutyCustomersLeaveSayingSo()
	{
		GameRun run = PlayPastTutorial("tap StaffBtn; wait 1; tap Staff1Duty; wait 1; tap StaffBookClose; wait 60");
		List<string> left = Customers(run, " leaves: no staff to serve");
		Assert.True(left.Count >= 2, run.Err);
		// Only one who came before the waiter went off duty may still be seated.
		List<string> log = Log(run);
		// Once the first customer has left for lack of staff, no later line may show anyone being
		// seated.
		Assert.DoesNotContain(log.Skip(log.FindIndex(l => l.Contains(" leaves: no staff"))), l => l.Contains(" is shown to a seat"));
		// GameController counts them: from the second in a row on, the tip.
		Assert.Contains("TOAST: You need more staff.", run.Err);
	}

	[Fact]
	public void WithEverySeatTakenCustomersLeaveSayingSo()
	{
		// Three of the four chairs stored: a customer coming while the last one is taken has no seat.
		GameRun run = PlayPastTutorial("tap DesignBtn; wait 1; tap 1_0@3_2; wait 1; tap StoreItemBtn; wait 1; tap 1_0@5_2; wait 1; "
			+ "tap StoreItemBtn; wait 1; tap 1_0@5_4; wait 1; tap StoreItemBtn; wait 1; tap InventoryClose; wait 100");
		List<string> left = Customers(run, " leaves: no free seat");
		Assert.NotEmpty(left);
		Assert.Empty(left.Intersect(Customers(run, " is shown to a seat")));
		Assert.NotEmpty(Customers(run, " pays "));
		Assert.Empty(Customers(run, " leaves: no staff to serve"));
	}

	[Fact]
	public void EveryFifthPayerDropsABonusCoinThatATapCollects()
	{
		// A level-up on the way (VIPs give exp) opens dialogs over the store: closed before the tap.
		GameRun run = PlayPastTutorial("wait 180; tap LevelUpDialogClose; wait 1; tap QuestCompleteClose; wait 1; tap coin_online; show");
		List<string> log = Log(run);
		List<int> pays = log.Select((l, i) => l.Contains(" pays ") ? i : -1).Where(i => i >= 0).ToList();
		List<int> drops = log.Select((l, i) => l.StartsWith("EVENT Bonus Coins Data") ? i : -1).Where(i => i >= 0).ToList();
		Assert.True(pays.Count >= 5, string.Join("\n", log));
		// Integer division: for example, 12 payers must give exactly 2 drops.
		Assert.Equal(pays.Count / 5, drops.Count);
		for (int k = 0; k < drops.Count; k++)
			Assert.True(drops[k] > pays[5 * k + 3] && (5 * k + 5 >= pays.Count || drops[k] < pays[5 * k + 5]), string.Join("\n", log));

		Assert.DoesNotContain("nothing to tap: coin_online", run.Out);
		Assert.Contains("EVENT Pick Online Bonus Coins {}", log);
		// The collected coin shows 5 times the player level, so level 2 gives "+10".
		Assert.Contains("eff_gainCoins(Clone)/Text: +" + 5 * run.ShownInt("Top/Level") + "\n", run.Out.Split("--- screen").Last());
	}

	[Fact]
	public void DesignModeSendsASeatedCustomerOutAndCustomersComeBackAfterIt()
	{
		// The first customer waits at the table from about 10 s to 17 s.
		GameRun run = PlayPastTutorial("wait 7; tap DesignBtn; wait 1; tap InventoryClose; wait 30");
		Assert.DoesNotContain("Exception", run.Err);
		Assert.Contains("customer_0#1 goes out through the door", run.Err);
		Assert.Contains("#2 comes in at the door", run.Err);
	}
}

/// <summary>
/// Disabling parallelization keeps these in-process tests from running at the same time as other
/// tests.
/// </summary>
[CollectionDefinition("Surroundings in-process", DisableParallelization = true)]
public class SurroundingsInProcessCollection
{
}

// The surroundings show nothing that `show` prints: these run the start's scenes in-process and look at the world.
[Collection("Surroundings in-process")]
public class SurroundingsInProcessTests
{
	static void StartStore()
	{
		GameRun.StartInProcess(GameRun.NewDataDir());
		EngineHost.Run(3);
		// The store must exist after 3 seconds of engine time in a fresh data folder.
		Assert.NotNull(Store.CurrentStore);
	}

	static bool RunUntil(Func<bool> done, float seconds)
	{
		// Runs at most seconds × 30 steps, so 60 allows 1800. It checks once more at the end, so a
		// condition met on the last step still counts.
		for (int i = 0; i < seconds * 30 && !done(); i++)
			EngineHost.Step();
		return done();
	}

	[Fact]
	public void ACarDrivesToItsPathsEndAndIsRemoved()
	{
		// In the outer process the test runs in a child process and returns here; the body below
		// runs only in that child.
		if (Isolated.Elsewhere(this))
			return;
		StartStore();
		EnviromentMovingObjController[] before = UnityEngine.Object.FindObjectsOfType<EnviromentMovingObjController>();
		EnviromentMovingObjController car = null;
		// A new car is a moving object with EnviromentCarInfo that was not present when the store
		// started.
		Assert.True(RunUntil(() => (car = UnityEngine.Object.FindObjectsOfType<EnviromentMovingObjController>().FirstOrDefault(m => m.GetComponent<EnviromentCarInfo>() && !before.Contains(m))) != null, 60));
		GameObject[] path = car.movingPath.movingPath;
		Vector3 last = car.transform.position;
		Assert.True((last - path[0].transform.position).magnitude < 0.5f, "made at " + last);
		// Keeps the last position while the car exists; the loop ends once the destroyed object
		// compares false.
		Assert.True(RunUntil(() => { if (car) last = car.transform.position; return !car; }, 30));
		Assert.True((last - path.Last().transform.position).magnitude < 0.5f, "removed at " + last);
	}

	[Fact]
	public void TheLevelsBuildingsStandAtTheirAnchorsWithTheirSound()
	{
		if (Isolated.Elsewhere(this))
			return;
		StartStore();
		Transform house = EnviromentSystem.GrowPlaceDatas["GrowPlace_0"].transform, shop = EnviromentSystem.GrowPlaceDatas["GrowPlace_1"].transform;
		Assert.Equal("building_house_0(Clone)", house.GetChild(0).name);
		Assert.Equal(house.position, house.GetChild(0).position);
		Assert.True(house.GetComponentInChildren<AudioSource>().isPlaying);
		Assert.Equal(0, shop.childCount);

		// What a level-up to 3 calls.
		EnviromentSystem.updateEnvByLv(3);
		EngineHost.Run(1);
		Assert.Equal(1, house.childCount);
		Assert.Equal("building_house_1(Clone)", house.GetChild(0).name);
		Assert.Equal("building_shop_0(Clone)", shop.GetChild(0).name);
		Assert.True(shop.GetComponentInChildren<AudioSource>().isPlaying);
	}
}

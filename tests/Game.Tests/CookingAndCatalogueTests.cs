using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

public class CookingAndCatalogueTests
{
	// Placed items are tapped by item and cell (Store.NameSelectable): the default layout's stove, counter,
	// host table and the upper table; a table bought into the default layout lands on cell (3,3).
	const string Stove = "6_0@1_0", Counter = "7_0@3_0", HostTable = "0_2@2_7", Table = "0_0@4_4", NewTable = "0_0@3_3";

	// A player past the tutorial, written by the game's own serializer.
	internal static string PastTutorial()
	{
		string data = GameRun.NewDataDir();
		GameSerializer.SerializeObject(Enumerable.Range(0, 18).Select(i => new TutorSaveData { isFinished = true }).ToList(),
			Path.Combine(data, "TutorSaveData_versioned.xml"), true);
		return data;
	}

	// Exp (a dish, a purchase, a paying customer) may finish a quest or a level: close what opened.
	const string Dialogs = "tap QuestCompleteClose; tap LevelUpDialogClose; tap QuestCompleteClose; ";
	const string Back = Tutorial.Back + Dialogs;

	// A finished tutorial whose second batch of pancakes (10 s of real time) is surely done, so that its exp
	// comes at the start (closed by Back), not in the middle of a test.
	static readonly Lazy<string> _Settled = new Lazy<string>(() => {
		string dir = Tutorial.PlayedThrough();
		Thread.Sleep(10500);
		return dir;
	});

	static string Settled()
	{
		string dir = GameRun.NewDataDir();
		foreach (string f in Directory.GetFiles(_Settled.Value))
			File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
		return dir;
	}

	static string Screen(GameRun run, int i)
	{
		return run.Out.Split("--- screen")[i];
	}

	// The text `show` number i printed for the object whose path ends with name; null when not shown.
	static string Value(GameRun run, int i, string name)
	{
		return Screen(run, i).Split('\n').Where(l => l.Split(": ")[0].EndsWith("/" + name)).Select(l => l.Split(": ", 2)[1].Trim()).FirstOrDefault();
	}

	static int Int(GameRun run, int i, string name)
	{
		return int.Parse(Value(run, i, name));
	}

	[Fact]
	public void J5_ADishIsReadyAfterItsTimeOnTheCounterAndABoughtSlotIsKept()
	{
		// A new player cooks pancakes: 20 coins, 10 s (the game times cooking by the clock, not by frames).
		string data = GameRun.NewDataDir();
		GameRun run = GameRun.Play(data, "wait 3; tap " + Stove + "; wait 1; tap " + Stove + "; wait 2; tap " + Counter + "; wait 1; show");
		Assert.Equal(1980, Int(run, 1, "Top/Coins"));
		Assert.Matches(@"^\d\d?%$", Value(run, 1, "productProgress/tm_progress"));
		Assert.DoesNotContain("Pancakes x", run.Out);
		Stopwatch cooking = Stopwatch.StartNew();
		string settled = Settled();
		Thread.Sleep(Math.Max(0, 10500 - (int)cooking.ElapsedMilliseconds));
		run = GameRun.Play(data, "wait 2; tap " + Counter + "; wait 1; show");
		Assert.Equal("Pancakes x10", Value(run, 1, Counter + "/normalNote(Clone)/Text0"));
		Assert.Null(Value(run, 1, "productProgress/tm_progress"));

		// Past the tutorial, once the stove slots are used (a level-2 player has two: it buys a second stove), the
		// stove page is locked until a later level, or a slot is bought for 36 gems; the slot is kept after a restart.
		data = settled;
		run = GameRun.Play(data, Back + "gui +Debug; gui +Gems; tap DesignBtn; wait 1; tap ProductCreatorPage; wait 1; "
			+ "tap Item1; wait 1; tap BuyItemBtn; wait 1; " + Dialogs + "show; tap BuySlotBtn; wait 1; show; tap MsgDialogClose; tap InventoryClose; wait 1");
		Assert.Matches("^[24]$", Value(run, 1, "SlotLock/LvReqSentense/unlockLv"));
		Assert.Equal("You got one more stove slot!", Value(run, 2, "MsgDialog/Content/Info/Text1"));
		Assert.Equal(36, Int(run, 1, "InventoryStats/PremiumCoins") - Int(run, 2, "InventoryStats/PremiumCoins"));
		run = GameRun.Play(data, Back + "tap DesignBtn; wait 1; tap ProductCreatorPage; wait 1; show; tap Item1; wait 1; tap BuyItemBtn; wait 1; show");
		Assert.DoesNotContain("SlotLock", Screen(run, 1));
		Assert.Equal(500, Int(run, 1, "InventoryStats/Coins") - Int(run, 2, "InventoryStats/Coins"));
	}

	[Fact]
	public void J6_ABoughtItemCostsItsPriceStandsOnTheGridAndIsKept()
	{
		string data = Settled();
		GameRun run = GameRun.Play(data, Back + "tap DesignBtn; wait 1; show; tap Item1; wait 1; tap BuyItemBtn; wait 1; show; " + Dialogs
			+ "tap InventoryClose; wait 1; tap " + NewTable + "; wait 1; show");
		Assert.Equal("Small Table", Value(run, 1, "Item1/itemname"));
		int after = Int(run, 2, "InventoryStats/Coins");
		Assert.Equal(200, Int(run, 1, "InventoryStats/Coins") - after);
		Assert.Equal("Small Table", Value(run, 3, NewTable + "/normalNote(Clone)/Text0"));

		run = GameRun.Play(data, Back + "tap " + NewTable + "; wait 1; show");
		Assert.Equal("Small Table", Value(run, 1, NewTable + "/normalNote(Clone)/Text0"));
		Assert.InRange(Int(run, 1, "Top/Coins"), after, after + 100);
	}

	[Fact]
	public void TheWallPagesBrowseAndAnItemOfTheSecondIsBoughtAndPlaced()
	{
		GameRun run = GameRun.Play(PastTutorial(), "wait 2; tap DesignBtn; wait 1; tap WallPage; wait 1; tap InventoryPrevPage; show; "
			+ "tap InventoryNextPage; wait 1; tap InventoryNextPage; show; tap InventoryPrevPage; wait 1; show; tap InventoryNextPage; wait 1; "
			+ "tap Item1; wait 1; tap BuyItemBtn; wait 1; " + Dialogs + "tap InventoryPrevPage; wait 1; show");
		Assert.Equal(new[] { "InventoryPrevPage", "InventoryNextPage" }, run.Out.Split('\n').Where(l => l.StartsWith("nothing to tap: Inventory")).Select(l => l.Substring(16)));
		Assert.Equal("Green Wall", Value(run, 1, "Item6/itemname"));
		Assert.Equal("Blue Wall", Value(run, 2, "Item1/itemname"));
		Assert.Null(Value(run, 2, "Item2/itemname"));
		Assert.Equal("White Wall", Value(run, 3, "Item1/itemname"));
		Assert.Equal(1750, Int(run, 4, "InventoryStats/Coins"));
		Assert.Equal("1", Value(run, 4, "Item1/storeIcon/numOfStored"));
	}

	[Fact]
	public void TooFewCoinsALockedItemAndUsedUpSlotsBuyNothing()
	{
		// Two host tables (1000 each) spend the 2000 coins; then a small table (200) is too dear. The big table
		// (level 3) is locked; with the one stove slot used, the stove page is blocked until a slot is bought.
		GameRun run = GameRun.Play(PastTutorial(), "wait 2; tap DesignBtn; wait 1; tap Item2; wait 1; tap BuyItemBtn; "
			+ "tap Item3; wait 1; tap BuyItemBtn; wait 1; tap Item3; wait 1; tap BuyItemBtn; wait 1; tap Item1; wait 1; show; "
			+ "tap NotEnoughCoinsDialogClose; tap ProductCreatorPage; wait 1; tap Item1; wait 1; show; "
			+ "tap BuySlotBtn; wait 1; show");
		Assert.Contains("nothing to tap: BuyItemBtn", run.Out);
		Assert.Contains("dialog open: NotEnoughCoinsDialog", Screen(run, 1));
		Assert.Equal(0, run.ShownInt("InventoryStats/Coins"));
		Assert.DoesNotContain("dialog open", Screen(run, 2));
		Assert.Equal("2", Value(run, 2, "SlotLock/LvReqSentense/unlockLv"));
		Assert.Contains("dialog open: NotEnoughPremiumCoinsDialog", Screen(run, 3));
		Assert.Equal(20, run.ShownInt("InventoryStats/PremiumCoins"));
	}

	[Fact]
	public void SellingPaysTheSellPriceButTheLastHostTableStays()
	{
		string data = PastTutorial();
		GameRun run = GameRun.Play(data, "wait 2; tap DesignBtn; wait 1; tap " + Table + "; wait 1; tap SellItemBtn; wait 1; show; "
			+ "tap SellingDialogYes; wait 1; tap " + HostTable + "; wait 1; tap SellItemBtn; wait 1; show; tap MsgDialog2Close; "
			+ "tap StoreItemBtn; wait 1; show; tap MsgDialog2Close; tap InventoryClose; wait 1");
		Assert.Contains("Sell this item for 100", Screen(run, 1));
		Assert.Contains("You can't remove your last", Screen(run, 2));
		Assert.Contains("You can't remove your last", Screen(run, 3));
		Assert.Equal(2100, run.ShownInt("InventoryStats/Coins"));

		run = GameRun.Play(data, "wait 2; show; tap " + Table + "; tap " + HostTable + "; wait 1; show");
		Assert.Equal(2100, run.ShownInt("Top/Coins"));
		Assert.Contains("nothing to tap: " + Table, run.Out);
		Assert.Contains(HostTable + "/normalNote(Clone)/Text0: Host Table", Screen(run, 2));
	}

	[Fact]
	public void StoredReleasedAndExpandedAllKeptAfterRestart()
	{
		// The table is stored (stock 1) and placed again from storage on the free cell nearest the middle;
		// the 10x8 expansion costs the 20 gems.
		string data = PastTutorial();
		GameRun run = GameRun.Play(data, "wait 2; tap DesignBtn; wait 1; tap " + Table + "; wait 1; tap StoreItemBtn; wait 1; show; "
			+ "tap Item1; wait 1; tap PlaceItemBtn; wait 1; show; tap SpecialPage; wait 1; tap Item2; wait 1; show; "
			+ "tap MsgDialogClose; tap InventoryClose; wait 1");
		Assert.Equal("1", Value(run, 1, "Item1/storeIcon/numOfStored"));
		Assert.DoesNotContain("numOfStored", Screen(run, 2));
		Assert.Contains("expanded", Screen(run, 3));
		Assert.Equal(0, run.ShownInt("InventoryStats/PremiumCoins"));

		run = GameRun.Play(data, "wait 2; tap " + Table + "; tap " + NewTable + "; wait 1; show; tap DesignBtn; wait 1; tap SpecialPage; wait 1; show; "
			+ "tap InventoryClose; tap ExpandAreaBtn; wait 1; show");
		Assert.Contains("nothing to tap: " + Table, run.Out);
		Assert.Contains(NewTable + "/normalNote(Clone)/Text0: Small Table", Screen(run, 1));
		Assert.DoesNotContain("Expand to 10x8", Screen(run, 2));
		Assert.Contains("Item1/itemname: Expand to 11x9", Screen(run, 2));
		Assert.Contains("Expand to 11x9!", Screen(run, 3));
	}
}

[CollectionDefinition("Catalogue in-process", DisableParallelization = true)]
public class CatalogueInProcessCollection
{
}

[Collection("Catalogue in-process")]
public class CatalogueInProcessTests
{
	[Fact]
	public void J6_AFingerDraggedAcrossAnItemDoesNotSelectIt()
	{
		if (Isolated.Elsewhere(this))
			return;
		GameRun.StartInProcess(CookingAndCatalogueTests.PastTutorial());
		DeviceInProcessTests.Do("wait 2; tap DesignBtn; wait 1");
		UnityEngine.Collider item = UnityEngine.GameObject.Find("Item1").GetComponent<UnityEngine.Collider>();
		UnityEngine.Camera cam = Commands.CameraFor(item.gameObject);
		UnityEngine.Vector3 from = cam.WorldToScreenPoint(item.bounds.center + UnityEngine.Vector3.left * 0.3f);
		UnityEngine.Vector3 to = cam.WorldToScreenPoint(item.bounds.center + UnityEngine.Vector3.right * 0.3f);
		DeviceInProcessTests.Do(FormattableString.Invariant($"swipe {from.x} {from.y} {to.x} {to.y}; wait 1"));
		Assert.Null(UnityEngine.GameObject.Find("BuyItemBtn"));
		DeviceInProcessTests.Do("tap Item1; wait 1");
		Assert.NotNull(UnityEngine.GameObject.Find("BuyItemBtn"));
	}
}

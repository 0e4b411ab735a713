/*
 * Checks saving, the rebuilding of damaged saves, reset, reading a legacy save, dialog buttons and
 * the debug panel. It plays the game in separate processes and reads the printed screens, the
 * stderr log and the save files. Saves are named name_versioned.xml. Version reads their version
 * element, Save decrypts their data element, and Items counts the parking item entries in the
 * store save. Several tests play twice on one folder, so the second run loads what the first one
 * wrote.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class SavesDialogsDebugTests
{
	// A data folder of a player who has played before (the old-player marker, no saves): the tutorial counts as done.
	static string OldPlayerDir()
	{
		string data = GameRun.NewDataDir();
		File.WriteAllText(Path.Combine(data, "RDataOP.xml"), "x");
		return data;
	}

	static string File_(string data, string name) { return Path.Combine(data, name + "_versioned.xml"); }

	static int Version(string data, string name)
	{
		// The pattern allows a minus sign because the damaged-save test expects a negative
		// version.
		return int.Parse(Regex.Match(File.ReadAllText(File_(data, name)), "<version>(-?\\d+)</version>").Groups[1].Value);
	}

	static string Save(string data, string name)
	{
		return SecurityUtils.Decrypt(Regex.Match(File.ReadAllText(File_(data, name)), "<data>(.*)</data>").Groups[1].Value);
	}

	static int Items(string data) { return Regex.Matches(Save(data, "storeData"), "<ParkingItemData>").Count; }

	[Fact]
	public void J2_ARestartKeepsCoinsLevelItemsAndStaff()
	{
		string data = OldPlayerDir();
		GameRun first = GameRun.Play(data, "wait 3; gui +Debug; gui +Coins; gui +Level; wait 1; tap LevelUpDialogClose; tap QuestCompleteClose; "
			+ "tap StaffBtn; tap Staff1Hire; wait 1; tap QuestCompleteClose; tap StaffBookClose; "
			+ "tap DesignBtn; wait 1; tap ChairPage; tap Item1; tap BuyItemBtn; tap PlaceItemBtn; tap InventoryClose; wait 1; show");
		// A 'nothing to tap' line would mean a tap missed its target, so the later checks would
		// not test what they claim.
		Assert.DoesNotContain("nothing to tap", first.Out);
		// The count is taken after the first run, so the restart must keep exactly that many
		// items.
		int items = Items(data);
		GameRun second = GameRun.Play(data, "wait 3; show; tap StaffBtn; wait 1; show");
		foreach (string hud in new[] { "Top/Coins", "Top/Level", "Top/Exp", "Top/PremiumCoins" })
			Assert.Equal(first.Shown(hud), second.Shown(hud));
		Assert.Equal(2, second.ShownInt("Top/Level"));
		Assert.Equal("300", second.Shown("Staff1Train/trainPriceText"));
		Assert.Equal(items, Items(data));
		Assert.Contains("<categoryIndex>1</categoryIndex><itemIndex>0</itemIndex>", Save(data, "storeData"));
		// A _backup copy is expected next to the player save.
		Assert.True(File.Exists(File_(data, "playerData") + "_backup"));
	}

	[Fact]
	public void J2_DamagedSavesAreRebuiltFromTheDefaultsMarkedDirtyAndLogged()
	{
		string data = GameRun.NewDataDir();
		GameRun.Play(data, "wait 2; gui +Debug; gui +Coins");
		foreach (string name in new[] { "playerData", "TimedRewardDatas" })
			File.WriteAllText(File_(data, name), "damaged");
		File.WriteAllText(File_(data, "OptionsData"), "<VersionedSave><version>4</version><data>AAAA</data></VersionedSave>");
		GameRun run = GameRun.Play(data, "wait 2; show; pause; resume; wait 1");
		// Coins back at 2000, a new player's count, show that the first run's +Coins was lost with
		// the damaged player save.
		Assert.Equal(2000, run.ShownInt("Top/Coins"));
		Assert.Contains("Data Recovery {Data Type=Player Data}", run.Err);
		Assert.Contains("Data Recovery {Data Type=Options Data}", run.Err);
		// Three saves are damaged, but the corrupted-data line is expected only once.
		Assert.Equal(1, GameRun.Count(run.Err, "## Found corrupted data ##"));
		Assert.DoesNotContain("NullReferenceException", run.Err);
		foreach (string name in new[] { "playerData", "OptionsData", "TimedRewardDatas" })
			Assert.Equal(-100, Version(data, name));
		Assert.Contains("<basicCoins>2000</basicCoins>", Save(data, "playerData"));
		Assert.Equal("<ArrayOfTimedReward />", Save(data, "TimedRewardDatas"));
	}

	[Fact]
	public void J2_ResetDeletesEverySaveAndTheNextStartIsAFirstRun()
	{
		string data = OldPlayerDir();
		// This extra file has no versioned suffix; it checks that reset removes it too.
		File.WriteAllText(Path.Combine(data, "OwnExpansionDatas.xml"), "x");
		GameRun.Play(data, "wait 3; gui +Debug; gui +Coins; tap MainMenuBtn; tap ResetDataMenuBtn; tap YesNoPanelYes; wait 1");
		Assert.False(File.Exists(Path.Combine(data, "OwnExpansionDatas.xml")));
		GameRun run = GameRun.Play(data, "wait 3; show");
		Assert.Equal(2000, run.ShownInt("Top/Coins"));
		Assert.StartsWith("Welcome!", run.Shown("TutorTip/TextBox/Text"));
	}

	[Fact]
	public void J2_ALegacyInteractiveEventSaveIsReadWhenNoVersionedOneExists()
	{
		string data = OldPlayerDir();
		// The "s" format is the sortable date-time. A day ahead puts the next event in the future,
		// so neither event can be tapped in this run.
		string next = DateTime.Now.AddDays(1).ToString("s");
		File.WriteAllText(Path.Combine(data, "interactiveEvent.xml"), SecurityUtils.Encrypt(
			"<InteractiveEventSaveData><nextInteractiveEventDateTime>" + next + "</nextInteractiveEventDateTime></InteractiveEventSaveData>"));
		GameRun run = GameRun.Play(data, "wait 5; tap event_0(Clone); tap event_1(Clone); show");
		Assert.Contains("nothing to tap: event_0(Clone)", run.Out);
		Assert.Contains("nothing to tap: event_1(Clone)", run.Out);
		Assert.Equal(2000, run.ShownInt("Top/Coins"));
	}

	[Fact]
	public void J23_AMessageClosesAndYesAndNoRunOnlyTheirOwnActions()
	{
		GameRun run = GameRun.Play(OldPlayerDir(), "wait 3; gui +Debug; gui +Coins; gui +Gems; tap AddCoinsBtn; tap Convert50; show; "
			+ "tap MsgDialogClose; tap ConventCoinsDialogClose; show; "
			+ "tap MainMenuBtn; tap ResetDataMenuBtn; show; tap YesNoPanelNo; show; "
			+ "tap ResetDataMenuBtn; key Escape; show; tap MainMenuDialogClose; "
			+ "tap MainMenuBtn; tap ResetDataMenuBtn; gui +Level; wait 1; tap LevelUpDialogClose; tap QuestCompleteClose; "
			+ "tap QuestBtn; tap QuestRefresh; tap YesNoPanelYes; wait 1; show");
		// Screens in order: 0 after the conversion, 1 after both dialogs close, 2 with the reset
		// question open, 3 after No, 4 after Escape, 5 after the refresh's Yes.
		string[] s = run.Screens;
		Assert.Contains("MsgDialog/Content/Info/Text1: You received: /  5000 Coins", s[0]);
		Assert.DoesNotContain("dialog open:", s[1]);
		Assert.Contains("dialog open: YesNoPanel", s[2]);
		Assert.DoesNotContain("dialog open: YesNoPanel", s[3]);
		Assert.Contains("dialog open: MainMenuDialog", s[3]);
		// 17000 is 2000 + 10000 from +Coins + 5000 from the conversion, so No reset nothing.
		Assert.Contains("Top/Coins: 17000", s[3]);
		Assert.DoesNotContain("dialog open: YesNoPanel", s[4]);
		// The reset dialog closed by No, by the back key and by a level-up left nothing behind for the refresh's Yes.
		Assert.Equal(16000, run.ShownInt("Top/Coins"));
		// No welcome tip shows that no reset happened.
		Assert.Null(run.Shown("TutorTip/TextBox/Text"));
		Assert.DoesNotContain("dialog open: YesNoPanel", s[5]);
	}

	[Fact]
	public void J24_PlusCoinsAndPlusGemsAddToTheHud()
	{
		GameRun run = GameRun.Play(GameRun.NewDataDir(), "wait 3; show; gui +Debug; gui +Coins; gui +Gems; show");
		// The debug buttons add 10000 coins and 6000 premium coins to a new player's 2000 and 20.
		Assert.Equal(2000 + 10000, run.ShownInt("Top/Coins"));
		Assert.Equal(20 + 6000, run.ShownInt("Top/PremiumCoins"));
	}

	[Fact]
	public void J24_TheFlagButtonsAndTheGiftDateAreSaved()
	{
		string data = GameRun.NewDataDir();
		GameRun.Play(data, "wait 3; gui +Debug; gui remove login; gui finish login; gui remove rate; gui set get gift date; wait 1");
		string stats = Save(data, "GameStatisticsData");
		Assert.Contains("<getLoginFBGetReward>true</getLoginFBGetReward>", stats);
		Assert.Contains("<isOpendLoginFBDialog>true</isOpendLoginFBDialog>", stats);
		Assert.Contains("<loginTimes>0</loginTimes>", stats);
		// The rate flag is stored under the running version's key.
		Assert.Contains("<key><string>" + CurrentPlatformSetting.version + "</string></key><value><boolean>false</boolean></value>", stats);
		string rewards = Save(data, "TimedRewardDatas");
		Assert.Single(Regex.Matches(rewards, "<TimedReward>"));
		Assert.Contains("<currencyType>PremiumCoin</currencyType><amount>200</amount>", rewards);
		DateTime end = DateTime.Parse(Regex.Match(rewards, "<rewardEndTime>(.*?)</rewardEndTime>").Groups[1].Value);
		// The gift's end time must fall in a window just over a day from now.
		Assert.InRange((end - DateTime.Now).TotalHours, 24.3, 24.5);
	}
}

/*
 * Runs the game as a separate process through GameRun with typed commands, then reads the printed
 * screens and the save files to check levelling, its gifts, the quest board and the quest refresh.
 * Several tests play twice on one data folder, so the second run starts from what the first one
 * saved. Save reads a versioned save, takes the text between the data tags and decrypts it. Given
 * an edit, it encrypts the edited text and writes it back in place of the old cipher, so later
 * runs load the changed save.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class LevelAndQuestTests
{
	// The decrypted text of a versioned save, changed by edit and written back (null edit: only read).
	static string Save(string data, string name, Func<string, string> edit = null)
	{
		string file = Path.Combine(data, name + "_versioned.xml");
		string text = File.ReadAllText(file);
		// The cipher must sit on one line, because '.' in this pattern stops at a newline.
		string cipher = Regex.Match(text, "<data>(.*)</data>").Groups[1].Value;
		string xml = SecurityUtils.Decrypt(cipher);
		if (edit != null)
			File.WriteAllText(file, text.Replace(cipher, SecurityUtils.Encrypt(edit(xml))));
		// The text returned is the one read before the edit, so a caller that edits gets the old
		// contents back.
		return xml;
	}

	[Fact]
	public void EnoughExpLevelsUpWithTheLevelsGift()
	{
		// A new player starts at level 1, so one press of the level button reaches level 2. The
		// checks read the level-up dialog and the HUD from the last show.
		GameRun run = GameRun.Play(GameRun.NewDataDir(), "wait 2; gui +Debug; gui +Level; wait 1; show");
		Assert.Contains("dialog open: LevelUpDialog", run.Out);
		Assert.Equal("Level 2", run.Shown("LevelUpDialog/Content/tm_level"));
		Assert.Equal("+2 Gems", run.Shown("LevelUpDialog/Content/tm_premiumCoins"));
		Assert.Equal("2", run.Shown("tm_productCreatorSlot"));
		Assert.Equal(2, run.ShownInt("Top/Level"));
		Assert.Equal(50, run.ShownInt("Top/Exp"));
	}

	[Fact]
	public void ExpPastSeveralLevelsPaysEveryGiftInOneDialog()
	{
		// Up to level 4 (exp 300), the level set back to 1 by hand, then -50 exp: levels 2 and 3 are crossed at once.
		GameRun run = GameRun.Play(GameRun.NewDataDir(), "wait 2; gui +Debug; gui +Level; gui +Level; gui +Level; show; "
			+ "gui -Level; gui -Level; gui -Level; gui -Exp; wait 1; show");
		// The first match comes from the first show, which runs before the levels and exp are
		// taken back. The final check therefore proves that exactly the 300-coin gift was added.
		int coinsBefore = int.Parse(Regex.Matches(run.Out, @"Top/Coins: (\d+)")[0].Groups[1].Value);
		Assert.Equal("Level 3", run.Shown("LevelUpDialog/Content/tm_level"));
		Assert.Equal("+300 Coins", run.Shown("LevelUpDialog/Content/tm_coins"));
		Assert.Equal("+2 Gems", run.Shown("LevelUpDialog/Content/tm_premiumCoins"));
		Assert.Equal("3", run.Shown("tm_productCreatorSlot"));
		Assert.Equal(coinsBefore + 300, run.ShownInt("Top/Coins"));
		Assert.Equal(3, run.ShownInt("Top/Level"));
	}

	[Fact]
	public void AFinishedQuestPaysAndLeavesTheBoardAlsoAfterARestart()
	{
		// "Reach the next level" is on a new player's board; a level-up finishes it.
		string data = GameRun.NewDataDir();
		// A new folder starts with 20 premium coins; the level gift's 2 and the quest's 2 make the
		// 24 checked below.
		GameRun run = GameRun.Play(data, "wait 2; gui +Debug; gui +Level; wait 1; show");
		Assert.Contains("dialog open: QuestCompleteDialog", run.Out);
		Assert.Equal("Reach the next / level.", run.Shown("CompletedQuest/descText"));
		Assert.Equal("+2", run.Shown("CompletedQuest/pcoinText"));
		Assert.Equal(20 + 2 + 2, run.ShownInt("PremiumCoins"));

		// Replaced by another quest of its group, kept: the next level-up finishes nothing.
		run = GameRun.Play(data, "wait 2; gui +Debug; gui +Level; wait 1; show");
		// The same folder resumes at level 2 with the replacement quest saved by the first run, so
		// one press reaches level 3.
		Assert.Equal("Level 3", run.Shown("LevelUpDialog/Content/tm_level"));
		Assert.DoesNotContain("dialog open: QuestCompleteDialog", run.Out);
		Assert.Equal(24, run.ShownInt("PremiumCoins"));
	}

	[Fact]
	public void RefreshSwapsTheQuestsForCoinsAndWithoutThemOpensTheNotEnoughDialog()
	{
		string data = Tutorial.PlayedThrough();
		GameRun run = GameRun.Play(data, Tutorial.Back + "tap QuestBtn; wait 1; show; "
			+ "tap QuestRefresh; wait 1; tap YesNoPanelYes; wait 1; show; tap QuestRefresh; wait 1; show");
		// Splitting on the marker leaves the text before the first show at index 0. Indexes 1 to 3
		// are the board, the board after the paid refresh, and the board after the refresh that
		// lacks coins.
		string[] screens = run.Out.Split("--- screen");
		Assert.Contains("Quest1/descText: Cook pancakes 3 / times.", screens[1]);
		// [12] accepts progress of either 1 or 2.
		Assert.Matches("Quest1/progressingText: [12]/3", screens[1]);
		Assert.Matches("Quest2/descText: .+", screens[1]);
		Assert.Matches("Quest3/descText: .+", screens[1]);
		int coins = int.Parse(Regex.Match(screens[1], @"Top/Coins: (\d+)").Groups[1].Value);
		// The cooking group has two quests: a refresh swaps in the other one, from nothing done.
		Assert.Contains("Quest1/descText: Bake apple pie 3 / times.", screens[2]);
		Assert.Contains("Quest1/progressingText: 0/3", screens[2]);
		// The refresh's cost is checked as a coin drop between the first two screens of 900 to
		// 1000, not as one exact price.
		Assert.InRange(coins - int.Parse(Regex.Match(screens[2], @"Top/Coins: (\d+)").Groups[1].Value), 900, 1000);
		// The second refresh finds too few coins, so Quest1 keeps the apple pie quest.
		Assert.Contains("dialog open: NotEnoughCoinsDialog", screens[3]);
		Assert.Contains("Quest1/descText: Bake apple pie 3 / times.", screens[3]);

		// A fresh run on the same folder shows that the swapped quest was saved.
		run = GameRun.Play(data, Tutorial.Back + "tap QuestBtn; wait 1; show");
		Assert.Equal("Bake apple pie 3 / times.", run.Shown("Quest1/descText"));
	}

	[Fact]
	public void ASavedQuestNoLongerDefinedIsDropped()
	{
		string data = GameRun.NewDataDir();
		// This short first run only creates the saves. The edit then renames the saved cooking
		// quest to an ID the game does not define.
		GameRun.Play(data, "wait 1");
		Save(data, "QuestSaveData", xml => xml.Replace("Q_COOK_0", "Q_OLD_0"));
		GameRun run = GameRun.Play(data, "wait 1; gui +Debug; gui +Level; wait 1; show");
		// No exception while loading the unknown ID, and a level-up that still finishes a quest,
		// show that loading went on.
		Assert.DoesNotContain("Exception", run.Err);
		Assert.Contains("dialog open: QuestCompleteDialog", run.Out);
		string saved = Save(data, "QuestSaveData");
		Assert.DoesNotContain("Q_OLD_0", saved);
		Assert.Contains("<ID>Q_COOK_0</ID><numCompletedSteps>0</numCompletedSteps><numCompletedTimes>0</numCompletedTimes><isActive>true</isActive>", saved);
	}

	[Fact]
	public void TheStoveCooksTheDishACookingQuestAsksForSoTheQuestIsFinished()
	{
		// From level 2 the stove also has soup (the debug panel's level button makes sure of it); the pancake quest is
		// at 2/3 once the tutorial's second batch is done.
		string data = Tutorial.PlayedThrough();
		System.Threading.Thread.Sleep(10500);
		GameRun run = GameRun.Play(data, Tutorial.Back + "gui +Debug; gui +Level; wait 1; tap LevelUpDialogClose; tap QuestCompleteClose; "
			+ "gui -Debug; wait 1; tap 6_0@1_0; wait 1; show; tap 6_0@1_0; wait 1");
		Assert.InRange(run.ShownInt("Top/Level"), 2, 3);
		Assert.Equal("Tap again to / Pancakes 20 Coins", run.Shown("6_0@1_0/actionNote(Clone)/Text0"));
		// This pause lets the batch started at the stove finish while the game is closed, so the
		// next start shows the pancake quest at 3/3.
		System.Threading.Thread.Sleep(10500);
		run = GameRun.Play(data, "wait 2; show; tap QuestCompleteClose; tap ProductLevelUpDialogClose; tap OfflineEarningClose; wait 1; tap 6_0@1_0; wait 1; show");
		Assert.Equal("3/3", GameRun.Shown(run.Screens[0], "CompletedQuest/progressingText"));
		Assert.Equal("Cook pancakes 3 / times.", GameRun.Shown(run.Screens[0], "CompletedQuest/descText"));
		// Once the pancake quest is done, the same stove's note offers soup for 40 coins, against
		// 20 for pancakes.
		Assert.Equal("Tap again to / Soup 40 Coins", run.Shown("6_0@1_0/actionNote(Clone)/Text0"));
	}
}

using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

// A new player's way through the tutorial, as typed commands. The dish of the first cooking is
// ready 10 real seconds after it starts, so the player quits while it cooks and comes back; the last part is
// a session of its own, so that it ends before a VIP can come (15 s of game time at the least).
public static class Tutorial
{
	public const string Cook = "wait 3; tap 6_0@1_0; wait 1; tap 6_0@1_0; wait 1";
	public const string Staff = "wait 2; tap 7_0@3_0; wait 1; tap 6_0@1_0; wait 1; tap 6_0@1_0; wait 1; "
		+ "tap StaffBtn; wait 1; tap Staff1Hire; wait 2; tap QuestCompleteClose; wait 1; tap StaffBookClose; wait 2; "
		+ "tap EventRemindIcon(Clone); wait 1; tap event_0(Clone); tap event_1(Clone); wait 12";
	public const string Recover = "wait 6; tap StaffBtn; wait 1; tap Staff1Recover; wait 2; tap QuestCompleteClose; wait 1; "
		+ "tap LevelUpDialogClose; wait 1; tap QuestCompleteClose; tap StaffBookClose; wait 1; show; tap MsgDialogClose";

	// Back in the game later: the offline earnings dialog, and the level-up and quest dialogs of dishes cooked
	// meanwhile (real time), may open first.
	public const string Back = "wait 3; tap OfflineEarningClose; tap LevelUpDialogClose; wait 1; tap QuestCompleteClose; wait 1; "
		+ "tap QuestCompleteClose; tap LevelUpDialogClose; tap OfflineEarningClose; wait 1; ";

	static readonly Lazy<string> _Done = new Lazy<string>(() => {
		string dir = GameRun.NewDataDir();
		GameRun.Play(dir, Cook);
		Thread.Sleep(10500);
		GameRun.Play(dir, Staff);
		GameRun run = GameRun.Play(dir, Recover);
		if (run.Shown("Text1") != "You finished the tutorial!")
			throw new Exception("tutorial not finished:\n" + run.Out);
		return dir;
	});

	// A data folder of its own in which a new player has just finished the tutorial.
	public static string PlayedThrough()
	{
		string dir = GameRun.NewDataDir();
		foreach (string f in Directory.GetFiles(_Done.Value))
			File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
		return dir;
	}
}

public class VipAndTutorialTests
{
	[Fact]
	public void FinishedTutorialStepIsSavedAndARestartGoesOnFromTheNext()
	{
		string dir = GameRun.NewDataDir();
		GameRun run = GameRun.Play(dir, "wait 2; show; tap 6_0@1_0; wait 1; show");
		Assert.Contains("TutorTip/TextBox/Text: Welcome!", run.Out);
		Assert.Equal("Tap the stove again to cook.", run.Shown("tutorText"));

		run = GameRun.Play(dir, "wait 2; show");
		Assert.Equal("Tap the stove again to cook.", run.Shown("tutorText"));
		Assert.Null(run.Shown("TutorTip/TextBox/Text"));
		Assert.Null(run.Shown("StaffBtn/TutorPointerA(Clone)/TextBox/Text"));
	}

	[Fact]
	public void TutorialEndsAndStaysFinished()
	{
		GameRun run = GameRun.Play(Tutorial.PlayedThrough(), Tutorial.Back + "tap StaffBtn; wait 1; show");
		Assert.Null(run.Shown("tutorText"));
		Assert.True("Tom" == run.Shown("StaffCard1/staffNameText"), run.Out);
	}

	// Level-up and quest dialogs may open meanwhile; they are closed first.
	static readonly string Gallery = "tap LevelUpDialogClose; tap QuestCompleteClose; wait 1; tap QuestCompleteClose; tap MainMenuBtn; wait 1; tap VIPMenuBtn; wait 1; show; ";

	[Fact]
	public void AVipVisitIsCountedAndUnlocksItInTheGallery()
	{
		// A VIP (only VIP_0 at level 1) comes with a customer 15 to 60 s after the start: its first visit hides the
		// panels and shows its name, then the OK button, which brings the panels back.
		string dir = Tutorial.PlayedThrough();
		string waitForVip = "";
		for (int i = 0; i < 16; i++)
			waitForVip += "wait 5; show; tap VIPOkBtn; wait 1; show; ";
		GameRun run = GameRun.Play(dir, Tutorial.Back + Gallery + "tap VIPSelectionClose; wait 1; tap MainMenuDialogClose; "
			+ waitForVip + Gallery + "tap VIP1; wait 1; show");
		string[] screens = run.Out.Split("--- screen");
		Assert.Equal("Locked", GameRun.Shown(screens[1], "VIP1/Lock"));
		Assert.Contains(screens, s => GameRun.Shown(s, "VIPNameText") == "Food Critic" && GameRun.Shown(s, "Top/Coins") == null);
		Assert.Contains(Enumerable.Range(1, screens.Length - 2), i => GameRun.Shown(screens[i], "VIPNameText") != null
			&& !screens[i].Contains("nothing to tap: VIPOkBtn") && GameRun.Shown(screens[i + 1], "VIPNameText") == null && GameRun.Shown(screens[i + 1], "Top/Coins") != null);
		Assert.DoesNotContain("(VIP VIP_1)", run.Err);

		// The met VIP is unlocked with its bonuses; the others stay locked.
		Assert.Contains("dialog open: VIPSelectionDialog", screens[^2]);
		Assert.Null(GameRun.Shown(screens[^2], "VIP1/Lock"));
		Assert.Equal("Locked", GameRun.Shown(screens[^2], "VIP2/Lock"));
		Assert.Equal("Food Critic", run.Shown("VIPInfo/vipName"));
		Assert.Equal("+50", run.Shown("tipsBar/Value"));
		Assert.Equal("+50%", run.Shown("customerFreqBar/Value"));

		// Saved: after a restart it is still unlocked; the next page holds the seventh VIP, not met, and the first
		// page comes back as it was.
		run = GameRun.Play(dir, Tutorial.Back + Gallery + "tap VIPNextPage; wait 1; show; tap VIPPrevPage; wait 1; show");
		screens = run.Screens;
		Assert.Null(GameRun.Shown(screens[0], "VIP1/Lock"));
		Assert.Equal("Locked", GameRun.Shown(screens[1], "VIP1/Lock"));
		Assert.Null(GameRun.Shown(screens[1], "VIP2/Lock"));
		Assert.Equal(screens[0].Split('\n').Where(l => l.Contains("/VIP")), screens[2].Split('\n').Where(l => l.Contains("/VIP")));
		Assert.DoesNotContain("Exception", run.Err);
	}

	[Fact]
	public void TipsKeepTheirCoolDownAndOnceOnlyTipsShowOnce()
	{
		// Past the tutorial with nothing cooked: each customer that comes finds no food, but the tip shows at most
		// once a minute; the staff-training tip shows on the first opening of the book only.
		string dir = GameRun.NewDataDir();
		GameSerializer.SerializeObject(Enumerable.Range(0, 18).Select(i => new TutorSaveData { isFinished = true }).ToList(),
			Path.Combine(dir, "TutorSaveData_versioned.xml"), true);
		GameRun run = GameRun.Play(dir, "wait 1; tap StaffBtn; wait 1; tap StaffBookClose; wait 1; tap StaffBtn; wait 1; tap StaffBookClose; wait 85");
		Assert.True(GameRun.Count(run.Err, "comes in at the door") >= 4);
		Assert.Equal(2, GameRun.Count(run.Err, "TOAST: No food left!"));
		Assert.Equal(1, GameRun.Count(run.Err, "TOAST: Train staff"));

		run = GameRun.Play(dir, "wait 1; tap StaffBtn; wait 1");
		Assert.Equal(0, GameRun.Count(run.Err, "TOAST: Train staff"));
	}
}

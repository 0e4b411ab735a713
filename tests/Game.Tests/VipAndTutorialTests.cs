using System;
using System.IO;
using System.Threading;
using Xunit;

// A new player's way through the tutorial (see /work/plan/TUTORIAL.md). The dish of the first cooking is
// ready 10 real seconds after it starts, so the player quits while it cooks and comes back.
public static class Tutorial
{
	public const string Cook = "wait 3; tap 6_0@1_0; wait 1; tap 6_0@1_0; wait 1";
	public const string Rest = "wait 2; tap 7_0@3_0; wait 1; tap 6_0@1_0; wait 1; tap 6_0@1_0; wait 1; "
		+ "tap StaffBtn; wait 1; tap Staff1Hire; wait 2; tap QuestCompleteClose; wait 1; tap StaffBookClose; wait 2; "
		+ "tap EventRemindIcon(Clone); wait 1; tap event_0(Clone); tap event_1(Clone); wait 12; "
		+ "tap QuestCompleteClose; wait 1; tap LevelUpDialogClose; wait 1; tap StaffBtn; wait 1; tap Staff1Recover; wait 2; "
		+ "tap QuestCompleteClose; wait 1; tap LevelUpDialogClose; wait 1; tap StaffBookClose; wait 1; show; tap MsgDialogClose; wait 1";

	static readonly Lazy<string> _Done = new Lazy<string>(() => {
		string dir = GameRun.NewDataDir();
		GameRun.Play(dir, Cook);
		Thread.Sleep(10500);
		GameRun run = GameRun.Play(dir, Rest);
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
		GameRun run = GameRun.Play(Tutorial.PlayedThrough(), "wait 3; tap StaffBtn; wait 1; show");
		Assert.Null(run.Shown("tutorText"));
		Assert.Equal("Tom", run.Shown("StaffCard1/staffNameText"));
	}
}

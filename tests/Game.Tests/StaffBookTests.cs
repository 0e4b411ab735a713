/*
 * Starts the game on seeded data folders, drives the staff book by typed commands and reads values
 * back from the printed screens. Seed writes the tutorial progress and the hired staff with the
 * game's serializer, and Hired builds one staff save whose work and rest end times are offsets
 * from now. Seconds and Coins extract numbers from screen text. Real time passes between and
 * during runs, so timings and coins are checked within ranges.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class StaffBookTests
{
	// A player past the tutorial (the duty switch needs that) with these staff hired, written by the game's own serializer.
	static string Seed(params StaffSaveData[] staff)
	{
		// 18 finished steps is the full tutorial list written by the overload below.
		return Seed(18, staff);
	}

	// The same with only the first tutorial steps finished.
	static string Seed(int tutorStepsDone, params StaffSaveData[] staff)
	{
		string data = GameRun.NewDataDir();
		// Always 18 entries, with step i finished when i < tutorStepsDone. For example, 15
		// finishes steps 0–14.
		GameSerializer.SerializeObject(Enumerable.Range(0, 18).Select(i => new TutorSaveData { isFinished = i < tutorStepsDone }).ToList(),
			Path.Combine(data, "TutorSaveData_versioned.xml"), true);
		SerializableDictionary<string, StaffSaveData> saves = new SerializableDictionary<string, StaffSaveData>();
		foreach (StaffSaveData s in staff)
			saves[s.staffID] = s;
		GameSerializer.SerializeObject(saves, Path.Combine(data, "StaffSaveDatas_versioned.xml"), true);
		return data;
	}

	static StaffSaveData Hired(string id, StaffDutyState state, bool onDuty, int workEndsIn, int restEndsIn)
	{
		// Offsets are in seconds from local now. Negative values mean the time has already passed
		// when the game starts.
		return new StaffSaveData { staffID = id, staffDutyState = state, isOnDuty = onDuty,
			workFinishTime = DateTime.Now.AddSeconds(workEndsIn), restFinishTime = DateTime.Now.AddSeconds(restEndsIn) };
	}

	// "34M / 59S" → 2099.
	static int Seconds(string timer)
	{
		// Each number is multiplied by the unit after it: H by 3600, M by 60, anything else by 1.
		// For example, "1H / 2M" gives 3720. Text with no match gives 0.
		return Regex.Matches(timer, @"(\d+)([HMS])").Sum(m => int.Parse(m.Groups[1].Value) * (m.Groups[2].Value == "H" ? 3600 : m.Groups[2].Value == "M" ? 60 : 1));
	}

	// What a start may open over the store (the dialogs that did not open answer "nothing to tap").
	const string CloseDialogs = "tap OfflineEarningClose; tap LevelUpDialogClose; tap QuestCompleteClose; tap OfflineEarningClose; wait 1; ";

	static int Coins(string screen)
	{
		// Uses the first Top/Coins line. int.Parse throws if the screen has none.
		return int.Parse(Regex.Match(screen, @"Top/Coins: (\d+)").Groups[1].Value);
	}

	[Fact]
	public void HiringFromTheStartSpendsThePriceAndIsKeptAfterARestart()
	{
		// The tutorial hired Tom through the book; now Amy (1500 coins).
		string data = Tutorial.PlayedThrough();
		GameRun run = GameRun.Play(data, "wait 3; " + CloseDialogs + "tap StaffBtn; wait 1; show; tap Staff2Hire; wait 1; show; "
			+ "tap QuestCompleteClose; tap StaffBookClose; wait 1; show");
		// Index 0 is the text before the first screen, so screens[1] is the first "show".
		string[] screens = run.Out.Split("--- screen");
		Assert.True(screens[1].Contains("StaffCard1/dutyText: On duty"), run.Out);
		Assert.Contains("StaffCard2/Staff2Hire/hirePriceText: 1500", screens[1]);
		Assert.DoesNotContain("Staff2Hire", screens[2]);
		Assert.Contains("StaffCard2/dutyText: On duty", screens[2]);
		string reward = Regex.Match(screens[2], @"CompletedQuest/coinText: \+(\d+)").Groups[1].Value;
		// Spent is the coins before, plus any quest reward shown, minus the coins after. The range
		// allows up to 20 coins earned in between.
		int spent = Coins(screens[1]) + (reward == "" ? 0 : int.Parse(reward)) - Coins(screens[2]);
		Assert.InRange(spent, 1480, 1500);
		// Amy's work time left, kept to compare after the restart.
		int amyWork = Seconds(Regex.Match(screens[2], @"StaffCard2/timerRemainAText: (.*)").Groups[1].Value);

		GameRun again = GameRun.Play(data, "wait 3; show; " + CloseDialogs + "tap StaffBtn; wait 1; show");
		// Offline earnings are 0 when the dialog did not open. Subtracting them leaves coins
		// within 20 of the first run's last screen.
		string offline = Regex.Match(again.Out, @"OfflineEarning/Content/Info/Text1: (\d+)").Groups[1].Value;
		Assert.InRange(Coins(again.Out.Split("--- screen")[1]) - (offline == "" ? 0 : int.Parse(offline)), Coins(screens[3]), Coins(screens[3]) + 20);
		Assert.Null(again.Shown("Staff2Hire/hirePriceText"));
		Assert.Equal("On duty", again.Shown("StaffCard2/dutyText"));
		// At most a minute has passed since the first run.
		Assert.InRange(Seconds(again.Shown("StaffCard2/timerRemainAText")), amyWork - 60, amyWork);
	}

	[Fact]
	public void TooFewCoinsOrGemsOpenTheirDialogsAndSpendNothing()
	{
		// Ken costs 3000 coins (2000 held); Mia 15 gems (20 held), then her training 10 gems (5 left).
		GameRun run = GameRun.Play(Seed(), "wait 2; tap StaffBtn; wait 1; tap Staff3Hire; wait 1; show; "
			+ "tap NotEnoughCoinsDialogClose; tap Staff4Hire; wait 1; tap QuestCompleteClose; tap Staff4Train; wait 1; show");
		string first = run.Out.Split("--- screen")[1];
		Assert.Contains("dialog open: NotEnoughCoinsDialog", first);
		Assert.Contains("StaffCard3/Staff3Hire/hirePriceText: 3000", first);
		// Ken is not hired, so his card has no duty state.
		Assert.DoesNotContain("StaffCard3/dutyText", first);
		Assert.Contains("Top/Coins: 2000", first);
		Assert.Contains("dialog open: NotEnoughPremiumCoinsDialog", run.Out.Split("--- screen")[2]);
		Assert.Equal("Level 1", run.Shown("StaffCard4/levelText"));
		// Hiring Mia cost 15 of the 20 gems. The 10-gem training was refused, so 5 remain and she
		// stays at level 1.
		Assert.Equal(5, run.ShownInt("Top/PremiumCoins"));
	}

	[Fact]
	public void AtMostThreeOnDutyTrainingRaisesTheBarsAndAllIsKept()
	{
		string data = Seed();
		// Debug coins make all four hires affordable.
		GameRun run = GameRun.Play(data, "wait 2; gui +Debug; gui +Coins; gui -Debug; tap StaffBtn; wait 1; "
			+ "tap Staff1Hire; wait 1; tap QuestCompleteClose; tap Staff2Hire; tap Staff3Hire; tap Staff4Hire; wait 1; "
			+ "tap Staff4Duty; wait 1; show; tap MsgDialog2Close; tap Staff1Duty; tap Staff4Duty; tap Staff2Train; wait 1; show; "
			+ "tap StaffBookNext; wait 1; show; tap StaffBookPrev; wait 1; tap StaffBookClose; wait 1; show");
		// Every tap in the script found its target.
		Assert.DoesNotContain("nothing to tap", run.Out);
		string full = run.Out.Split("--- screen")[1];
		Assert.Contains("dialog open: MsgDialog2", full);
		// The fourth attempt to go on duty opens MsgDialog2 and Mia stays off duty.
		Assert.Contains("StaffCard4/dutyText: Off duty", full);
		Assert.Contains("StaffCard2/speedBar/tm_value: 4 > 5", full);
		string switched = run.Out.Split("--- screen")[2];
		// Taking Tom off duty frees a slot for Mia.
		Assert.Contains("StaffCard1/dutyText: Off duty", switched);
		Assert.Contains("StaffCard4/dutyText: On duty", switched);
		Assert.Contains("StaffCard2/levelText: Level 2", switched);
		Assert.Contains("StaffCard2/speedBar/tm_value: 5 > 6", switched);
		string next = run.Out.Split("--- screen")[3];
		// The next page holds only Leo, priced at 6000.
		Assert.Contains("StaffCard1/staffNameText: Leo", next);
		Assert.Contains("StaffCard1/Staff1Hire/hirePriceText: 6000", next);
		Assert.DoesNotContain("StaffCard2", next);
		Assert.DoesNotContain("UI/StaffBook/", run.Out.Split("--- screen")[4]);

		GameRun again = GameRun.Play(data, "wait 2; tap StaffBtn; wait 1; show");
		Assert.Equal("Off duty", again.Shown("StaffCard1/dutyText"));
		Assert.Equal("On duty", again.Shown("StaffCard4/dutyText"));
		Assert.Equal("Level 2", again.Shown("StaffCard2/levelText"));
		// After the restart, Amy's work timer has not grown.
		Assert.True(Seconds(again.Shown("StaffCard2/timerRemainAText")) <= Seconds(Regex.Match(switched, @"StaffCard2/timerRemainAText: (.*)").Groups[1].Value));
		Assert.Equal(run.ShownInt("Top/Coins"), again.ShownInt("Top/Coins"));
	}

	[Fact]
	public void WorkRunOutSleepsForTheRecoverTimeRecoverPaysAndWakeUpWakes()
	{
		// Tom's work ran out while away; Amy's sleep (on duty) is over; Ken slept off duty.
		string data = Seed(Hired("waiter0", StaffDutyState.Working, true, -10, -10), Hired("waiter1", StaffDutyState.Sleeping, true, -200, -1),
			Hired("waiter2", StaffDutyState.Sleeping, false, -300, -1));
		GameRun run = GameRun.Play(data, "wait 2; tap StaffBtn; wait 1; show; tap Staff1Recover; tap Staff2WakeUp; wait 1; show");
		Assert.DoesNotContain("nothing to tap", run.Out);
		string asleep = run.Out.Split("--- screen")[1];
		Assert.Contains("StaffCard1/sleepingTimer/sleepingText: Sleeping", asleep);
		// Tom sleeps for his recoverNeedSec (60 s); the recover price is recoverPrice (100) for the sleep left.
		int sleepLeft = Seconds(Regex.Match(asleep, @"StaffCard1/timerRemainBText: (.*)").Groups[1].Value);
		// 60 s of recovery with some already spent while the script ran.
		Assert.InRange(sleepLeft, 40, 60);
		int price = int.Parse(Regex.Match(asleep, @"StaffCard1/Staff1Recover/refillPriceText: (\d+)").Groups[1].Value);
		// Price bounds are the ceiling of sleepLeft × 100 / 60 and the same for one more second.
		// For example, sleepLeft 50 gives 84 to 85.
		Assert.InRange(price, (sleepLeft * 100 + 59) / 60, (sleepLeft * 100 + 159) / 60);
		// Amy's rest is over, so she has no recover button.
		Assert.DoesNotContain("Staff2Recover", asleep);
		Assert.Contains("StaffCard3/dutyText: Off duty", asleep);
		Assert.Contains("StaffCard3/timerRemainAText: 36M / 0S", asleep);

		// Both back at work with full power: 1800 s + health 5 (Tom) or 4 (Amy) × 60 s.
		Assert.InRange(run.ShownInt("Top/Coins"), 2000 - price, 2000 - price + 5);
		Assert.Equal("On duty", run.Shown("StaffCard1/dutyText"));
		// Tom gets 1800 + 5 × 60 = 2100 s, less a little elapsed time. Amy gets 1800 + 4 × 60 =
		// 2040 s.
		Assert.InRange(Seconds(run.Shown("StaffCard1/timerRemainAText")), 2080, 2100);
		Assert.InRange(Seconds(run.Shown("StaffCard2/timerRemainAText")), 2020, 2040);
		Assert.Null(run.Shown("StaffCard1/sleepingTimer/sleepingText"));
	}

	[Fact]
	public void TheBookEndsTheTutorialOnlyAfterItsStaffStep()
	{
		// Step 15 opens the book. Closed before the rested waiter is woken (step 16), the tutorial goes on; woken,
		// closing the book ends it.
		GameRun run = GameRun.Play(Seed(15, Hired("waiter0", StaffDutyState.Sleeping, true, -200, -1)),
			"wait 6; tap StaffBtn; wait 1; tap StaffBookClose; wait 1; show; tap StaffBtn; wait 1; tap Staff1WakeUp; wait 2; tap StaffBookClose; wait 1; show");
		Assert.DoesNotContain("nothing to tap", run.Out);
		// Closing the book before the wake-up keeps the tutorial going. Closing it after the
		// wake-up finishes it.
		Assert.DoesNotContain("You finished the tutorial!", run.Screens[0]);
		Assert.Contains("You finished the tutorial!", run.Screens[1]);
	}

	[Fact]
	public void ARecoverTapDoesNotAlsoSelectTheStoveBehindTheBook()
	{
		GameRun run = GameRun.Play(Seed(Hired("waiter0", StaffDutyState.Working, true, -10, -10)),
			"wait 2; tap StaffBtn; wait 1; tap Staff1Recover; wait 1; show; tap StaffBookClose; wait 1; tap 6_0@1_0; wait 1; show");
		Assert.DoesNotContain("nothing to tap", run.Out);
		// The recover tap leaves no action note on the stove.
		Assert.DoesNotContain("actionNote", run.Screens[0]);
		// A direct tap on the stove does show the note, so the check above can see it.
		Assert.Contains("6_0@1_0/actionNote(Clone)/Text0: Tap again to", run.Screens[1]);
	}
}

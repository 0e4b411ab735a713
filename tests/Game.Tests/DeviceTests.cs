/*
 * End-to-end tests of photo mode, the camera, the menu options, news, the rate prompt, the back
 * key, notifications and language. DeviceTests drive the game through GameRun.Play with a data
 * directory and a command script, then read the text that each "show" prints and the game's
 * stderr. Playing the same data directory a second time checks what survives a restart.
 * DeviceInProcessTests start the game inside the test process, run commands through Do and inspect
 * live engine objects and game data directly. Their collection turns off parallel runs, and each
 * test first returns at once when Isolated.Elsewhere says so.
 */
using System;
using System.IO;
using System.Linq;
using Muneris;
using UnityEngine;
using Xunit;

// J15 photo mode, J16 camera, J20 menu/options/language/notifications, J21 news, J22 rate prompt and back key.
public class DeviceTests
{
	/// <summary>
	/// Makes a fresh data directory holding RDataOP.xml; the file's content is one character, so
	/// only its presence is given to the game, and the tests using it expect the main screen with
	/// 2000 coins.
	/// </summary>
	internal static string OldPlayer()
	{
		string data = GameRun.NewDataDir();
		File.WriteAllText(Path.Combine(data, "RDataOP.xml"), "x");
		return data;
	}

	[Fact]
	public void J15_PhotoModeHidesTheInterfaceShootsShowsSavesToTheGalleryAndCloses()
	{
		string data = OldPlayer();
		// Splitting on "--- screen" leaves the text before the first show at index 0, so
		// screens[1] is the first show.
		string[] screens = GameRun.Play(data, "wait 3; tap PhotoBtn; wait 1; show; tap TakePhotoBtn; wait 2; show; "
			+ "tap SavePhotoBtn; wait 1; show; tap MsgDialogClose; tap PhotoDialogClose; tap ClosePhotoBtn; wait 1; show").Out.Split("--- screen");
		Assert.DoesNotContain("Top/Coins", screens[1]);
		Assert.Contains("dialog open: TookPhotoPanel", screens[2]);
		// Exactly one JPG must land in the data directory, and the gallery copy must be
		// byte-identical to it.
		byte[] shot = File.ReadAllBytes(Directory.GetFiles(data, "*.JPG").Single());
		Assert.Equal(new byte[] { 0, 0, 4, 0, 0, 0, 3, 0 }, shot.Skip(16).Take(8));
		Assert.Equal(shot, File.ReadAllBytes(Directory.GetFiles(Path.Combine(data, "Gallery")).Single()));
		Assert.Contains("MsgDialog/Content/Info/Text1: The photo was saved", screens[3]);
		Assert.Contains("Top/Coins: 2000", screens[4]);
		Assert.DoesNotContain("dialog open", screens[4]);
	}

	[Fact]
	public void J20_TheMenuOpensAndAnOptionSwitchedOffStaysOffAfterARestart()
	{
		string data = OldPlayer();
		GameRun first = GameRun.Play(data, "wait 3; tap MainMenuBtn; wait 1; show; tap OptionsMenuBtn; tap BGMBtn; wait 1; show");
		Assert.Contains("dialog open: MainMenuDialog", first.Out.Split("--- screen")[1]);
		Assert.Equal("Off", first.Shown("BGMBtn/State"));
		// Second run on the same data: BGM, switched off in the first run, must still be Off,
		// while SFX, never touched, stays On.
		GameRun second = GameRun.Play(data, "wait 3; tap MainMenuBtn; tap OptionsMenuBtn; wait 1; show");
		Assert.Equal("Off", second.Shown("BGMBtn/State"));
		Assert.Equal("On", second.Shown("SFXBtn/State"));
	}

	[Fact]
	public void J21_TheNewsPagesTurnAndAnEntryGoesToItsTarget()
	{
		GameRun run = GameRun.Play(OldPlayer(), "wait 3; tap NewsBtn; wait 1; show; tap NewsNextPage; wait 1; show; tap NewsPrevPage; wait 1; tap News2; wait 1; show");
		string[] screens = run.Out.Split("--- screen");
		Assert.Contains("News1/Text: Level 1  2000 Coins", screens[1]);
		Assert.Contains("News2/Text: Rate ", screens[2]);
		Assert.DoesNotContain("Level 1  2000 Coins", screens[2]);
		Assert.Contains("dialog open: QuestDialog", screens[3]);
		Assert.DoesNotContain("dialog open: NewsDialog", screens[3]);
	}

	[Fact]
	public void J22_RatingPays30GemsOnceAndIsNotAskedAgainAndTheBackKeyQuitsOnYes()
	{
		string data = OldPlayer();
		// Four "+Level" taps and a finished login set the player up for the rate alert; "alert
		// Rate" answers it after the first show.
		GameRun first = GameRun.Play(data, "wait 3; gui +Debug; gui finish login; gui +Level; gui +Level; gui +Level; gui +Level; wait 1; show; alert Rate; wait 1; show");
		string[] screens = first.Out.Split("--- screen");
		Assert.Contains("alert: Rate", screens[1]);
		int gems = first.ShownInt("Top/PremiumCoins");
		// The gems read by ShownInt must be exactly 30 more than those shown on screen 1, while
		// the alert was still open, so answering Rate paid 30 gems.
		Assert.Equal(gems - 30, int.Parse(screens[1].Split("Top/PremiumCoins: ")[1].Split('\n')[0]));
		// The debug panel puts the login count and the cool-down back: only the game's own "rated" flag holds the prompt back.
		GameRun second = GameRun.Play(data, "wait 3; gui +Debug; gui reset review time; pause; resume; wait 1; show; "
			+ "key Escape; wait 1; show; alert Quit; wait 1; show");
		Assert.DoesNotContain("Review prompt", second.Err);
		Assert.DoesNotContain("ALERT: Rate", second.Err);
		// The gem count is unchanged in the second run, so the reward was paid once only.
		Assert.Equal(gems, second.ShownInt("Top/PremiumCoins"));
		Assert.Contains("alert: Quit | Do you really want to quit? | [Quit] [Cancel]", second.Out);
		// Three parts mean only two screens were printed: the game quit on "alert Quit", so the
		// last show never ran.
		Assert.Equal(3, second.Out.Split("--- screen").Length);
		Assert.Contains("- Quit Game -", second.Err);
	}
}

[CollectionDefinition("Device in-process", DisableParallelization = true)]
public class DeviceInProcessCollection
{
}

[Collection("Device in-process")]
public class DeviceInProcessTests
{
	/// <summary>
	/// Starts the game in this process on the given data directory, or on a new OldPlayer one, and
	/// returns the persistent data path. Calling it again with that path serves as a restart.
	/// </summary>
	static string Start(string data = null)
	{
		GameRun.StartInProcess(data ?? DeviceTests.OldPlayer());
		EngineHost.Step();
		Do("wait 4");
		return EngineHost.PersistentDataPath;
	}

	/// <summary>
	/// Commands must be separated by a semicolon and exactly one space; each one runs in order
	/// through Commands.Run.
	/// </summary>
	internal static void Do(string commands)
	{
		foreach (string c in commands.Split("; "))
			Commands.Run(c);
	}

	[Fact]
	public void J16_ButtonsRotateZoomAndSwitchFreeModeADoubleTapMovesADragPansAndTheAngleIsKept()
	{
		if (Isolated.Elsewhere(this))
			return;
		string data = Start();
		TouchOrbit orbit = Camera.main.GetComponent<TouchOrbit>();
		Do("tap RotateCBtn; wait 1");
		// One tap must leave the camera's yaw at 315 degrees, checked to one decimal place.
		Assert.Equal(315f, Camera.main.transform.eulerAngles.y, 1);
		Do("hold ZoomInBtn 1; wait 1");
		Assert.InRange(Camera.main.orthographicSize, 2f, 3f);
		Do("hold ZoomOutBtn 1; wait 1");
		float size = Camera.main.orthographicSize;
		Do("pinch 300; wait 1");
		Assert.InRange(size - Camera.main.orthographicSize, 1f, 7f);
		Do("tap FreeCamBtn");
		Assert.True(GameObject.Find("FreeRotateBtn").activeInHierarchy);
		Vector3 table = GameObject.Find("0_0@4_4").transform.position;
		Do("tap 0_0@4_4; tap 0_0@4_4; wait 1");
		// The double tap must move the orbit target within 0.1 of the table, measured on the
		// ground plane only (x and z).
		Assert.True(Vector2.Distance(new Vector2(table.x, table.z), new Vector2(orbit.target.position.x, orbit.target.position.z)) < 0.1f);
		Do("swipe 600 300 620 310; wait 1");
		Assert.NotEqual(30f, orbit.y);
		// Reset and then leaving free mode must restore the pitch of 30, a yaw of a multiple of 90
		// plus 45, and hide the free-rotate button.
		Do("tap ResetCamBtn; tap FreeCamBtn; wait 1");
		Assert.Equal(30f, orbit.y);
		Assert.Equal(45f, orbit.x % 90);
		Assert.Null(GameObject.Find("FreeRotateBtn"));
		Vector3 before = orbit.target.position;
		Do("swipe 300 300 400 300; wait 1");
		Assert.True(Vector3.Distance(before, orbit.target.position) > 0.5f);
		float angle = orbit.x;
		Start(data);
		// After the restart, the freshly found TouchOrbit must carry the yaw from before.
		Assert.Equal(angle, Camera.main.GetComponent<TouchOrbit>().x);
	}

	[Fact]
	public void J15_APhotoOnA2To1ScreenIsShownAtTheScreensProportion()
	{
		if (Isolated.Elsewhere(this))
			return;
		// 1536x768 gives a 2:1 screen; the finally block puts back 1024x768 so that later tests
		// see the usual size.
		EngineHost.ScreenSize = (1536, 768);
		try {
			Start();
			Do("tap PhotoBtn; wait 1; tap TakePhotoBtn; wait 2");
			PhotoTakingAndUploadSystem photo = PhotoTakingAndUploadSystem.GetInstance();
			Assert.True(GameController.IsPanelOpened(GameDialogPanelType.TookPhotoPanel));
			// The photo texture must be as wide as the screen, and the dialog shows it at half of
			// displayPicScale on both axes.
			Assert.Equal(1536, photo.DialogDisplay.material.mainTexture.width);
			Vector3 shown = photo.DialogDisplay.transform.localScale;
			Assert.Equal(photo.displayPicScale.x * 0.5f, shown.x, 4);
			Assert.Equal(photo.displayPicScale.y * 0.5f, shown.y, 4);
		}
		finally {
			EngineHost.ScreenSize = (1024, 768);
		}
	}

	[Fact]
	public void J20_MusicAndSoundSwitchedOffAreSilentAtOnceAndAfterARestart()
	{
		if (Isolated.Elsewhere(this))
			return;
		string data = Start();
		Do("tap MainMenuBtn; tap OptionsMenuBtn; tap BGMBtn; tap SFXBtn; tap HighResolutionBtn; wait 1");
		Assert.False(AudioController.IsMusicOn());
		Assert.Equal(0f, AudioController.GetBGMAudioSource().volume);
		Assert.False(AudioController.IsSoundOn());
		// HighResolutionBtn must switch the quality level to 2.
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Start(data);
		Assert.False(AudioController.IsMusicOn());
		Assert.Equal(0f, AudioController.GetBGMAudioSource().volume);
		Assert.False(AudioController.IsSoundOn());
		Do("tap MainMenuBtn; tap OptionsMenuBtn; tap BGMBtn; wait 1");
		Assert.True(AudioController.IsMusicOn());
		// Switching music back on restores the BGM volume to 1.
		Assert.Equal(1f, AudioController.GetBGMAudioSource().volume);
	}

	[Fact]
	public void J20_PauseSchedulesTheSwitchedOnNotificationsAndResumeCancelsThem()
	{
		if (Isolated.Elsewhere(this))
			return;
		Start();
		// Hires a staff member and taps the stove twice before pausing, so that pause has food and
		// staff notifications to schedule.
		Do("tap StaffBtn; wait 1; tap Staff1Hire; wait 1; tap QuestCompleteClose; tap StaffBookClose; wait 1; tap 6_0@1_0; tap 6_0@1_0; wait 1");
		// The log is cleared so that only the calls made by the next pause are checked.
		EngineHost.AndroidLog.Clear();
		Do("pause");
		foreach (string tag in new[] { "ProductNotification", "StaffNotification", "StaffRechargedNotification" })
			Assert.Single(EngineHost.AndroidLog, l => l.StartsWith("showStatusBarNotification(") && l.EndsWith(", " + tag + ")"));
		Do("resume");
		Assert.Equal("stopAllStatusBarNotifications()", EngineHost.AndroidLog.Last());
		// FoodNotifyBtn switches food notifications off: the next pause must skip
		// ProductNotification but still schedule the staff one.
		Do("tap MainMenuBtn; tap NotificationMenuBtn; tap FoodNotifyBtn; tap NotificationPanelClose; tap MainMenuDialogClose");
		EngineHost.AndroidLog.Clear();
		Do("pause");
		Assert.DoesNotContain(EngineHost.AndroidLog, l => l.Contains("ProductNotification"));
		Assert.Contains(EngineHost.AndroidLog, l => l.EndsWith(", StaffNotification)"));
	}

	[Theory]
	[InlineData("Later")]
	[InlineData("Never")]
	public void J22_LaterAsksAgainInEightHoursAndNeverNotAtAllBothWithoutGems(string answer)
	{
		// The answer is passed along with the test so that each InlineData case is told apart.
		if (Isolated.Elsewhere(this, answer))
			return;
		Start();
		Do("gui +Debug; gui finish login; gui +Level; gui +Level; gui +Level; gui +Level; wait 1");
		int gems = GameData.CurrentPlayerData.premiumCoins;
		Do("alert " + answer);
		Assert.Null(Prime31.EtceteraAndroid.CurrentAlert);
		// Neither Later nor Never may pay gems, unlike Rate, and no alert may remain open.
		Assert.Equal(gems, GameData.CurrentPlayerData.premiumCoins);
		GameStatistics stats = GameData.GameStatisticsDatas;
		// The per-version asked flag is set by Never only.
		Assert.Equal(answer == "Never", stats.isAskedForRate[CurrentPlatformSetting.version]);
		if (answer == "Later") {
			// Later postpones the next prompt by eight hours; the window starts at 7.9 hours so
			// that time spent in the test cannot fail it.
			Assert.InRange(stats.nextDisplayAskForReviewTime, DateTime.Now.AddHours(7.9), DateTime.Now.AddHours(8));
			// Once the eight hours are over, every third login asks again.
			stats.nextDisplayAskForReviewTime = DateTime.Now;
			// With the wait over, the first two resumes bring no alert and the third does.
			Do("pause; resume; pause; resume");
			Assert.Null(Prime31.EtceteraAndroid.CurrentAlert);
			Do("pause; resume");
			Assert.NotNull(Prime31.EtceteraAndroid.CurrentAlert);
		}
	}

	[Fact]
	public void J20_TextsComeInTheDevicesLanguageAndInEnglishOtherwise()
	{
		if (Isolated.Elsewhere(this))
			return;
		// LC_ALL is process-wide, so it is saved and restored in finally; each GameRun.Play takes
		// the language from it. German must fall back to the English "On".
		string saved = Environment.GetEnvironmentVariable("LC_ALL");
		try {
			foreach ((string locale, string on) in new[] { ("ja_JP.UTF-8", "オン"), ("ko_KR.UTF-8", "켜기"), ("de_DE.UTF-8", "On") }) {
				Environment.SetEnvironmentVariable("LC_ALL", locale);
				GameRun run = GameRun.Play(DeviceTests.OldPlayer(), "wait 3; tap MainMenuBtn; tap OptionsMenuBtn; wait 1; show");
				Assert.Equal(on, run.Shown("SFXBtn/State"));
			}
		}
		finally {
			Environment.SetEnvironmentVariable("LC_ALL", saved);
		}
	}
}

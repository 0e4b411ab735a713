using System.IO;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstRunShowsTheStoreHud()
	{
		string data = GameRun.NewDataDir();
		GameRun run = GameRun.Play(data, "wait 5; show");
		Assert.Equal(2000, run.ShownInt("Coins"));
	}

	[Fact]
	public void ALaterRunReadsTheSavesInsteadOfWritingDefaults()
	{
		string data = GameRun.NewDataDir();
		GameRun first = GameRun.Play(data, "wait 2");
		Assert.True(File.Exists(Path.Combine(data, "RDataOP.xml")));
		Assert.Contains("OptionsData_versioned.xml", first.Err);
		GameRun run = GameRun.Play(data, "wait 3; show");
		// A marked old player without saves would get the tutorial as done: its step 0 comes from the save.
		Assert.StartsWith("Welcome!", run.Shown("TutorTip/TextBox/Text"));
		Assert.DoesNotContain("OptionsData_versioned.xml", run.Err);
		Assert.DoesNotContain("TutorSaveData_versioned.xml", run.Err);
	}
}

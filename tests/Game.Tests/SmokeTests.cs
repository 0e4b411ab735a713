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
}

/*
 * Checks small helper rules directly in the test process: time formatting, clockwise angles,
 * vertex equality and flag bits. It also checks path planning round blocked cells, which runs in
 * an isolated process of its own.
 */
using SimpleAI;
using UnityEngine;
using Xunit;

// The first commit's own rules that the jobs rest on: the staff cards' timers and the walkers' turning.
public class RulesTests
{
	[Fact]
	public void TimersLeaveTheHourOutOnlyWhenThereIsNone()
	{
		// 125 s is 2 min 5 s, so with no whole hour the hour part is left out. 3725.9 s is 1 h 2
		// min 5 s, with the fraction dropped.
		Assert.Equal("2M\n5S", TimeUtils.GetHoursMinsString(125));
		Assert.Equal("1H\n2M\n5S", TimeUtils.GetHoursMinsString(3725.9f));
		// 90000 s is 25 h: the hours do not wrap at a day.
		Assert.Equal("25h 00m 00s", TimeUtils.ConvertTimeToString(90000, true));
		// The expected results round 1.5 h up to 2 hours, and 1.98 min down to 1 min.
		Assert.Equal("2\nHours", TimeUtils.GetTimeString(5400));
		Assert.Equal("1\nMin", TimeUtils.GetTimeString(119));
	}

	[Fact]
	public void ClockwiseAnglesAreSeenFromAbove()
	{
		Assert.Equal(Mathf.PI / 2, PathUtils.CalcClockwiseAngle(Vector3.forward, Vector3.right), 4);
		// The expected angle is 3π/2, the same as for left alone, so the up part must not change
		// it.
		Assert.Equal(3 * Mathf.PI / 2, PathUtils.CalcClockwiseAngle(Vector3.forward, Vector3.left + Vector3.up), 4);
		// A 0.0005 offset counts as the same vertex and 0.002 does not, so the tolerance lies
		// between them.
		Assert.True(PathUtils.AreVertsTheSame(Vector3.one, Vector3.one + new Vector3(0.0005f, 0, 0)));
		Assert.False(PathUtils.AreVertsTheSame(Vector3.one, Vector3.one + new Vector3(0.002f, 0, 0)));
	}

	[Fact]
	public void AFlagTestPassesOnAnyBitSet()
	{
		// SetFlag(0, 4) gives 4, which passes against 4|8 because one shared bit is enough.
		// ClearFlag(12, 4) leaves 8, which fails the test for 4.
		Assert.True(FlagUtils.TestFlag(FlagUtils.SetFlag(0, 4), 4 | 8));
		Assert.False(FlagUtils.TestFlag(FlagUtils.ClearFlag(12, 4), 4));
	}
}

// The first commit's solidity grid, as the path manager plans on it: furniture blocks its cells.
public class SolidityGridTests
{
	[Fact]
	public void APathGoesRoundTheCellsFurnitureBlocks()
	{
		// In the parent process this reruns the test in a child process and returns; in the child
		// it goes on.
		if (Isolated.Elsewhere(this))
			return;
		EngineHost.Reset();
		PathManagerComponent manager = new GameObject("PathManager").AddComponent<PathManagerComponent>();
		manager.m_pathTerrainComponent.m_numRows = manager.m_pathTerrainComponent.m_numColumns = 5;
		manager.m_pathTerrainComponent.Rebuild();
		// In the 5x5 grid, the walls at x 2.5 block rows 0 to 3. A path from (0.5, 0.5) to (4.5,
		// 0.5) must therefore cross in row 4, which the z > 4 check confirms.
		for (int row = 0; row < 4; row++) {
			GameObject wall = new GameObject("Wall" + row);
			wall.transform.position = new Vector3(2.5f, 0, row + 0.5f);
			wall.AddComponent<BoxCollider>().size = new Vector3(0.9f, 1, 0.9f);
			wall.AddComponent<FootprintComponent>();
		}
		SimpleAI.Navigation.IPathRequestQuery answer = null;
		manager.RequestPathPlan(new Vector3(0.5f, 0, 0.5f), new Vector3(4.5f, 0, 0.5f), null, q => answer = q);
		// A single engine step is expected to complete the request and call back; otherwise answer
		// stays null.
		EngineHost.Step();
		Assert.True(answer.HasSuccessfullyCompleted());
		SolidityGrid grid = manager.m_pathTerrainComponent.PathGrid;
		Assert.True(grid.IsBlocked(new Vector3(2.5f, 0, 1.5f)));
		Assert.All(answer.GetSolutionPath(), p => Assert.False(grid.IsBlocked(p)));
		Assert.Contains(answer.GetSolutionPath(), p => p.z > 4);
	}
}

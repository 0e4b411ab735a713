using SimpleAI;
using UnityEngine;
using Xunit;

// The first commit's own rules that the jobs rest on: the staff cards' timers and the walkers' turning.
public class RulesTests
{
	[Fact]
	public void TimersLeaveTheHourOutOnlyWhenThereIsNone()
	{
		Assert.Equal("2M\n5S", TimeUtils.GetHoursMinsString(125));
		Assert.Equal("1H\n2M\n5S", TimeUtils.GetHoursMinsString(3725.9f));
		Assert.Equal("25h 00m 00s", TimeUtils.ConvertTimeToString(90000, true));
		Assert.Equal("1\nHour", TimeUtils.GetTimeString(5400));
		Assert.Equal("1\nMin", TimeUtils.GetTimeString(119));
	}

	[Fact]
	public void ClockwiseAnglesAreSeenFromAbove()
	{
		Assert.Equal(Mathf.PI / 2, PathUtils.CalcClockwiseAngle(Vector3.forward, Vector3.right), 4);
		Assert.Equal(3 * Mathf.PI / 2, PathUtils.CalcClockwiseAngle(Vector3.forward, Vector3.left + Vector3.up), 4);
		Assert.True(PathUtils.AreVertsTheSame(Vector3.one, Vector3.one + new Vector3(0.0005f, 0, 0)));
		Assert.False(PathUtils.AreVertsTheSame(Vector3.one, Vector3.one + new Vector3(0.002f, 0, 0)));
	}

	[Fact]
	public void AFlagTestPassesOnAnyBitSet()
	{
		Assert.True(FlagUtils.TestFlag(FlagUtils.SetFlag(0, 4), 4 | 8));
		Assert.False(FlagUtils.TestFlag(FlagUtils.ClearFlag(12, 4), 4));
	}
}

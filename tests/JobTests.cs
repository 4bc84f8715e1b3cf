using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One short test a job (DESIGN.md section 5), played through the start as a player would.</summary>
public class JobTests
{
	[Fact]
	public void J12_LinkingTwoTilesClearsThemScoresAndUsesAStep()
	{
		Game.Start();
		Game.PlayLevel(0);
		GridCell[] pair = Game.EdgePair();
		Assert.True(Player.Tap(pair[0].x, pair[0].y));
		Assert.True(Player.Tap(pair[1].x, pair[1].y));
		Player.Wait(3f);
		Assert.Equal("bun_empty", Game.Sprite(pair[0].x, pair[0].y));
		Assert.Equal("bun_empty", Game.Sprite(pair[1].x, pair[1].y));
		Assert.Equal(29, LoadingController.gameTarget.Rest);
		Assert.Equal(20UL, LoadingController.gameStatus.totalScore);
		Assert.Contains("label LabelStep: 29", Player.Show());
		Assert.Empty(Engine.Errors);
	}
}

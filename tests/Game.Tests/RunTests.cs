/*
 * Plays whole runs from the constructor's skypay start: scoring through a gap, dying on a pipe or
 * on the ground, replaying, going back to the menu, and saving the best score.
 */
using Lanroro;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
	public RunTests()
	{
		Program.Start("skypay");
	}

	[Fact]
	public void ABirdScoresThroughAGapThenDiesOnAPipe()
	{
		Play();
		Assert.Equal(Bird.BirdStatus.flying, Bird.status);
		Assert.True(PipeManager.Instance.runPipe);
		// Tapping every 0.25 s holds the bird level, so it passes the first gap and scores 1.
		Assert.True(FlyUntil(() => Bird.score == 1));
		Assert.Equal(Bird.BirdStatus.flying, Bird.status);
		Assert.True(ClimbUntil(() => Bird.status != Bird.BirdStatus.flying));
		Assert.Equal(Bird.BirdStatus.preDie, Bird.status);
		Assert.True(Until(() => HUD.Instance.gameOverPanel.activeSelf && Bird.status == Bird.BirdStatus.die));
		Assert.Equal("1", HUD.Instance.overScoreLabel.text);
		Assert.Equal(1, Data.bestRecord);
	}

	[Fact]
	public void TheGroundEndsARunAndReplayStartsAnother()
	{
		Play();
		// With no taps, the bird falls onto the ground within 2 s.
		Wait(2f);
		Assert.Equal(Bird.BirdStatus.die, Bird.status);
		Assert.False(PipeManager.Instance.runGround);
		Assert.True(HUD.Instance.gameOverPanel.activeSelf);
		Click("Bird", "ReadyGame");
		Wait(1f);
		Assert.Equal(Bird.BirdStatus.floating, Bird.status);
		Assert.False(HUD.Instance.gameOverPanel.activeSelf);
		Click("Bird", "BackToMenu");
		Wait(1f);
		Assert.Equal(Bird.BirdStatus.model, Bird.status);
		Assert.True(HUD.Instance.initialPanel.activeSelf);
	}

	[Fact]
	public void GameOverSavesOnlyAHigherBest()
	{
		SaveData.Instance.NewRecordAndSave(10);
		// GameOver is a coroutine, and here the Bird hosts it without any run being played.
		Bird.StartCoroutine(HUD.Instance.GameOver(3));
		Wait(1f);
		Assert.Equal(10, Data.bestRecord);
		Assert.Equal("10", HUD.Instance.bestLabel.text);
		Bird.StartCoroutine(HUD.Instance.GameOver(12));
		Wait(1f);
		// A new FastSecurityFile reads the saved profile, which shows that 12 was written to disk.
		Assert.Equal(12, new FastSecurityFile<UserData>("userdata.bin").content.bestRecord);
	}

	[Fact]
	public void ATapAboveTheTopDoesNotLift()
	{
		Play();
		Bird.transform.localPosition = new Vector3(-1f, 5.5f, 0f);
		Bird.velocity = -1f;
		Tap();
		Assert.True(Bird.velocity < 0f);
	}
}

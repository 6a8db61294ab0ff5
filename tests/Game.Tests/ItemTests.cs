/*
 * Drives the shield and revive items through whole runs. The constructor starts the game with the
 * skypay store, and the bird is then steered with taps. Each test first sets coins and item counts
 * on the profile. It then reads the shield, the bird's status and the HUD panels to see what each
 * item did.
 */
using UnityEngine;
using Xunit;

public class ItemTests : GameTest
{
	public ItemTests()
	{
		Program.Start("skypay");
	}

	ItemButton ShieldButton { get { return HUD.Instance.shieldItem; } }
	Shield Shield { get { return Bird.shield; } }

	[Fact]
	public void TheShieldButtonWorksOnlyInPlayAndSpendsAShieldBeforeCoins()
	{
		Data.money = 150;
		Data.shieldNumber = 1;
		Click("Bird", "ReadyGame");
		Wait(1f);
		// Before the first tap the run has not begun, so using the shield does nothing.
		ShieldButton.UseItem();
		Assert.False(Shield.isOn);
		Tap();
		ShieldButton.UseItem();
		Assert.True(Shield.isOn);
		Assert.Equal(0, Data.shieldNumber);
		Assert.Equal(150, Data.money);
		// With no shield left, the button charges coins: 150 - 100 leaves 50, and the shield runs
		// for 10 s.
		ShieldButton.UseItem();
		Assert.Equal(50, Data.money);
		Assert.Equal(10f, Shield.duration);
		// Only 50 coins remain, so this use charges nothing.
		ShieldButton.UseItem();
		Assert.Equal(50, Data.money);
	}

	[Fact]
	public void AShieldLastsTenSecondsAndAPipeCutsItToHalfASecond()
	{
		Play();
		Shield.TurnOn();
		FlyUntil(() => Shield.duration < 8f);
		Assert.True(Shield.isOn);
		// Fast taps drive the bird into an upper pipe. The hit cuts the shield to 0.5 s or less
		// instead of ending the flight.
		Assert.True(ClimbUntil(() => Shield.duration <= 0.5f));
		Assert.Equal(Bird.BirdStatus.flying, Bird.status);
		Wait(0.6f);
		Assert.False(Shield.isOn);
		Assert.False(Bird.isShieldOn);
	}

	[Fact]
	public void FoodGivesAShieldAndMakesRoomForMore()
	{
		Play();
		var pm = PipeManager.Instance;
		Assert.True(FlyUntil(() => pm.isFoodExist));
		Assert.True(FlyUntil(() => Shield.isOn));
		Assert.False(pm.isFoodExist);
		Assert.False(pm.food.activeSelf);
	}

	[Fact]
	public void ARevivedBirdSpendsOneReviveOnceARun()
	{
		Data.money = 300;
		Data.reviveNumber = 3;
		Play();
		Assert.True(ClimbUntil(() => Bird.status == Bird.BirdStatus.floating));
		// The first crash spends one of the three revives and no coins.
		Assert.Equal(2, Data.reviveNumber);
		Assert.Equal(300, Data.money);
		Wait(1.6f);
		Assert.Equal(Bird.BirdStatus.flying, Bird.status);
		// The second crash in the same run leaves the count at 2 and goes on to the revive panel.
		Assert.True(ClimbUntil(() => Bird.status != Bird.BirdStatus.flying));
		Assert.Equal(Bird.BirdStatus.preDie, Bird.status);
		Assert.Equal(2, Data.reviveNumber);
		Assert.True(Until(() => HUD.Instance.revivePanel.activeSelf));
	}

	[Fact]
	public void ThePaidReviveEndsTheSelectionAndCostsMoreEachTime()
	{
		Data.money = 700;
		Play();
		ClimbUntil(() => HUD.Instance.revivePanel.activeSelf);
		Assert.Equal("200", HUD.Instance.revivePriceLabel.text);
		Click("Bird", "ChooseMoneyRevive");
		Frames(2);
		Assert.False(HUD.Instance.revivePanel.activeSelf);
		Assert.Equal(Bird.BirdStatus.floating, Bird.status);
		Assert.Equal(500, Data.money);
		Wait(1.6f);
		ClimbUntil(() => HUD.Instance.revivePanel.activeSelf);
		Assert.Equal("400", HUD.Instance.revivePriceLabel.text);
	}

	[Fact]
	public void ShortCoinsOpenTheCoinShopAndTheCountdownEndsTheRun()
	{
		Play();
		ClimbUntil(() => HUD.Instance.revivePanel.activeSelf);
		Click("Bird", "ChooseMoneyRevive");
		Assert.True(HUD.Instance.coinShop.activeSelf);
		Wait(2.9f);
		Assert.Equal(Bird.BirdStatus.preDie, Bird.status);
		Wait(0.2f);
		Assert.Equal(Bird.BirdStatus.falling, Bird.status);
	}

	[Fact]
	public void TapsHastenTheReviveSelection()
	{
		Play();
		ClimbUntil(() => HUD.Instance.revivePanel.activeSelf);
		Tap();
		Tap();
		Wait(1.1f);
		Assert.NotEqual(Bird.BirdStatus.preDie, Bird.status);
	}
}

/*
 * Buys items, packs and rewards through the SaveData and HUD objects. It then checks coins, item
 * counts, labels, and the profile saved in the test's data folder across restarts.
 */
using System.IO;
using com.lanroro.libs;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
	[Fact]
	public void OneItemCostsAHundredCoinsAndShortCoinsOpenTheCoinShop()
	{
		Program.Start("skypay");
		Data.money = 200;
		// 200 coins buy one shield and one revive at 100 each, leaving 0.
		Click("HUD", "BuyOneShield");
		Click("HUD", "BuyOneRevive");
		Assert.Equal(1, Data.shieldNumber);
		Assert.Equal(1, Data.reviveNumber);
		Assert.Equal(0, Data.money);
		Assert.Equal("1", HUD.Instance.shieldItem.numText.text);
		Assert.False(HUD.Instance.coinShop.activeSelf);
		Click("HUD", "BuyOneShield");
		Assert.True(HUD.Instance.coinShop.activeSelf);
		Assert.Equal(1, Data.shieldNumber);
	}

	[Fact]
	public void TheNewbiePackageAndTheShieldRewardAreGiven()
	{
		Program.Start("skypay");
		Click("SaveData", "GetNewbiePackage");
		Click("SaveData", "GetShieldReward");
		Assert.False(Data.isNewbie);
		Assert.Equal(4, Data.shieldNumber);
		Assert.Equal(500, Data.money);
		Assert.Equal("500", HUD.Instance.coinLabel.text);
	}

	[Theory]
	[InlineData("egame", "[EGamePay] pay TOOL3")]
	[InlineData("skypay", "[SkyPay] pay point 3")]
	[InlineData("wopay", "[WoPay] pay point 003")]
	public void AnUnpaidPackGrantsNothing(string store, string request)
	{
		// Without a paid flag, each store prints its own request for the shield pack and then
		// fails.
		Program.Start(store);
		Click("SaveData", "BuyShieldPack");
		Frames(2);
		Assert.Contains(request, Output);
		Assert.Contains("pay failure", Output);
		Assert.Equal(0, Data.shieldNumber);
	}

	[Fact]
	public void APaidPackIsGrantedAndSaved()
	{
		Program.Start("skypay");
		SkyPay.paid = true;
		Click("SaveData", "BuyShieldPack");
		Frames(2);
		// Restart resets every static field, the paid flags included, so each store's flag is set
		// after its own restart. The profile on disk keeps both purchases.
		Restart("egame");
		EGamePay.paid = true;
		Click("SaveData", "BuyMoneyPack1");
		Frames(2);
		Restart("wopay");
		// The totals come from the saved profile, loaded under a third store.
		Assert.Equal(20, Data.shieldNumber);
		Assert.Equal(1200, Data.money);
	}

	[Fact]
	public void APaidRevivePackRevivesTheBird()
	{
		Program.Start("wopay");
		WoPay.paid = true;
		Play();
		ClimbUntil(() => HUD.Instance.revivePanel.activeSelf);
		Click("HUD", "BuyMoneyPackRevive");
		Frames(3);
		Assert.Equal(Bird.BirdStatus.floating, Bird.status);
		Assert.Equal(3800, Data.money);
	}

	[Fact]
	public void TheProfileSurvivesARestart()
	{
		Program.Start("skypay");
		Click("SaveData", "GetNewbiePackage");
		// One shield is spent before saving, so 2 remain after the restart.
		SaveData.Instance.ConsumeShield();
		SaveData.Instance.NewRecordAndSave(7);
		Restart();
		Assert.Equal(2, Data.shieldNumber);
		Assert.Equal(500, Data.money);
		Assert.Equal(7, Data.bestRecord);
		Assert.False(Data.isNewbie);
		Assert.Equal("2", HUD.Instance.shieldItem.numText.text);
	}

	[Fact]
	public void ADamagedProfileStartsAfresh()
	{
		Directory.CreateDirectory(dataPath);
		// Arbitrary bytes take the place of the saved profile, and the game must start as a newbie
		// with no coins.
		File.WriteAllBytes(Path.Combine(dataPath, "userdata.bin"), new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 });
		Program.Start("skypay");
		Assert.True(Data.isNewbie);
		Assert.Equal(0, Data.money);
		Click("SaveData", "GetNewbiePackage");
		Restart();
		Assert.Equal(500, Data.money);
	}
}

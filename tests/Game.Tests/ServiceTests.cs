/*
 * Checks the sharing, advertising, purchase, exit and payment services. Each test starts the game
 * by hand, all but one with the skypay store, and reads coins, flags and what the services print.
 */
using System.Runtime.InteropServices;
using Lanroro;
using UnityEngine;
using Xunit;

public class ServiceTests : GameTest
{
	[Fact]
	public void AWeixinShareGivesAHundredCoinsOnce()
	{
		Program.Start("skypay");
		Assert.True(HUD.Instance.weixinReward.gameObject.activeSelf);
		Click("Bird", "ShowWeixin");
		Frames(2);
		Assert.Equal(100, Data.money);
		Assert.True(Data.isWeiXinShare);
		Assert.Null(GameObject.Find("Weixin"));
		// A second share gives no more coins, so the reward is paid once.
		Bird.ShowWeixin();
		Frames(2);
		Assert.Equal(100, Data.money);
		// Even after a restart, the reward offer stays gone.
		Restart();
		Assert.Null(GameObject.Find("WeixinReward"));
	}

	[Fact]
	public void AScreenshotIsSharedWithTheBestScore()
	{
		Program.Start("skypay");
		SaveData.Instance.NewRecordAndSave(42);
		Click("Bird", "ShowShare");
		Frames(2);
		// The expected share text ends with the best score of 42 set just before.
		Assert.Contains("[Share] screenshot.png: 和UTF一起飞吧！快来跟我比！我现在的最高分是：42", Output);
		Assert.Equal(0, Data.money);
		Click("Bird", "ShowReview");
		Assert.Contains("[Share] store page opened", Output);
	}

	[Fact]
	public void TheIOSPluginCachesThenShowsAndStartsASessionOnResume()
	{
		Program.Start("skypay");
		// The five static hooks are emptied. Register then fills them, and setup is called by hand
		// with the manager's content.
		ChartBoostManager._ChartBoostCacheInterstitial = null;
		ChartBoostManager._ChartBoostHasCachedInterstitial = null;
		ChartBoostManager._ChartBoostShowInterstitial = null;
		ChartBoostManager._ChartBoostStartSession = null;
		ChartBoostManager._SetupChartBoost = null;
		ChartBoostPluginIOS.Register();
		ChartBoostManager._SetupChartBoost("ChartBoostManager", ChartBoostManager.Instance.content);
		int cached = 0, closed = 0, sessions = 0;
		ChartBoostManager.onInterstitialCached += () => cached++;
		ChartBoostManager.onInterstitialClosed += () => closed++;
		ChartBoostManager._ChartBoostStartSession += () => sessions++;
		// Nothing is cached yet, so the first show returns false; one frame later the cached event
		// has fired once.
		Assert.False(ChartBoostManager.Instance.ShowInterstitialImmediate());
		Frames(1);
		Assert.Equal(1, cached);
		Assert.True(ChartBoostManager.Instance.ShowInterstitialImmediate());
		Frames(1);
		Assert.Equal(1, closed);
		Assert.False(ChartBoostManager.Instance.HasCachedInterstitial());
		// Pausing and resuming starts exactly one session, counted by the handler added to the
		// start-session hook.
		Engine.Pause(true);
		Engine.Pause(false);
		Assert.Equal(1, sessions);
	}

	[Fact]
	public void TheDefaultPluginsMoreGamesOpenTheDeveloperPage()
	{
		Program.Start("skypay");
		ChartBoostManager._ChartBoostShowMoreGames = null;
		ChartBoostPluginDefault.Register();
		ChartBoostManager.Instance.ShowMoreGames();
		Assert.Contains("[Share] developer page opened", Output);
	}

	[Fact]
	public void APaidPurchaseReachesItsSuccessCallback()
	{
		Program.Start("skypay");
		bool succeeded = false, failed = false;
		StorePurchaseTransaction.NewTransaction("flappybird.removeads", () => succeeded = true, () => failed = true);
		Frames(1);
		Assert.True(failed);
		var storePays = NativeLibrary.GetExport(Engine.plugins, "store_pays");
		// store_pays is an int exported by the native plugins library, and writing 1 makes the
		// next purchase succeed. The finally block writes 0 back, because Reset restores only
		// managed static fields, not native memory.
		Marshal.WriteInt32(storePays, 1);
		try
		{
			StorePurchaseTransaction.NewTransaction("flappybird.removeads", () => succeeded = true, null);
			Frames(1);
		}
		finally
		{
			Marshal.WriteInt32(storePays, 0);
		}
		Assert.True(succeeded);
		Assert.Null(GameObject.Find("StorePurchaseTransaction2"));
	}

	[Fact]
	public void TheBackKeyGoesThroughTheEGameExit()
	{
		Program.Start("egame");
		Engine.Back();
		Frames(1);
		// The exit is confirmed on the first frame, but the game quits only on the next.
		Assert.Contains("[EGamePay] exit confirmed", Output);
		Assert.False(Engine.quit);
		Frames(1);
		Assert.True(Engine.quit);
	}

	[Fact]
	public void TheBackKeyQuitsAndSkyPayQuitsToo()
	{
		Program.Start("skypay");
		Engine.Back();
		Frames(1);
		Assert.True(Engine.quit);
		Assert.Contains("[SkyPay] quit", Output);
	}

	[Fact]
	public void EPayAnswersUnpaidToItsCallback()
	{
		Program.Start("skypay");
		int result = -1;
		EPay.Pay("0", r => result = r);
		Frames(1);
		// result starts at -1, so the 1 shows the callback ran with the unpaid answer.
		Assert.Equal(1, result);
		Assert.True(EPay.IsMusicEnable());
		EPay.Quit();
		Frames(1);
		Assert.True(Engine.quit);
	}
}

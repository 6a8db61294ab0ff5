// The game's two scenes, built in code as the scene files would hold them. World units: the camera
// shows y from -5 to 5; the ground's top is at -3.5; the bird flies at x -1; buttons sit on layer 8.
using UnityEngine;
using Lanroro;

public static class Scenes
{
	public const int uiLayer = 8;

	/// <summary>The channel's store component: egame, skypay or wopay.</summary>
	public static string store = "skypay";

	/// <summary>
	/// Parents first, then sets the position, so x and y are in the parent's space; with active
	/// false the object is built switched off.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, float x = 0f, float y = 0f, bool active = true)
	{
		var go = new GameObject(name);
		go.transform.parent = parent == null ? null : parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0f);
		go.SetActive(active);
		return go;
	}

	static BoxCollider Box(GameObject go, float width, float height, bool isTrigger)
	{
		var box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(width, height, 1f);
		box.isTrigger = isTrigger;
		return box;
	}

	/// <summary>
	/// A tap target on the button layer, with a solid 1.2 by 0.6 box. Program's click command finds
	/// a button by this name through GameObject.Find, which in Unity skips inactive objects, so a
	/// button on a hidden panel can't be clicked until its panel is shown.
	/// </summary>
	static GameObject Button(string name, GameObject parent, float x, float y)
	{
		var go = Make(name, parent, x, y);
		go.layer = uiLayer;
		go.AddComponent<tk2dSprite>();
		Box(go, 1.2f, 0.6f, false);
		return go;
	}

	static tk2dTextMesh Label(string name, GameObject parent, float x, float y, bool active = true)
	{
		return Make(name, parent, x, y, active).AddComponent<tk2dTextMesh>();
	}

	/// <summary>
	/// The Trigger with its type and a trigger box of the given size go on go before T, so all
	/// three share one object.
	/// </summary>
	static T MakeTrigger<T>(GameObject go, Trigger.enumTriggerType type, float width, float height) where T : Component
	{
		go.AddComponent<Trigger>().type = type;
		Box(go, width, height, true);
		return go.AddComponent<T>();
	}

	/// <summary>Level 0: configs, then what starts once they are up, then level 1.</summary>
	public static void Bootstrap()
	{
		// Level 1 is Game, the second scene that Program registers.
		var bootstrapper = Make("ConfigsBootstrapper").AddComponent<ConfigsBootstrapper>();
		bootstrapper.nextLevel = 1;
		// Kept, so that the country lookup it starts outlives the bootstrap scene.
		bootstrapper.gameObject.AddComponent<DoNotDestroy>();

		// The three holders below are made inactive and handed to the bootstrapper, and each
		// carries DoNotDestroy.
		bootstrapper.common = Make("common", null, 0f, 0f, false);
		var common = bootstrapper.common.AddComponent<Common>();
		common.configName = "common";
		common.readFormPersist = common.readFromRemote = true;
		bootstrapper.common.AddComponent<DoNotDestroy>();

		bootstrapper.configs = Make("configs", null, 0f, 0f, false);
		var chartBoost = bootstrapper.configs.AddComponent<ChartBoostManager>();
		chartBoost.configName = "fad_1.0";
		chartBoost.readFormPersist = chartBoost.readFromRemote = true;
		bootstrapper.configs.AddComponent<DoNotDestroy>();

		var autoStarts = bootstrapper.autoStarts = Make("autoStarts", null, 0f, 0f, false);
		autoStarts.AddComponent<DoNotDestroy>();
		// These are children of the inactive autoStarts holder, so in Unity none of their Awake or
		// Update runs while the holder stays switched off.
		Make("LocalStore", autoStarts).AddComponent<LocalStore>();
		Make("Mgr_QuitGame", autoStarts).AddComponent<Mgr_QuitGame>();
		Make("ShareManager", autoStarts).AddComponent<ShareManager>();
		var storeObject = Make("Store", autoStarts);
		// Any word but egame or wopay, unknown ones included, gets SkyPay together with EPay.
		if(store == "egame")
		{
			storeObject.AddComponent<Store_EGamePay>();
		}
		else if(store == "wopay")
		{
			storeObject.AddComponent<Store_WoPay>();
		}
		else
		{
			storeObject.AddComponent<Store_SkyPay>();
			Make("EPay", autoStarts).AddComponent<EPay>();
		}
	}

	/// <summary>Level 1: the bird, the pipes and the grounds, and the screens.</summary>
	public static void Game()
	{
		Make("Main Camera").AddComponent<Camera>();
		var playfield = Make("Playfield");
		var pm = Make("PipeManager", playfield).AddComponent<PipeManager>();
		var bird = Make("Bird", playfield, -1f, 0f).AddComponent<Bird>();
		var controller = Make("Controller").AddComponent<Controller>();
		var sound = Make("BirdSound").AddComponent<BirdSound>();
		var hud = Make("HUD").AddComponent<HUD>();
		Make("SaveData").AddComponent<SaveData>();
		Make("Shop").AddComponent<Shop>();

		controller.bird = bird;
		// 1 << 8 = 256: only bit 8, the button layer, is set.
		controller.layer = 1 << uiLayer;

		sound.gameObject.AddComponent<AudioSource>();
		sound.fly = new AudioClip { name = "fly" };
		sound.score = new AudioClip { name = "score" };
		sound.hit = new AudioClip { name = "hit" };
		sound.eat = new AudioClip { name = "eat" };
		sound.die = new AudioClip { name = "die" };
		sound.falling = new AudioClip { name = "falling" };
		sound.hitHero = new AudioClip { name = "hitHero" };
		sound.smooth = new AudioClip { name = "smooth" };
		sound.achievement = new AudioClip { name = "achievement" };
		sound.buy = new AudioClip { name = "buy" };

		// Worked through PipeManager: pairs move left at 2 units a second and start 3.5 apart at x
		// 4, 7.5 and 11. A pair passing x -4.5, say at -4.52, jumps ahead by 3.5 * 3 = 10.5 to
		// 5.98, at a new height between -0.5 and 1; every second jump made while no food is out
		// brings the food.
		pm.moveVelocity = 2f;
		pm.pipeWidth = 1.05f;
		pm.gap = 3f;
		pm.space = 3.5f;
		pm.startX = 4f;
		pm.leftX = -4.5f;
		pm.minY = -0.5f;
		pm.maxY = 1f;
		pm.foodInterval = 2;
		pm.pipes = new Transform[3];
		for(int i = 0; i < pm.pipes.Length; i++)
		{
			var pair = Make("Pipe" + i, pm.gameObject);
			pm.pipes[i] = pair.transform;
			foreach(var isUp in new[] { true, false })
			{
				// The upper and lower pipe of a pair share one size, 1.05 by 7; PipeManager's
				// Awake passes pipeWidth and gap to each PipeSize.
				var pipe = MakeTrigger<PipeSize>(Make(isUp ? "PipeUp" : "PipeDown", pair), Trigger.enumTriggerType.pipe, 1.05f, 7f);
				pipe.isUp = isUp;
				pipe.image = pipe.gameObject.AddComponent<tk2dSlicedSprite>();
			}
			// The score trigger sits 0.6 right of the pair's centre, thin at 0.1 and 3 tall, the
			// same as gap.
			MakeTrigger<tk2dSprite>(Make("Score", pair, 0.6f, 0f), Trigger.enumTriggerType.score, 0.1f, 3f);
		}
		// Built inactive under PipeManager, which moves it onto a recycled pair when it switches
		// it on.
		pm.food = MakeTrigger<tk2dSprite>(Make("Food", pm.gameObject, 0f, 0f, false), Trigger.enumTriggerType.food, 1f, 1f).gameObject;
		pm.grounds = new Ground[2];
		for(int i = 0; i < pm.grounds.Length; i++)
		{
			// The two grounds, at x 0 and 7 and each 7 wide, lie end to end. Scaled to 7 by 1.5 at
			// y -4.25, each top is at -4.25 + 0.75 = -3.5, and the 1 by 1 trigger box grows with
			// the scale.
			var ground = Make("Ground" + i, playfield, 7f * i, -4.25f);
			ground.transform.localScale = new Vector3(7f, 1.5f, 1f);
			ground.AddComponent<Renderer>();
			pm.grounds[i] = MakeTrigger<Ground>(ground, Trigger.enumTriggerType.ground, 1f, 1f);
			pm.grounds[i].pm = pm;
		}

		Box(bird.gameObject, 0.5f, 0.4f, false);
		bird.pm = pm;
		bird.controller = controller;
		bird.bSound = sound;
		bird.hud = hud;
		bird.playfield = playfield.transform;
		bird.birdAnchor = Make("BirdAnchor", playfield, -1f, 0f).transform;
		bird.birdInitialAnchor = Make("BirdInitialAnchor", playfield, 0f, 1f).transform;
		var avatar = Make("Avatar", bird.gameObject);
		bird.avatar = avatar.transform;
		bird.birdDieImage = avatar.AddComponent<tk2dSprite>();
		bird.birdAni = avatar.AddComponent<tk2dSpriteAnimator>();
		bird.dropTime = 0.5f;
		bird.jumpHeight = 0.5f;
		bird.jumpAngle = 30f;
		bird.groundY = -3.3f;
		bird.shield = Make("Shield", bird.gameObject).AddComponent<Shield>();
		bird.shield.bird = bird;
		bird.shield.sprite = Make("ShieldSprite", bird.shield.gameObject).AddComponent<tk2dSprite>();

		hud.bird = bird;
		hud.initialPanel = Make("Initial", hud.gameObject);
		Make("Title", hud.initialPanel, 0f, 2f).AddComponent<tk2dSprite>();
		Button("PlayButton", hud.initialPanel, 0f, -1.5f);
		hud.playfieldPanel = Make("PlayfieldPanel", hud.gameObject);
		bird.scoreLabel = Label("Score", hud.playfieldPanel, 0f, 4f);
		hud.readyTip = Make("ReadyTip", hud.playfieldPanel, 0f, 1.5f);
		hud.itemPanel = Make("Items", hud.playfieldPanel);
		// At y -4.4 both item buttons lie over the ground strip, below its top at -3.5.
		var shieldItem = Make("ShieldButton", hud.itemPanel, -2.5f, -4.4f).AddComponent<ShieldButton>();
		var reviveItem = Make("ReviveButton", hud.itemPanel, 2.5f, -4.4f).AddComponent<ReviveButton>();
		// Each item button is a tap target itself (layer 8, 1 by 1 box) and gets a count label and
		// a buy button labelled 100.
		foreach(var item in new ItemButton[] { shieldItem, reviveItem })
		{
			var kind = item is ShieldButton ? "Shield" : "Revive";
			item.gameObject.layer = uiLayer;
			Box(item.gameObject, 1f, 1f, false);
			item.numText = Label(kind + "Count", item.gameObject, 0.4f, 0.4f);
			item.buyButton = Button(kind + "Buy", item.gameObject, 0f, 0.9f);
			Label(kind + "BuyText", item.buyButton, 0f, 0f).text = "100";
		}
		shieldItem.ShortCutPrice = Make("ShieldPrice", shieldItem.gameObject, 0f, -0.4f, false);
		reviveItem.ShortCutPrice = Make("RevivePrice", reviveItem.gameObject, 0f, -0.4f, false);
		reviveItem.callService = Make("CallService", reviveItem.gameObject, 0f, 0f, false).AddComponent<tk2dAnimatedSprite>();
		hud.shieldItem = shieldItem;
		hud.reviveItem = reviveItem;
		bird.reviveItem = reviveItem;

		// Hidden until HUD.GameOver switches it on; ScaleIn rides on the panel.
		hud.gameOverPanel = Make("GameOver", hud.gameObject, 0f, 0f, false);
		hud.gameOverPanel.AddComponent<ScaleIn>();
		hud.overScoreLabel = Label("OverScore", hud.gameOverPanel, 0f, 1f);
		hud.bestLabel = Label("Best", hud.gameOverPanel, 0f, 0.5f);
		Button("ReplayButton", hud.gameOverPanel, -1f, -1.5f);
		Button("MenuButton", hud.gameOverPanel, 1f, -1.5f);
		// ShowReviveSelection shows this panel and writes the price and the seconds left into the
		// two labels below.
		hud.revivePanel = Make("Revive", hud.gameObject, 0f, 0f, false);
		hud.revivePanel.AddComponent<ScaleIn>();
		hud.revivePriceLabel = Label("RevivePriceLabel", hud.revivePanel, 0f, 1f);
		hud.reviveTimeLabel = Label("ReviveTime", hud.revivePanel, 0f, 2f);
		Button("PayReviveButton", hud.revivePanel, 0f, -1.5f);
		hud.coinShop = Make("CoinShop", hud.gameObject, 0f, 0f, false);
		Button("MoneyPack1Button", hud.coinShop, -1f, -1.5f);
		Button("MoneyPack2Button", hud.coinShop, 1f, -1.5f);
		hud.coinLabel = Label("Coins", hud.gameObject, 2.5f, 4.5f);
		hud.phoneLabel = Label("Phone", hud.gameObject, 0f, -4.8f);
		// Starts clear at alpha 0, so HUD's fades, which keep the colour's red, green and blue, go
		// from clear to black.
		hud.blackMask = Make("BlackMask", hud.gameObject, 0f, 0f, false).AddComponent<tk2dSlicedSprite>();
		hud.blackMask.color = new Color(0f, 0f, 0f, 0f);
		// Left at its default colour; HUD.WhiteMaskShow sets it white before each flash.
		hud.whiteMask = Make("WhiteMask", hud.gameObject, 0f, 0f, false).AddComponent<tk2dSlicedSprite>();
		// Weixin is a button that also carries the Weixin component and a reward badge for HUD.
		var weixin = Button("Weixin", hud.gameObject, -2.5f, 4.5f);
		weixin.AddComponent<Weixin>();
		hud.weixinReward = Make("WeixinReward", weixin, 0.4f, 0.4f).AddComponent<tk2dSprite>();
	}
}

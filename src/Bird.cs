/*
 * Runs the player's bird as a state machine. Setting status switches the animation, the Controller
 * input lock and PipeManager's pipe and ground scrolling, and Update moves the bird each frame by
 * status: flying and falling follow constant downward acceleration, while model and floating bob
 * on a sine wave around an anchor. Trigger contacts send pipe hits to the shield, the revive item
 * or a paid-revive prompt, ground hits to landing and game over, score triggers to the score, and
 * food to the shield. Coroutines order the HUD masks and screens for ready, revive, game over and
 * return to menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Lanroro;
using Holoville.HOTween;

public class Bird : Singleton<Bird> 
{
	public enum BirdStatus
	{
		none,
		model,
		flying,
		floating,
		falling,
		die,
		preDie
	}
	
	public PipeManager pm;
	public Controller controller;
	public BirdSound bSound;
	public HUD hud;
	public Transform playfield;
	public Transform birdAnchor;
	public Transform birdInitialAnchor;
	public Transform avatar;
	public Shield shield;
	public ItemButton reviveItem;
	public float velocity;
	public float accVelocity;
	public float jumpVelocity;
	public float jumpHeight;
	public float dropTime;
	public float groundY;
	public float jumpAngle;
	public tk2dTextMesh scoreLabel;
	public int _score;
	public bool _isBigStatus;
	public tk2dSprite birdDieImage;
	public tk2dSpriteAnimator birdAni;
	public tk2dSlicedSprite dieMask;
	public Transform removeAdsButton;
	public Transform restoreButton;

	private bool isGameOver;
	private float hitVelocity;
	private float hitAngle;

	public int shieldNumber
	{
		get{ return SaveData.Instance.data.shieldNumber;}
	}
	public int reviveNumber
	{
		get{ return SaveData.Instance.data.reviveNumber;}
	}
	public int money
	{
		get{ return SaveData.Instance.data.money;}
	}
	
	/// <summary>
	/// Only flying and falling react to triggers, so contacts are ignored while modelling,
	/// floating, in preDie or dead.
	/// </summary>
	public bool CanHitCollider ()
	{
		return status == BirdStatus.flying || status == BirdStatus.falling;
	}

	public BirdStatus _status;
	/// <summary>
	/// Assigning the current value does nothing, so the side effects run only on a real change.
	/// Model and floating both zero velocity and rotation, but only floating unlocks input so a tap
	/// can start play. Falling, die and preDie lock input and stop pipes and ground.
	/// </summary>
	public BirdStatus status
	{
		set
		{
			if(value != _status)
			{
				Debug.LogWarning("Change Status to " + value + "(" + _status + ")");
				_status = value;
				switch(_status)
				{
				case BirdStatus.flying:
					birdAni.Play("bird");
					controller.locked = false;
					pm.runPipe = true;
					pm.runGround = true;
					break;
				case BirdStatus.model:
				case BirdStatus.floating:
					// Restarting the bob timer makes the sine offset begin at zero, so the bird
					// does not jump when it enters the state.
					simFloatTime = 0f;
					birdAni.Play("bird");
					controller.locked = value == BirdStatus.model;
					velocity = 0f;
					avatar.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
					pm.runGround = true;
					break;
				case BirdStatus.falling:
				case BirdStatus.die:
				case BirdStatus.preDie:
					birdAni.Stop();
					birdDieImage.SetSprite("bird_dead");
					controller.locked = true;
					pm.runPipe = false;	
					pm.runGround = false;	
					break;
				default:
					break;
				}
				if(value == BirdStatus.falling)
				{
					bSound.SoundFalling();
				}
			}
		}
		get
		{
			return _status;
		}
	}

	public int score
	{
		set
		{
			_score = value;
			scoreLabel.text = string.Format("{0}", value);
		}
		get
		{
			return _score;
		}
	}

	/// <summary>
	/// hasRevived allows at most one revive per run, and either revive path sets it through
	/// Reviving; InitialGame and NewGameInitial clear it.
	/// </summary>
	public bool CanRevive()
	{
		return !hasRevived && reviveItem.CanUse();
	}

	public void UseRevive()
	{
		// The revive item spends one revive and revives the bird through Revive.
		reviveItem.UseItem();
	}

	public void Revive()
	{
		StartCoroutine(Reviving());
	}

	/// <summary>
	/// Clears the pipes and floats for 1.5 s, when triggers are ignored, then flies. runPipe is set
	/// explicitly because entering floating leaves it as preDie left it (false). The status check
	/// stops a later state change from being overwritten by flying.
	/// </summary>
	IEnumerator Reviving()
	{
		PipeManager.Instance.PipeClear();
		status = BirdStatus.floating;
		PipeManager.Instance.runPipe = true;
		hasRevived = true;
		yield return new WaitForSeconds(1.5f);
		if(status == BirdStatus.floating)
		{
			status = BirdStatus.flying;
		}
	}

	void Start()
	{
		InitialGame();
	}

	/// <summary>
	/// a = 16 / dropTime² and jump speed = sqrt(2·a·jumpHeight)·rate, the launch speed that peaks
	/// at jumpHeight under deceleration a. Example: dropTime 2 gives a = 4; with jumpHeight 2 the
	/// speed is sqrt(16) = 4, and 4² / (2·4) = 2.
	/// </summary>
	private void CalcParams(float rate=1f)
	{
		accVelocity = 16f / Mathf.Pow(dropTime, 2f);
		jumpVelocity = Mathf.Pow(2f * accVelocity * jumpHeight, 0.5f) * rate;
	}
	
	/// <summary>
	/// Runs from Start and BackToMenu; it puts the bird in the locked model pose and resets pipes
	/// before the HUD intro.
	/// </summary>
	private void InitialGame()
	{
		status = BirdStatus.model;
		hasRevived = false;
		CalcParams();
		pm.NewGame();
		StartCoroutine(hud.ShowInitial());
	}

	private void SetBirdOriginalPosition()
	{
		velocity = 0f;
		avatar.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
	}

	/// <summary>
	/// Resetting moneyReviveCount brings the paid revive price back to 200 for the new run.
	/// </summary>
	private void NewGameInitial()
	{
		Debug.Log("NewGame");
		score = 0;
		moneyReviveCount = 0;
		hasRevived = false;
		SetBirdOriginalPosition();
		pm.NewGame();
		CalcParams();
	}

	/// <summary>
	/// The black mask must finish covering the screen before the reset, so the jump back to the
	/// start pose is hidden. Unmasking is started but not awaited.
	/// </summary>
	public IEnumerator ReadyGame()
	{
		yield return StartCoroutine(hud.BlackMaskIn());
		NewGameInitial();
		status = BirdStatus.floating;
		hud.ShowPlayfield();
		StartCoroutine(hud.BlackMaskOut());
	}

	public void StartGame()
	{
		status = BirdStatus.flying;
		hud.PlayingGame();	
	}
	
	/// <summary>
	/// preDie and none do nothing here, so the bird freezes where it was hit while the revive
	/// prompt shows.
	/// </summary>
	void BirdUpdate()
	{
		switch(status)
		{
		case BirdStatus.flying:
		case BirdStatus.falling:
			Flying();
			break;
		case BirdStatus.model:
			Modeling();
			break;
		case BirdStatus.floating:
			Floating();
			break;
		case BirdStatus.die:
			transform.localPosition = new Vector3(transform.localPosition.x, groundY, transform.localPosition.z);
			break;
		default:
			break;
		}
	}

	private float simFloatTime;
	void Floating()
	{
		simFloatTime += Time.smoothDeltaTime;
		// sin(2π·t)·0.1 gives one bob per second with an amplitude of 0.1 above and below the
		// anchor.
		transform.localPosition = birdAnchor.localPosition + new Vector3(0f, Mathf.Sin(simFloatTime * Mathf.PI * 2f) * 0.1f, 0f);
	}

	void Modeling()
	{
		simFloatTime += Time.smoothDeltaTime;
		transform.localPosition = birdInitialAnchor.localPosition + new Vector3(0f, Mathf.Sin(simFloatTime * Mathf.PI * 2f) * 0.1f, 0f);
	}

	void Flying()
	{
		// Moves by v·dt − a·dt²/2 using the velocity from the start of the frame, which is exact
		// for constant acceleration. Velocity must therefore be reduced only afterwards.
		transform.localPosition += new Vector3(0f, (velocity - accVelocity / 2f * Time.smoothDeltaTime  ) * Time.smoothDeltaTime, 0f);
		velocity -= accVelocity * Time.smoothDeltaTime;
		
		float angle;
		if(status == BirdStatus.falling)
		{
			// Tilt is 10 + 200·v/a, clamped to [-90, jumpAngle]; for example v = 0 gives 10° and v
			// = −a/2 gives −90°. While falling, hitVelocity is added back because velocity was
			// zeroed at the hit. Capping at hitAngle lets the bird only turn further nose-down
			// from its hit pose.
			angle = Mathf.Min(jumpAngle, Mathf.Max(-90f, 10f + 200 * (hitVelocity + velocity) / accVelocity));
			if(angle > hitAngle)
			{
				angle = hitAngle;
			}
		}
		else
		{
			angle = Mathf.Min(jumpAngle, Mathf.Max(-90f, 10f + 200 * velocity / accVelocity));		
		}
		
		avatar.localRotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
	}

	void Update()
	{
		BirdUpdate();
		shield.Playing();
	}

	private IEnumerator PlayFallingEffect()
	{
		hitVelocity = velocity;
		// eulerAngles.z is in [0, 360), so angles above 90 are shifted to negative (350 becomes
		// −10) to compare with tilts in [-90, jumpAngle].
		hitAngle = avatar.localRotation.eulerAngles.z;
		if(hitAngle > 90)
		{
			hitAngle -= 360;
		}
		velocity = 0f;
		yield return new WaitForSeconds(0.3f);
	}

	/// <summary>
	/// Sets die, which pins y to groundY each frame, and turns the bird straight down.
	/// </summary>
	void Land()
	{
		Debug.Log("land");
		status = BirdStatus.die;
		shield.TurnOff();
		avatar.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -90f));
	}

	private IEnumerator PlayHitEffect()
	{
		HOTween.Shake(playfield, 0.7f, new TweenParms().Prop("localPosition", new Vector3(1f, 1f, 0f), true), 0.1f, 0.12f);
		yield return StartCoroutine(hud.WhiteMaskShow());
	}
	
	
	private IEnumerator GameOver()
	{
		yield return StartCoroutine(PlayHitEffect());
		
		yield return StartCoroutine(hud.GameOver(score));
	}

	/// <summary>
	/// A pipe hit with this set only cuts the shield's remaining duration to at most 0.5 s and
	/// never lengthens it.
	/// </summary>
	public bool isShieldOn;
	public void UseShield()
	{
		bSound.SoundEat();
		shield.TurnOn();	
	}

	private void GetScore()
	{
		score += 1;
		bSound.SoundScore();
	}

	private IEnumerator ShowGameOver()
	{
		yield break;
	}

	/// <summary>
	/// From floating, the first tap starts the game. Lift is only given below y = 5, so taps higher
	/// up still play the sound and animation but do not raise the bird.
	/// </summary>
	public void Jump()
	{
		Debug.Log("Jump");		
		if(status == BirdStatus.floating)
		{
			StartGame();
			birdAni.Stop();
		}
		if(transform.localPosition.y < 5f)
		{
			velocity = jumpVelocity;
		}
		bSound.SoundFly();
		birdAni.StopAndResetFrame();
		birdAni.Play("birdFly");
	}
	
	public bool preDie;
	/// <summary>
	/// moneyRevive is cleared first and then set by ChooseMoneyRevive or BuyMoneyAndRevive while
	/// the HUD revive selection runs with the current price. If it is unset when the selection
	/// ends, the bird falls and the game-over screen starts at the same time.
	/// </summary>
	private IEnumerator PreDieing()
	{
		moneyRevive = false;
		hud.ShowPreDieField();
		yield return StartCoroutine(PlayHitEffect());
		yield return StartCoroutine(hud.ShowReviveSelection(GetReviveMoney()));
		if(moneyRevive)
		{
			status = BirdStatus.floating;
			StartCoroutine(Reviving());
			hud.ShowMoneyRevive();
		}
		else
		{
			status = BirdStatus.falling;
			StartCoroutine(PlayFallingEffect());
			StartCoroutine(hud.GameOver(score));
		}
	}

	private bool hasRevived;
	public int moneyReviveCount;
	public bool moneyRevive;

	/// <summary>
	/// Price rises by 200 per paid revive this run: 200, then 400, then 600.
	/// </summary>
	private int GetReviveMoney()
	{
		return moneyReviveCount * 200 + 200;
	}

	/// <summary>
	/// The moneyRevive guard charges at most once per prompt. When a revive was already chosen or
	/// ConsumeMoney reports failure, the coin shop opens instead.
	/// </summary>
	public void ChooseMoneyRevive()
	{
		if(!moneyRevive && SaveData.Instance.ConsumeMoney(GetReviveMoney()))
		{
			moneyRevive = true;
			moneyReviveCount++;
		}
		else
		{
			hud.OpenCoinShop();
		}
	}

	public void BuyMoneyAndRevive()
	{
		if(!moneyRevive && SaveData.Instance.ConsumeMoney(GetReviveMoney()))
		{
			moneyRevive = true;
			moneyReviveCount++;
		}
	}
	
	/// <summary>
	/// Every collider is expected to carry a Trigger component. While falling, only a ground
	/// contact counts, which lands the bird without a second game over, since that path already
	/// started the HUD game-over screen.
	/// </summary>
	void OnTriggerEnter(Collider collider)
	{
		if(!CanHitCollider())
		{
			return;
		}
		if(status == BirdStatus.falling)
		{
			if(collider.GetComponent<Trigger>().type == Trigger.enumTriggerType.ground)
			{
				Land();
			}
			return;
		}

		switch(collider.GetComponent<Trigger>().type)
		{
		case Trigger.enumTriggerType.pipe:
			bSound.SoundHit();
			if(isShieldOn)
			{
				shield.duration = Mathf.Min(shield.duration, 0.5f);
			}
			else if(CanRevive())
			{
				UseRevive();
			}
			else
			{
				status = BirdStatus.preDie;
				StartCoroutine(PreDieing());
			}
			break;
		case Trigger.enumTriggerType.score:
			GetScore();
			break;
		case Trigger.enumTriggerType.ground:
			bSound.SoundHit();
			StartCoroutine(GameOver());
			Land();
			break;	
		case Trigger.enumTriggerType.food:
			collider.gameObject.SetActive(false);
			UseShield();
			// Tells PipeManager the food is gone.
			pm.isFoodExist = false;
			break;
		default:
			Debug.Log("HitError!");
			break;
		}
	}

	public void ShowLeaderBoard()
	{
	}
	
	public void ShowAchievement()
	{
	}
	
	public void ShowMoreGames()
	{
		Store_EGamePay.Moregame();
	}
	
	public void ShowReview()
	{
		ShareManager.Instance.RateApp();
	}

	public void ShowShare()
	{
		string mes = Lanroro.LocalizationManager.Localize("Let's Fly with UTF! Follow me!") + string.Format( Lanroro.LocalizationManager.Localize("My high score is now: {0}"), SaveData.Instance.data.bestRecord);
		StartCoroutine(ShareManager.Instance.ShareScreenshot(mes));
	}

	public void ShowWeixin()
	{
		ShareManager.Instance.ShareWebpageWithWeixin(Lanroro.LocalizationManager.Localize("Let's Fly with UTF! Follow me!"), string.Format( Lanroro.LocalizationManager.Localize("My high score is now: {0}"), SaveData.Instance.data.bestRecord));
	}

	public void RemoveAds()
	{
		StorePurchaseTransaction.NewTransaction("flappybird.removeads", null, null);
	}

	/// <summary>
	/// Resets to the model pose under the black mask and holds 0.3 s before revealing the menu.
	/// </summary>
	public IEnumerator BackToMenu()
	{
		yield return StartCoroutine(hud.BlackMaskIn());
		InitialGame();
		yield return new WaitForSeconds(0.3f);	
		StartCoroutine(hud.BlackMaskOut());
	}

	public void Restore()
	{
		StoreRestoreTransaction.NewTransaction(null, null);
	}
}

/*
 * Drives the runner character. Each frame Update advances the jump, trip and drop states and reads
 * touch, mouse and keyboard input. Taps become jumps and double jumps, a press held while falling
 * becomes a glide, a right swipe becomes a timed boost and a down swipe drops to a lower platform.
 * CurrentState and jumpState gate every action. Pickup handlers called from outside change
 * counters, heart level, shield level and timed powers, and end them later through Invoke and
 * LeanTween callbacks while reporting to GameManager and HUD. Layer changes (MegaJump,
 * DiveToLandOfDead, FallFromClouds) switch off physics and tween the player, then restore
 * colliders and gravity once they finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Player : MonoBehaviour {

    /// <summary>
    /// Delay before isBoostTimingOk turns true again after Boost, so a right swipe within 3 seconds
    /// of the last boost does not boost.
    /// </summary>
    public static readonly float MinTimeBetweenBoosts = 3f;
    private const float TutorialGlideMinTime = 0.3f; // tutorial min time to glide
	private const float ScaleAnimTime = 1f;			// mug size increase'
	private const float MegaJumpTime = 1.2f;		// time of the swing to asgard
	private const float DiveToDeadTime = 1f;		// time finger takes to cut the power
	/// <summary>
	/// Also passed as the delay to ToggleColliders when dropping to a lower platform.
	/// </summary>
	private const float TimeBeforeAfterImage = 0.1f;
	/// <summary>
	/// Horizontal offset added to the player's x when AdjustClouds looks for the cloud nearest the
	/// MegaJump landing point.
	/// </summary>
	public float DistCloudInMegaJump;

	// this is to cancel the scaling effect
	enum ESCALE {
		NONE,
		UP,
		DOWN,
	};

	// this is used to know what exactly an certain plattor has been picked
	public enum EPICKUPFX {
		FLASH,
		BLUEFIREWORKS,
	}

	// let we know at any point the level the player is (in which layer)
	public enum Level {
		Asgard,
		Village,
		Dead,
	};

	// state of the finite state machine
	public enum State {
		Idle,
		Run,
		Jump,			// on the first jump
		DoubleJump,		// on the second jump
		SwipePower,		// when the player uses the boost
		MegaJump,		// when the player cut the branch where he hang, and fly to die layer or cloud layer
		SwitchingDown,	// when he fall cause the player swich down layer
		Trip,			// when the player trip
		EndingTrip,
		Death,
		CaughtByWomen,
		DiveToLandOfDead,
	};

	public enum ESKELETON {
		MALE,
		FEMALE,
	}

	// state of the jump
	public enum JumpState {
		None,
		Starting,	// this happen when the player has just triggered the jump
		OnAir,		// this happen when he is in the air
		Glide,		// this happen when he start to glide
	}

	#region Attributes

	public GameObject toClone;

	public int jumpForce = 500;
	public int switchDownForce = 500;
	public float drag = 12f;

	/// <summary>
	/// For example, on a 1080 px wide screen, 0.1 means a horizontal movement of at least 108 px
	/// counts as a horizontal swipe.
	/// </summary>
	public float minSwipeDistX = 0.1f; // multiply for Screen.width
	/// <summary>
	/// For example, on a 1920 px tall screen, 0.07 means a vertical movement of at least 134.4 px
	/// counts as a vertical swipe.
	/// </summary>
	public float minSwipeDistY = 0.07f; // multiply for Screen.height
	/// <summary>
	/// IsTap needs a press held longer than this. A touch still held after four times this value
	/// (0.08 s at 0.02) also counts as a tap.
	/// </summary>
	public float maxTapTime = 0.02f; // max time for a tap when the player throw himself in inverse

	public Transform swipePowerEffect;
	public Transform shieldAttachPoint;
	public Transform hammer;
	public Transform swordHand;
	/// <summary>
	/// Indexed by shield level minus one, so it must hold an entry for the highest level given,
	/// including levels doubled by superShieldActive.
	/// </summary>
	public Transform[] shieldPrefabs;
	public Transform leftFoot;
	public Transform rightFoot;

	//energy traded for beer and for mead down, and for closer red mugs down
	public bool superMugActive = false;
	public bool superBeerActive = false;
	public bool superMagnetActive = false;
	public bool superShieldActive = false;
	public bool scoreBoosterActive = false;
	public bool odinHelmetActive = false;
	public bool purpleCupActive = false;
	public bool goldenCupActive = false;

	#endregion
	#region Public Properties

	public bool JumpEnabled { get; set; }				// true or false if the player can jump
	public bool BoostEnabled { get; set; }				// true or false if the player can dash
	/// <summary>
	/// When true, Boost keeps HeartLevel instead of zeroing it.
	/// </summary>
	public bool UnlimitedBoost { get; set; }			// true or false if the player can release boost unlimited
	public FootCollider Feet { get { return feet; } }	// a property to access to foot collider
	public string CurrentPlatformTag				// a property to get the tag platform
				{ get; private set; }

	public State CurrentState {						// the current state of the finite machine
		get; private set;
	}
	public Level CurrentLevel {						// the current level
		get; private set;
	}
	public GameObject CurrPlatform {				// the current platform
		get; set;
	}
	public JumpState jumpState {					// the current jump state
				get; private set;
	}

	/// <summary>
	/// Distance covered while holding a shield. It grows whenever a shield breaks or is destroyed,
	/// measured from startDistanceShield.
	/// </summary>
	public float distanceWithShield {
		get; private set;
	}

	public int OdinsPowerCount { get; set; }
	/// <summary>
	/// Remaining shield hits. Each obstacle destroyed outside boost, giant power and power run
	/// removes one; at zero the shield explodes.
	/// </summary>
	public int shieldLevel { get; private set; }
	public bool isGiantPowerActive { get; private set; }
	public bool isPowerRunActive { get; private set; }

	#endregion

	#region Attributes for stadistics

	// this counter stadistics attribute above
	public int numPickedShield { get; private set; }
	public int numPickedHammer { get; private set; }
	public int numPickedScythe { get; private set; }
	public int numPickedSword { get; private set; }
	public int numPickedHelmet { get; private set; }
	public int numPickedMagnet { get; private set; }
	public int numPickedBeerBarrel { get; private set; }
	public int numPickedMeadBarrel { get; private set; }
	public int numPickedChest { get; private set; }
	public int numPickedGoldenCup { get; private set; }
	public int numPickedPurpleCup { get; private set; }
	public int numDestroy { get; private set; }
	public int numJump { get; private set; }
	public int numDoubleJump { get; private set; }
	public int numGlide { get; private set; }
	public int numDash { get; private set; }
	public int numGoUpLevel { get; private set; }
	public int numGoDownLevel { get; private set; }
	public int numFallWater { get; private set; }
	public int distNoHeart { get; private set; }
	public int distNoMug { get; private set; }
	public int distNoShield { get; private set; }
	public int heartRefill { get; private set; }

	MugMagnetZone mugMagnetZone;
	float heartLevel = 0f;							// this attribute indicates the amount of the superpower
	/// <summary>
	/// The setter caps the value at 1 but sets no lower bound. For example, 0.7 plus 0.5 stores 1.
	/// A swipe boost needs exactly this cap of 1.
	/// </summary>
	public float HeartLevel {						// this is the property accessor for the previus attribute
		get {
			return heartLevel;
		}
		set {
			heartLevel = value;
			if (heartLevel >= 1f) {
				heartLevel = 1f;
			}
		}
	}

	// same here, counter of the heart an mugs
	public int NumMugs { get; set; }
	public int NumHearts { get; private set; }

	public bool IsOnClouds {						// a property to see if the player is on the clouds
		get; private set;
	}

	Animator animator;								// this is the animator component of the player object
	Vector2 startTouchPos;							// this is the received touch coordinate
	Vector3 startingPosition;
	Vector3 startingScale;
	float touchStartTime;
	FootCollider feet;								// it is the foot collider component
	bool touchStarted;								// it is true if the user is touching the screen
	/// <summary>
	/// Set when a boost ends. Consumed when the player lands or StartRunning runs, which starts the
	/// tween back to the starting x.
	/// </summary>
	bool returnFromBoost;							// it is true if the player is out from boost state
	Transform currentShield;						// a pointer to the objecto suporting the shield particular effect
	GameObject starsOnJump;							// this could be form of efect to get the power done

	bool canUsePowerRun;							// true of false if the player is able to use the dash
	float startingGravityScale;						// contains the orginal gravity scale of the player in 2d space

	// this vars are used to call an event when the time is greater than a formon one
	bool glideCallbackCalled = false;				
	float timeGlideStarted = 0f;

	bool isBoostTimingOk = true;					// if true the dash can be used
	float scaleTime;								// it says how much time the player has the beer barrel power
	ESCALE isScaling = ESCALE.NONE;					// variable to check the scaling
	float boostTime;								// time you need a player for a boost
	/// <summary>
	/// Counts overlapping boosts. OnBoostJumpEnd adds one and OnBoostEnding removes one; the boost
	/// cleanup runs only when the count reaches zero.
	/// </summary>
	int _numBoosts = 0;								// a boosted could be lengthened by the power of vikings, this controls the length
	bool _hasDied = false;							// is true ifandthe player has died
	float cloud_layer_speed;
	float cloud_layer_upper_speed;
	/// <summary>
	/// Called from Start before the stored power-ups add their own pickup counts, so those counts
	/// are not wiped.
	/// </summary>
	private void ResetCounters() {
		numPickedHammer = numPickedShield = numPickedScythe = numPickedHelmet =
		numDoubleJump = numJump = numPickedSword = numPickedMeadBarrel =
		numPickedBeerBarrel = numPickedMagnet= numPickedPurpleCup = numPickedGoldenCup =
		numPickedChest =	numGoDownLevel = numGoUpLevel = numDestroy =
		numGlide = numDash =
		NumMugs = NumHearts = numFallWater = 0;
		_lastSwipePower = 0;
	}

	#endregion
	#region Operations

	/// <summary>
	/// Reads each purchased power-up flag and then writes 0 back, so a purchase affects only the
	/// run that reads it.
	/// </summary>
	private void Awake() {
		superMugActive = PlayerPrefs.GetInt("superMugActive",0) == 1;
		superBeerActive = PlayerPrefs.GetInt("superBeerActive",0) == 1;
		superMagnetActive = PlayerPrefs.GetInt("superMagnetActive",0) == 1;
		superShieldActive = PlayerPrefs.GetInt("superShieldActive",0) == 1;
		scoreBoosterActive = PlayerPrefs.GetInt("scoreBoosterActive",0) == 1;
		odinHelmetActive = PlayerPrefs.GetInt("odinHelmetActive", 0) == 1;
		purpleCupActive = PlayerPrefs.GetInt("purpleCupActive", 0) == 1;
		goldenCupActive = PlayerPrefs.GetInt("goldenCupActive", 0) == 1;
		

		PlayerPrefs.SetInt("superMugActive", 0);
		PlayerPrefs.SetInt("superBeerActive", 0);
		PlayerPrefs.SetInt("superMagnetActive", 0);
		PlayerPrefs.SetInt("superShieldActive", 0);
		PlayerPrefs.SetInt("scoreBoosterActive", 0);
		PlayerPrefs.SetInt("odinHelmetActive", 0);
		PlayerPrefs.SetInt("purpleCupActive", 0);
		PlayerPrefs.SetInt("goldenCupActive", 0);
		// An empty array lets DestroyClones loop before any after-image exists.
		clones = new GameObject[0];
	}
	
	void Start() {
		startDistanceShield = distanceWithShield = 0;
		startingGravityScale = GetComponent<Rigidbody2D>().gravityScale;
		startingScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
		// Kept in viewport coordinates, so the boost return and the fall from the clouds aim at
		// the same spot on screen wherever the camera has moved.
		startingPosition = Camera.main.WorldToViewportPoint(transform.position);
		feet = GetComponentInChildren<FootCollider>();
		animator = GetComponentInChildren<Animator>();
		mugMagnetZone = GetComponentInChildren<MugMagnetZone>();
		// The magnet zone stays hidden until OnPickupMugMagnet turns it on.
		mugMagnetZone.gameObject.SetActive(false);
		CurrentState = State.Idle;
		heartRefill = 0;
		isBoostTimingOk = true;
		canUsePowerRun = true;
		BoostEnabled = true;
		JumpEnabled = true;
		CurrentLevel = Level.Village;
        ResetCounters();
		if (odinHelmetActive) {
			numPickedHelmet++;
			// A stored helmet is counted here; CheckActivePowerUps then also runs OnPickupHelmet
			// for it.
			OdinsPowerCount = 5;
		}

		if (purpleCupActive) {
			numPickedPurpleCup++;
			// A stored purple cup starts the run with a full heart, so a swipe boost is available
			// at once.
			heartLevel = 1f;
		}

		if (goldenCupActive) {
			numPickedGoldenCup++;
			// Two refills. OnBoostEnding uses one per finished boost to fill the heart again.
			heartRefill = 2;
		}

		// aux
		_localStartY = transform.localPosition.y;
		
		// Delayed by 0.1 s so _initSuperMugVal records the flag after startup.
		Invoke("SetSuperIcons", 0.1f);

		CheckActivePowerUps();

		FlurryImpl.instance.LogEvent("Character", PlayerPrefs.GetString("theme", "BJORN"));
		FlurryImpl.instance.LogEvent("Times Played", string.Empty);
    }

	void SetSuperIcons() {
		_initSuperMugVal = superMugActive;
	}

	private bool _initSuperMugVal;
	/// <summary>
	/// Passing true forces double mugs, as DiveToLandOfDead and JumpToClouds do. Passing false
	/// restores the value recorded by SetSuperIcons. Both cases update the HUD mug sprite.
	/// </summary>
	void ToggleSuperMugCounter(bool val) {
		if (val) {
			superMugActive = true;
		} else {
			superMugActive = _initSuperMugVal;
		}
		HUD.Instance.mugCounterMug.GetComponent<MugCounter>().ToggleSuperSprite(superMugActive, true);
	}

	/// <summary>
	/// Returns true only in Run, Trip or Idle, and only if one of the platforms the feet touch has
	/// the given layer as its ScrollingLayer parent.
	/// </summary>
	public bool IsStandingOnLayer(ScrollingLayer layer) {
		if (CurrentState != State.Run && CurrentState != State.Trip && CurrentState != State.Idle)
			return false;

		foreach (Collider2D platform in feet.PlatformsColliding) {
			if (platform.GetComponentInParent<ScrollingLayer>() == layer)
				return true;
		}

		return false;
	}

    // aux objects for fx, should be changed
	[Header("Fx")]
    public GameObject fxWaterSplash;
    public GameObject fxPickupItem;
    public GameObject fxPickupItem2;
    public GameObject fxDeath;
    public GameObject fxDestroyObstacle;

	void PlayFxDestroyObstacle(Transform item) {
		// The effect is placed under the obstacle's parent so it scrolls with the obstacle.
		GameObject go = CFX_SpawnSystem.GetNextObject(fxDestroyObstacle);
		go.transform.position = item.transform.position;
		go.transform.parent = item.transform.parent;
	}
	/// <summary>
	/// Takes a pooled particle object for the effect type. If it has a ParticleAux, the particle
	/// follows the item's parent and is then unparented.
	/// </summary>
	void PlayFxPickup(Transform item, EPICKUPFX pfx = EPICKUPFX.FLASH) {
		GameObject go = null;
		switch (pfx) {
		case EPICKUPFX.FLASH:
			go = CFX_SpawnSystem.GetNextObject(fxPickupItem);
			break;
		case EPICKUPFX.BLUEFIREWORKS:
			go = CFX_SpawnSystem.GetNextObject(fxPickupItem2);
			break;
		default:
			go = CFX_SpawnSystem.GetNextObject(fxPickupItem);
			break;

		}
		if (go != null && item != null) {

			go.transform.position = item.transform.position;
			go.transform.parent = item.transform.parent;
			go.GetComponent<ParticleSystem>().Play();
			if (go.GetComponent<ParticleAux>() != null) {
				go.GetComponent<ParticleAux>().SetFollow(item.transform.parent);
				go.transform.parent = null;
			}
		}
	}

	public void StartRunning() {
		// Ignored while dead or falling to a lower layer.
		if (CurrentState == State.Death || CurrentState == State.SwitchingDown)
			return;
		animator.Play("run");
		if (CurrentState != State.Run) {
			// The run-cloud effect is switched on only when entering Run from another state.
			animator.GetBehaviour<RunBehaviour>().ToggleRunClouds(true);
			CurrentState = State.Run;
		}
		if (CurrentState != Player.State.SwipePower) {
			if ((CurrentState == Player.State.SwitchingDown) && (CurrentLevel == Player.Level.Village))
				GameManager.Instance.OnPlayerFallFromCloudsEnd();
			CurrentState = Player.State.Run;
		}
		jumpState = JumpState.None;
		// Being on the clouds is only cleared outside Asgard.
		if (CurrentLevel != Level.Asgard)
			IsOnClouds = false;
		if (returnFromBoost) StartBoostReturn();

		GameManager.Instance.OnPlayerJumpEnd();
	}

	public void OnPickupMugMagnet(Transform item, float duration) {
		numPickedMagnet++;
		// Cancelling the pending timer first means a second magnet restarts the countdown instead
		// of ending early. With the super magnet a 10 s duration becomes 20 s.
		CancelInvoke("DeactivateMugMagnet");
		Invoke("DeactivateMugMagnet", superMagnetActive ? 2f * duration : duration);
		mugMagnetZone.gameObject.SetActive(true);
		AudioManager.Instance.pickupSpecial.Play();
		PlayFxPickup(item, Player.EPICKUPFX.BLUEFIREWORKS);
		if (item != null)
			HUD.Instance.itemIcons.AddItemIcon(Pickup.EPICKUP.MAGNET, item, superMagnetActive ? 2f * duration : duration, false);
	}

	public void OnPickupMug() {
		if (superMugActive) {
			NumMugs += 2;
		}
		else {
			NumMugs++;
		}
	}

	public void OnPickupTrophy(Transform item, float heartPower, Pickup.EPICKUP type) {
		// The heart rises for every trophy type. Helmet, sword and golden cup keep the item for
		// their HUD icon; the other types destroy it.
		HeartLevel += heartPower;
		AudioManager.Instance.pickupSpecial.Play();
		PlayFxPickup(item, Player.EPICKUPFX.FLASH);
		switch (type) {
		case Pickup.EPICKUP.HELMET:
			OnPickupHelmet(item);
			break;
		case Pickup.EPICKUP.SWORD:
			OnPickupSword(item);
			break;
		case Pickup.EPICKUP.GOLDENCUP:
			OnPickupGoldenCup(item);
			break;
		case Pickup.EPICKUP.PURPLECUP:
			numPickedPurpleCup++;
			Destroy(item.gameObject);
			break;

		default:
			Destroy(item.gameObject);
			break;
		}
	}

	void OnPickupGoldenCup(Transform item, bool fromStore = false) {
		numPickedGoldenCup++;
		heartRefill = 2;

		HUD.Instance.itemIcons.AddItemIcon(Pickup.EPICKUP.GOLDENCUP, item, -1f, fromStore);
	}

	void OnPickupSword(Transform item, bool fromStore = false) {
		// Counted even when a sword is already active. _hasSword is true only if Boost accepted
		// the 3 s boost, and OnBoostJumpEnd clears it when the sword hand appears.
		numPickedSword++;

		if (_hasSword)
			return;

		float boostTime = 3f;
		_hasSword = Boost(boostTime);
		HUD.Instance.itemIcons.AddItemIcon(Pickup.EPICKUP.SWORD, item, boostTime, fromStore);
	}

	void OnPickupHelmet(Transform item, bool fromStore = false) {
		numPickedHelmet++;
		OdinsPowerCount = 5;
		HUD.Instance.itemIcons.AddItemIcon(Pickup.EPICKUP.HELMET, item, -1f, fromStore);
	}

	/// <summary>
	/// The int heartPower still goes through the HeartLevel cap of 1.
	/// </summary>
	public void OnPickupTreasureChest(Transform item, int numMugs, int heartPower) {
		numPickedChest++;
		NumMugs += numMugs;
		HeartLevel += heartPower;
		AudioManager.Instance.pickupSpecial.Play();
		PlayFxPickup(item, Player.EPICKUPFX.BLUEFIREWORKS);
	}
		
	/// <summary>
	/// Called every frame from Update. Growth runs at startingScale.x × 2 per second (half as fast
	/// with the super mug, but for twice as long), so UP ends at about three times the starting x
	/// scale. DOWN shrinks at the same rate until the x scale is at most 0.04, then ends the giant
	/// power.
	/// </summary>
	private void UpdateScale() {
		if (isScaling != ESCALE.NONE) {
			int dir = isScaling == ESCALE.UP ? 1 : -1;
			scaleTime += Time.deltaTime;
			if (dir == -1) {
				if (transform.localScale.x <= 0.04) {
					isScaling = ESCALE.NONE;
					OnBeerScaleUpFinished();
					return;
				}
			}
			float inc = Time.deltaTime * startingScale.x * 2f / (superMugActive ? 2f : 1f);
			Vector3 s = transform.localScale + dir * new Vector3(inc, inc, 0f);
			transform.localScale = s;
			if (isScaling == ESCALE.UP) {
				// Lifts the growing player so the bigger body stays above the platform. For
				// example, scale y 0.12 gives -1.4 + 0.08 × 13.75 = -0.3, and 0.2 gives 0.8. It
				// only raises the local y, never lowers it.
				float posY = -1.4f + (0.08f - (0.12f - transform.localScale.y)) * 13.75f;
				if (transform.localPosition.y < posY) {
					Vector3 pos = transform.localPosition;
					pos.y = posY;
					transform.localPosition = pos;
				}
			}
			if (scaleTime >= (superMugActive ? 2f : 1f)) {
				if (isScaling == ESCALE.UP) {
					isScaling = ESCALE.NONE;
					// Once growth finishes, the player stays giant for 3 s before ScaleBack starts
					// the shrink.
					Invoke("ScaleBack", 3f);
				}
				else if (isScaling == ESCALE.DOWN) {
					if (transform.localScale.x <= 0.04) {
						OnBeerScaleUpFinished();
					}
				}
			}
		}
	}

	private void ScaleBack() {
		isScaling = ESCALE.DOWN;
		scaleTime = 0f;
	}

	/// <summary>
	/// Cancels any trip and resets the scale to the starting size, so a second barrel restarts the
	/// growth. It then asks GameManager for a power run with 6 and 1.5.
	/// </summary>
	public void OnPickupBeerBarrel(Transform item, float duration) {
		GameManager.Instance.CancelTrip();
		numPickedBeerBarrel++;
		isGiantPowerActive = true;
		scaleTime = 0f;
		isScaling = ESCALE.UP;
		transform.localScale = startingScale;

		if (item != null) {
			PlayFxPickup(item);
		}
        AudioManager.Instance.pickupSpecial.Play();
        GameManager.Instance.OnPlayerPowerRun(6, 1.5f);
        HUD.Instance.itemIcons.AddItemIcon(Pickup.EPICKUP.BEERBARREL, item, duration, false);
	}

	public void OnPickupThorHammer(Transform item) {
		numPickedHammer++;
		AudioManager.Instance.pickupSpecial.Play();
		if (item != null){
			PlayFxPickup(item, Player.EPICKUPFX.FLASH);
		}
		// From the land of the dead the hammer jumps back to the village; anywhere else it jumps
		// up to Asgard.
		if (CurrentLevel == Level.Dead)
			JumpOutOfDead();
		else
			JumpToClouds();
	}

	public void OnPickupJumpOutOfDeadObject() {
		JumpOutOfDead();
	}

	public void OnPickupFoice(Transform item) {
		numPickedScythe++;
		AudioManager.Instance.pickupSpecial.Play();
		if (item != null){
			PlayFxPickup(item, Player.EPICKUPFX.FLASH);
		}
		DiveToLandOfDead();
	}

	public void OnPickupHeart(Transform item, float power) {
		HeartLevel += power;
		NumHearts++;
		AudioManager.Instance.pickupSpecial.Play();
		PlayFxPickup(item, Player.EPICKUPFX.FLASH);
	}

	/// <summary>
	/// Store shields skip the effects; in that case item is a prefab, so it is never destroyed.
	/// </summary>
	public void OnPickupShield(Transform item, int level, bool fromStore = false) {

		if (!fromStore) {
			AudioManager.Instance.pickupSpecial.Play();
			PlayFxPickup(item, Player.EPICKUPFX.BLUEFIREWORKS);
		}

		// The super shield doubles the level; for example, level 2 becomes prefab index 3.
		if (superShieldActive) level *= 2;

		numPickedShield++;
		// Only a higher level replaces the current shield. When there was no shield, the distance
		// count starts now; otherwise the original start distance is kept.
		if (level > shieldLevel) {
			if (currentShield != null)
				Destroy(currentShield.gameObject);
			else
				startDistanceShield = GameManager.Instance.Distance;
			currentShield = Instantiate(shieldPrefabs[level - 1]);
			// The shield starts tiny, the grow_shrink animation enlarges it, and its particles
			// start 0.2 s later.
			currentShield.localScale = new Vector3(0.001f, 0.001f, 0.001f);
			currentShield.parent = shieldAttachPoint;
			currentShield.localPosition = shieldPrefabs[level - 1].position;
			currentShield.GetComponent<Animator>().Play("grow_shrink");
			Invoke("StartShiningShield", 0.2f);
			shieldLevel = level;
			HUD.Instance.itemIcons.AddItemIcon(Pickup.EPICKUP.SHIELD1, item, -1f, fromStore);
		}
		else if (!fromStore)
			Destroy(item.gameObject);
	}

	private void StartShiningShield() {
		if (currentShield != null)
			currentShield.GetComponentInChildren<ParticleSystem>().Play();
	}

	public void OnPickupMeadBarrel(Transform item, float duration) {
		GameManager.Instance.CancelTrip();
		numPickedMeadBarrel++;
        if (item != null)
        {
			PlayFxPickup(item, Player.EPICKUPFX.BLUEFIREWORKS);
            AudioManager.Instance.pickupSpecial.Play();
        }
        
        // The mead is used up without effect if a power run cannot be used, the player is
        // boosting, a power run is already on, or a sword is active.
        if (!canUsePowerRun || CurrentState == State.SwipePower || isPowerRunActive || _hasSword) {
            if (item != null)
                Destroy(item.gameObject);
		} else {
			isPowerRunActive = true;
            animator.Play("power_run");
            Invoke("OnSpeedBonusEnd", duration);
			GameManager.Instance.OnPlayerPowerRun(duration, 3f);
			HUD.Instance.itemIcons.AddItemIcon(Pickup.EPICKUP.MEADBARREL, item, duration, false);
        }
	}

    private void OnBeerScaleUpFinished() {
		isScaling = ESCALE.NONE;
		DeactivateBarrelPower();
	}

	void DeactivateBarrelPower() {
        isGiantPowerActive = false;
	}

	void DeactivateMugMagnet() {
		mugMagnetZone.gameObject.SetActive(false);
	}

    /// <summary>
    /// Public and also fired by the Invoke timer from OnPickupMeadBarrel.
    /// </summary>
    public void OnSpeedBonusEnd() {
		isPowerRunActive = false;
		if (CurrentState == State.Run)
			animator.Play("run");
	}

	public Vector3 GetVelocity() {
		return GetComponent<Rigidbody2D>().velocity;
	}

	/// <summary>
	/// The double jump uses a fixed force of 800 instead of jumpForce.
	/// </summary>
	private void Jump() {
		int force = jumpForce;
		if (CurrentState == State.DoubleJump) {
			force = 800;
			numDoubleJump++;
		}
		else {
			numJump++;
		}
		// Zeroing the vertical velocity first gives every jump the same lift, whatever the current
		// falling speed.
		GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, 0);
        GetComponent<Rigidbody2D>().AddForce(Vector3.up * force);
		animator.Play("jump");

		GameManager.Instance.OnPlayerJump();
	}

	/// <summary>
	/// Called every frame while the press is held. On the first frame of a glide it records the
	/// start time and counts the glide.
	/// </summary>
	private void Glide() {
		if (jumpState != JumpState.Glide) {
			timeGlideStarted = Time.time;
			glideCallbackCalled = false;
			numGlide++;
		}
		if (!glideCallbackCalled && Time.time - timeGlideStarted >= TutorialGlideMinTime) {
			GameManager.Instance.OnPlayerGlide();
			glideCallbackCalled = true;
		}
		// Update resets drag to 0 each frame before input runs, so the drag holds only while Glide
		// keeps being called.
		GetComponent<Rigidbody2D>().drag = drag;
		animator.Play("glide");
		jumpState = JumpState.Glide;
	}

	/// <summary>
	/// Refused during SwipePower, MegaJump, DiveToLandOfDead, SwitchingDown and Trip. Otherwise the
	/// player hangs in place with zero velocity and no gravity, and the forward dash starts in
	/// OnBoostJumpEnd 0.2 s later.
	/// </summary>
	public bool Boost(float time = 0.4f) {
		if (CurrentState == State.SwipePower || CurrentState == State.MegaJump ||
			CurrentState == State.DiveToLandOfDead || CurrentState == State.SwitchingDown ||
			CurrentState == State.Trip)
			return false;

		boostTime = time;
		HeartLevel = (UnlimitedBoost) ? HeartLevel : 0f;

		jumpState = JumpState.None;
		CurrentState = State.SwipePower;
		GetComponent<Rigidbody2D>().velocity = Vector3.zero;
		GetComponent<Rigidbody2D>().gravityScale = 0;
        GameManager.Instance.CancelTrip();
        Invoke("OnBoostJumpEnd", 0.2f);
		Invoke("SetBoostTimingOk", MinTimeBetweenBoosts);
		animator.Play("pre_lovepower");

		// Blocks the next swipe boost for MinTimeBetweenBoosts, and blocks mead power runs until
		// OnBoostEnd.
		isBoostTimingOk = false;
		canUsePowerRun = false;
		return true;
	}

	private void CloneAfterImage(int idx, Vector3 pos, Quaternion rot) {
		// Each skinned mesh gets its own material copies, so changing an after-image's alpha
		// leaves the player's materials untouched.
		clones[idx] = Instantiate(toClone, pos, rot);

		SkinnedMeshRenderer[] smr = clones[idx].GetComponentsInChildren<SkinnedMeshRenderer>();
		// let all childs materials be unique so that we can alterate one and not messing up the original
		foreach (SkinnedMeshRenderer r in smr) {
			r.sharedMaterial = new Material(r.material);
			r.material = new Material(r.material);
		}
	}

	// this fancy effect... thought if it were necessary
	float AfterImageAlpha = 0.4f;
	/// <summary>
	/// Places three clones stepped back by dist, each under the player so they follow it. Their
	/// alpha values are 0.4, 0.25 and 0.1.
	/// </summary>
	private void StartAfterImage(Vector3 dist, bool isMegaJump = true) {
		clones = new GameObject[3];
		Vector3 pos = transform.position;
		Quaternion rot = transform.rotation;
		Vector3 currDist = dist;
		pos -= currDist;
		CloneAfterImage(0,pos,rot);
		pos -= currDist;
		CloneAfterImage(1,pos, rot);
		pos -= currDist;
		CloneAfterImage(2, pos, rot);
		float f = AfterImageAlpha;
		foreach (GameObject g in clones) {
			g.transform.parent = transform;
			g.transform.localScale = toClone.transform.localScale;
			SetAlpha(g, f);
			f -= 0.15f;
		}
	}

	/// <summary>
	/// Changes the alpha of sprite colors and of skinned mesh material colors.
	/// </summary>
	private void SetAlpha(GameObject go, float val) {
		SpriteRenderer[] sr = go.GetComponentsInChildren<SpriteRenderer>();
		Color c;
		foreach (SpriteRenderer s in sr) {
			c = s.color;
			c.a = val;
			s.color = c;
		}
		SkinnedMeshRenderer[] smr = go.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (SkinnedMeshRenderer s in smr) {
			c = s.material.color;
			c.a = val;
			s.material.color = c;
		}
	}

	public void StartRunClouds() {
		animator.GetBehaviour<RunBehaviour>().Init();
	}

	private void SetBoostTimingOk() {
		isBoostTimingOk = true;
	}

	/// <summary>
	/// Runs on each update of the dash tween. If the state has left SwipePower (for example after
	/// death or a dive), it stops the tween and ends the boost at once.
	/// </summary>
	private void CheckForBoostCancel(float f = 0) {
		if (CurrentState != State.SwipePower) {
			LeanTween.cancel(gameObject);
			CancelInvoke("OnBoostEnding");
			OnBoostEnding();
		}
	}

	/// <summary>
	/// Shows the sword hand once for a sword boost and then clears the flag, so later boosts have
	/// no sword.
	/// </summary>
	private void OnBoostJumpEnd() {

		if (_hasSword) {
			swordHand.gameObject.SetActive(true);
			_hasSword = false;
		}

		float l = 1.5f * boostTime;
		// Tweens world x to 1.5 × boostTime over boostTime. For example, the default 0.4 s boost
		// reaches x = 0.6, and the 3 s sword boost reaches x = 4.5.
		LeanTween.moveX(gameObject, l, boostTime).setEase(LeanTweenType.easeOutSine).setOnUpdate(CheckForBoostCancel);
		Invoke("OnBoostEnding", boostTime);
		GameManager.Instance.OnPlayerBoost(boostTime, 2f);
        if (!AudioManager.Instance.muteSfx)
            AudioManager.Instance.swipePower.Play();
		animator.Play("lovepower");
		swipePowerEffect.gameObject.SetActive(true);

		// Only the first of several overlapping boosts spawns after-images.
		if (_numBoosts == 0)
			Invoke("BoostAfterImage", 0.01f);
		_numBoosts++;
	}

	private void BoostAfterImage() {
		StartAfterImage(new Vector3(0.75f, 0f, 0f), false);
	}

	private float _lastSwipePower;
	/// <summary>
	/// Returns early while other overlapping boosts are still running. If the state already left
	/// SwipePower, it only flags the return. Otherwise it restores gravity, hides the props and
	/// switches to Jump/OnAir.
	/// </summary>
	private void OnBoostEnding() {

		_numBoosts--;
		if (_numBoosts > 0)
			return;

		// This time opens the 0.25 s window in OnObstacleCollision during which obstacles still
		// break.
		_lastSwipePower = Time.time;
		if (CurrentState != State.SwipePower && !_isReturning) {
			returnFromBoost = true;
			return;
		}
		swordHand.gameObject.SetActive(false);
		swipePowerEffect.gameObject.SetActive(false);
		GetComponent<Rigidbody2D>().gravityScale = startingGravityScale;
		if (!_isReturning) returnFromBoost = true;
		if (CurrentState == State.SwipePower) {
			CurrentState = State.Jump;
			jumpState = JumpState.OnAir;
			DestroyClones();
		}
		// Each finished boost uses one golden cup refill to fill the heart. For example, with 2
		// refills the first two boosts are each followed by a full heart.
		if (heartRefill > 0) {
			heartRefill--;
			HUD.Instance.itemIcons.UpdateNumber(Pickup.EPICKUP.GOLDENCUP, heartRefill);
			HeartLevel += 1;
			if (heartRefill <= 0)
				HUD.Instance.itemIcons.StopItemFlash(Pickup.EPICKUP.GOLDENCUP);
		}
	}

	private void DestroyClones() {
		if (starsOnJump != null) {
			starsOnJump.GetComponent<ParticleSystem>().Stop();
			starsOnJump.transform.parent = null;
		}
		foreach (GameObject g in clones) {
			Destroy(g);
        }
    }

    /// <summary>
    /// Public. It restores the Jump state unless the player is dead, in a MegaJump or switching
    /// down, and it allows power runs again.
    /// </summary>
    public void OnBoostEnd() {
        if (CurrentState != State.Death && CurrentState != State.MegaJump && CurrentState != State.SwitchingDown) {
            jumpState = JumpState.OnAir;
            CurrentState = State.Jump;
        }
        canUsePowerRun = true;
    }

	/// <summary>
	/// Moves only x, and does nothing during layer transitions.
	/// </summary>
	private void UpdateBoostReturn(float x) {
		if (CurrentState != State.MegaJump && CurrentState != State.DiveToLandOfDead && CurrentState != State.SwitchingDown)
        {
            transform.position = new Vector3(x, transform.position.y, transform.position.z);
		}
	}

	/// <summary>
	/// Tweens back over 1 s to the starting viewport x, converted to world space now. It first
	/// cancels any other tween on the player.
	/// </summary>
	private void StartBoostReturn() {
		float endX = Camera.main.ViewportToWorldPoint(startingPosition).x;
		_isReturning = true;
		LeanTween.cancel(gameObject);
		LeanTween.value(gameObject, UpdateBoostReturn, transform.position.x, endX, 1f).setOnComplete(ReturnComplete);
		returnFromBoost = false;
	}
	private void ReturnComplete() {
		_isReturning = false;
	}
	private bool _isReturning = false;

	/// <summary>
	/// Works only on a "Platform Upper" with the feet touching. It pushes the player down and
	/// switches off the feet collider after 0.1 s so the player drops through.
	/// </summary>
	private bool SwitchToLowerPlatform() {
		if (CurrPlatform == null)
			Debug.Log("SWITCH TO LOWER FAILED");
		if (CurrPlatform != null && CurrPlatform.tag == "Platform Upper" && feet.isColliding)
		{
			GetComponent<Rigidbody2D>().AddForce(Vector3.down * switchDownForce);
			ToggleColliders(false, TimeBeforeAfterImage);
			GameManager.Instance.OnPlayerSwitchToLowerPlatforms();
			return true;
		}
		return false;
    }

    /// <summary>
    /// Horizontal and vertical movement are measured separately. A right swipe is always reported,
    /// but boosts only if the timing allows and either cheat mode is on or boost is enabled with a
    /// full heart, no power run and no sword. Left and upward swipes do nothing.
    /// </summary>
    private bool ProcessSwipe(Vector3 endPos) {
		if (touchStarted) {
			float xMov = (new Vector3(endPos.x, 0, 0) - new Vector3(startTouchPos.x, 0, 0)).magnitude;
			float yMov = (new Vector3(0, endPos.y, 0) - new Vector3(0, startTouchPos.y, 0)).magnitude;
			if (xMov >= Screen.width * minSwipeDistX) {
				float swipeX = Mathf.Sign(endPos.x - startTouchPos.x);
				if (swipeX > 0) // Right
				{
					GameManager.Instance.OnPlayerSwipeHorizontal();
					if (isBoostTimingOk &&
					    (GameManager.Instance.cheatMode ||
					     (BoostEnabled && HeartLevel >= 1f && !isPowerRunActive && !_hasSword))) {
						numDash++;
						Boost();
						return true;
					}
				}
			}
			
			// Still checked after a right swipe that did not boost, so a diagonal swipe can drop a
			// layer. Returns true only when an action happened, so the caller ends the touch.
			if (yMov >= Screen.height * minSwipeDistY) {
				float swipeY = Mathf.Sign(endPos.y - startTouchPos.y);
				if (swipeY < 0) // Bottom
				{
					if (SwitchToLowerPlatform()) {
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The first jump needs Run with jumpState None. The second works from Jump in any jumpState.
	/// Nothing happens from DoubleJump, so at most two jumps are possible.
	/// </summary>
	private void ProcessTap() {
		if (JumpEnabled && jumpState == JumpState.None &&
		    CurrentState == State.Run) // first jump
        {
			CurrentState = State.Jump;
			jumpState = JumpState.Starting;
			Jump();
			GetComponent<Rigidbody2D>().drag = 0;
		}
		else if (JumpEnabled && CurrentState == State.Jump) {
			CurrentState = State.DoubleJump;
			jumpState = JumpState.Starting;
			Jump();
			GetComponent<Rigidbody2D>().drag = 0;
		}
	}

	/// <summary>
	/// With the mouse there are no touches, so a press held past maxTapTime counts even while still
	/// held. With touch it needs release or 4 × maxTapTime. For example, at 0.02 a touch held 0.05
	/// s is not yet a tap, but at 0.081 s it is.
	/// </summary>
	private bool IsTap(Vector3 endPos) {
		bool ended = false;
		if (Input.touches.Length > 0) {
			ended = Input.GetTouch(0).phase == TouchPhase.Ended || (Time.time - touchStartTime) > maxTapTime * 4;
		}
		else {
			ended = true;
		}

		bool ret = (touchStarted && (Time.time - touchStartTime) > maxTapTime && ended);
		return ret;
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        if (CurrentState == State.Death)
            return;
        
        Obstacle obstacle = other.gameObject.GetComponent<Obstacle>();
        if (obstacle != null) {
            OnObstacleCollision(obstacle);
        }

    }

	private bool _hasSword = false;
	/// <summary>
	/// Checks run in this order: cheat mode destroys the obstacle; a boost into the dead portal
	/// dives; boost, giant, sword, power run, a shield against a deadly obstacle, or less than 0.25
	/// s after a boost breaks it; otherwise a deadly obstacle kills and any other trips.
	/// </summary>
	private void OnObstacleCollision(Obstacle obstacle) {
		if (CurrentState == State.Death || CurrentState == State.MegaJump)
			return;
		if (GameManager.Instance.cheatMode) {
			numDestroy++;
			obstacle.GetComponent<Exploder>().Explode();
			obstacle.DestroyObstacle();
        } else if (obstacle.tag == "Portal Dead" && CurrentState == State.SwipePower)
        {
            // The portal colliders are turned off so it cannot trigger a second time.
            Component[] cols = obstacle.GetComponentsInChildren<Collider2D>();
            foreach (Collider2D c in cols)
                c.enabled = false;
			DiveToLandOfDead();
        }
		else if ((CurrentState == State.SwipePower ||isGiantPowerActive || _hasSword || isPowerRunActive || ((obstacle.isDeadly && shieldLevel > 0) || (Time.time - _lastSwipePower < 0.25f)))) {
			numDestroy++;
            if (!AudioManager.Instance.muteSfx)
                AudioManager.Instance.breakObject.Play();
			PlayFxDestroyObstacle(obstacle.transform);
			Transform tr = obstacle.transform.parent;
			obstacle.GetComponent<Exploder>().Explode();
			// A shield level is used only when boost, giant power and power run are all off,
			// including breaks caused by the sword or the post-boost window.
			if (CurrentState != State.SwipePower && !isGiantPowerActive && !isPowerRunActive && shieldLevel > 0) {
				shieldLevel--;
				if (shieldLevel == 0) {
					// When the last level is used, the shield's distance is added, and the shield
					// is moved under the obstacle's parent and exploded there.
					distanceWithShield += GameManager.Instance.Distance - startDistanceShield;
					currentShield.parent = tr;
					HUD.Instance.itemIcons.StopItemFlash(Pickup.EPICKUP.SHIELD1);
					currentShield.GetComponent<Exploder>().Explode();
					currentShield = null;
				}
				else
					HUD.Instance.itemIcons.UpdateNumber(Pickup.EPICKUP.SHIELD1, shieldLevel);
			}
		}
		else if (obstacle.isDeadly) {
			if (!AudioManager.Instance.muteSfx)
                AudioManager.Instance.bumpOnObject.Play();
			FlurryImpl.instance.LogEvent("DeathBy", obstacle.name);
			Die();
			Debug.Log("player gameover");
		}
		else {
			Trip(obstacle.GetComponent<Collider2D>());
			obstacle.OnTrip();
		}
	}

	/// <summary>
	/// Disables the obstacle's collider so it cannot trip the player twice. OnTripEnded follows
	/// after 0.4 s.
	/// </summary>
	private void Trip(Collider2D other) {
		CurrentState = State.Trip;
		other.enabled = false;
		animator.Play("trip");
		Invoke("OnTripEnded", 0.4f);
		GameManager.Instance.OnPlayerTrip();
    }

    private void UpdateGravity(float value)
    {
		GetComponent<Rigidbody2D>().gravityScale = value;
	}

    /// <summary>
    /// Acts only if the player is still in Trip. EndingTrip lasts until UpdateSwitchingDownState
    /// sees the feet on a bottom platform.
    /// </summary>
    private void OnTripEnded() {
		if (CurrentState == State.Trip) {
			CurrentState = State.EndingTrip;
			if (feet.isColliding)
				animator.Play("run");
		}
	}

	public void OnCaughtByWomen() {
		Die(State.CaughtByWomen);
	}

	/// <summary>
	/// Cancels every LeanTween tween, not just the player's. It spawns the death effect 1 unit to
	/// the left and tells GameManager whether the player was caught. Shield levels and refills are
	/// lost.
	/// </summary>
	private void Die(State s = State.Death) {
		ClearProps();
		_hasDied = true;
		LeanTween.cancelAll();
		animator.GetBehaviour<RunBehaviour>().ToggleRunClouds(false);
		animator.StopPlayback();
        GameObject go = CFX_SpawnSystem.GetNextObject(fxDeath);
        go.transform.position = new Vector3(transform.position.x - 1f, transform.position.y, transform.position.z);
        DestroyShield();
		if (s == State.Death)
			animator.Play("die");
        else
			animator.Play("die women");
		CurrentState = s;
		GameManager.Instance.OnPlayerDeath(s == State.CaughtByWomen);
		HUD.Instance.itemIcons.ClearItemIcons();
		shieldLevel = 0;
		heartRefill = 0;
    }

    /// <summary>
    /// Adds the shield's distance before destroying it. shieldLevel itself is left for the caller
    /// to reset.
    /// </summary>
    private void DestroyShield()
    {
        if (currentShield != null)
        {
            distanceWithShield += GameManager.Instance.Distance - startDistanceShield;
            Destroy(currentShield.gameObject);
        }
    }

    /// <summary>
    /// SwitchingDown, or EndingTrip with the feet touching, ends only on a platform tagged
    /// "Platform Bottom".
    /// </summary>
    private void UpdateSwitchingDownState()
    {
        if (CurrentState == State.SwitchingDown ||
            (CurrentState == State.EndingTrip && feet.isColliding)) {
            if (CurrPlatform != null && CurrPlatform.tag == "Platform Bottom") {
                CurrentState = State.Run;
				string anim = isPowerRunActive ? "power_run" : "run";
				animator.Play(anim);
                if (IsOnClouds) 
					GameManager.Instance.OnPlayerFallFromCloudsEnd();
                IsOnClouds = false;
            }
        }
	}

	/// <summary>
	/// On landing from OnAir or Glide it returns to Run with the matching animation, and starts a
	/// pending boost return unless one is already running.
	/// </summary>
	private void UpdateJumpState() {
		if (jumpState == JumpState.Starting && !feet.isColliding) {
			jumpState = JumpState.OnAir;
		}
		else if (jumpState == JumpState.OnAir || jumpState == JumpState.Glide) {
			if (feet.isColliding) {
				jumpState = JumpState.None;
				CurrentState = State.Run;
				string anim = isPowerRunActive ? "power_run" : "run";
				animator.Play(anim);
				if (returnFromBoost && !_isReturning)
					StartBoostReturn();
				GameManager.Instance.OnPlayerJumpEnd();
			}
		}
	}


	/// <summary>
	/// Thise method is called be the MegaJumpManager script
	/// it cancel the effect of the megajump
	/// </summary>
	public void OnEndMegaJump(bool isOnClouds) {
		ToggleColliders(true);
		transform.eulerAngles = Vector3.zero;
		hammer.gameObject.SetActive(false);
		GetComponent<Collider2D>().enabled = true;
		GetComponent<Rigidbody2D>().gravityScale = startingGravityScale;
		// Clearing stale platform contacts makes landing detection start fresh after the colliders
		// come back.
		feet.ClearPlatformsColliding();
		feet.GetComponent<Collider2D>().enabled = true;
		IsOnClouds = isOnClouds;
		animator.Play("fall_cycle");
		CurrentState = State.Jump;
		jumpState = JumpState.None;
		// The women group moves to the middle only when the MegaJump did not land on the clouds.
		if (!isOnClouds)
			GameManager.Instance.womenGroup.GoToMiddle();
		DestroyClones();
	}

	private void ClearProps() {
		DestroyClones();
        swordHand.gameObject.SetActive(false);
		swipePowerEffect.gameObject.SetActive(false);
		hammer.gameObject.SetActive(false);
	}

	/// <summary>
	/// Switches off collisions and gravity and lets GameManager run the DiveToDeadTime (1 s)
	/// transition. After 1 s the colliders return and OnEndDiveToLandOfDead starts the run. Double
	/// mugs are forced while below.
	/// </summary>
	private void DiveToLandOfDead() {
		ClearProps();
		animator.GetBehaviour<RunBehaviour>().ToggleRunClouds(false);
		numGoDownLevel++;
		CurrentLevel = Level.Dead;
		GetComponent<Collider2D>().enabled = false;
		GetComponent<Rigidbody2D>().gravityScale = 0;
		GetComponent<Rigidbody2D>().velocity = Vector3.zero;
		feet.GetComponent<Collider2D>().enabled = false;
		CurrentState = State.DiveToLandOfDead;
		GameManager.Instance.OnPlayerDiveToLandOfDead(DiveToDeadTime);

		animator.Play("fall_cycle");
        // aux
        Invoke("EnableCollider", DiveToDeadTime);
        Invoke("OnEndDiveToLandOfDead", DiveToDeadTime);

		ToggleSuperMugCounter(true);
		FlurryImpl.instance.LogEvent("Switch Layer", "Bottom");
	}

    private void EnableCollider()
    {
        GetComponent<Collider2D>().enabled = true;
    }

    private void OnEndDiveToLandOfDead() {
		GetComponent<Collider2D>().enabled = true;
		GetComponent<Rigidbody2D>().gravityScale = startingGravityScale;
		feet.ClearPlatformsColliding();
		feet.GetComponent<Collider2D>().enabled = true;
		StartRunning();
		// Reports the dive's end and moves the women group only if the level is still Dead when
		// the timer fires.
		if (CurrentLevel == Level.Dead) {
			GameManager.Instance.womenGroup.GoToBottom();
			GameManager.Instance.OnPlayerDiveToLandOfDeadEnd();
		}
	}

	private void ToggleColliders(bool val, float delay = 0f) {
		feet.ToggleFeetCollider(val, delay);
    }

    /// <summary>
    /// Finds the child of either cloud layer nearest the target x (player x + DistCloudInMegaJump)
    /// and shifts both layers by the same amount, so that cloud sits exactly at the target. For
    /// example, with the target at 2 and the nearest cloud at 2.7, both layers move by -0.7. It
    /// reads child 0 of cloudsLayer, which PrepareAsgardClouds makes sure exists.
    /// </summary>
    private void AdjustClouds() {
		Transform goClouds = GameManager.Instance.cloudsLayer.transform;
		Transform goCloudsUpper = GameManager.Instance.cloudsLayerUpper.transform;

		float posPlayerX = transform.position.x + DistCloudInMegaJump;
		Vector3 minPos = goClouds.GetChild(0).transform.position;
		Vector3 auxPos;
		float minDif = Mathf.Abs(minPos.x - posPlayerX);
		float auxDif;
		for (int i = 1; i < goClouds.childCount; i++) {
			auxPos = goClouds.GetChild(i).transform.position;
			auxDif = Mathf.Abs(auxPos.x - posPlayerX);
			if (auxDif < minDif) {
				minDif = auxDif;
				minPos = auxPos;
			}
		}
		for (int i = 0; i < goCloudsUpper.childCount; i++) {
			auxPos = goCloudsUpper.GetChild(i).transform.position;
			auxDif = Mathf.Abs(auxPos.x - posPlayerX);
			if (auxDif < minDif) {
				minDif = auxDif;
				minPos = auxPos;
			}
		}
		float dif = minPos.x - posPlayerX;
		auxPos = GameManager.Instance.cloudsLayer.transform.position;
		auxPos.x -= dif;
		GameManager.Instance.cloudsLayer.transform.position = auxPos;
		auxPos = GameManager.Instance.cloudsLayerUpper.transform.position;
		auxPos.x -= dif;
		GameManager.Instance.cloudsLayerUpper.transform.position = auxPos;
	}

	private void PrepareAsgardClouds() {
		Transform goClouds = GameManager.Instance.cloudsLayer.transform;
		if (goClouds.childCount > 0)
			AdjustClouds();
	}

	/// <summary>
	/// The end point is 3 units straight above the player; only the clouds move to line up under
	/// it.
	/// </summary>
	private Vector3 GetCloudPosition() {
		PrepareAsgardClouds();
		return new Vector3(transform.position.x, transform.position.y + 3f, transform.position.z);
	}

	/// <summary>
	/// this is called when the viking cut the branch
	/// </summary>
	private void MegaJump() {
		
		ClearProps();
		animator.GetBehaviour<RunBehaviour>().ToggleRunClouds(false);
		GameManager.Instance.cloudsLayer.transform.localPosition = GameManager.Instance.cloudsLayerDefPos;
		GameManager.Instance.cloudsLayerUpper.transform.localPosition = GameManager.Instance.cloudsLayerUpperDefPos;
		ToggleColliders(false);
		hammer.gameObject.SetActive(true);
		GetComponent<Collider2D>().enabled = false;
		GetComponent<Rigidbody2D>().gravityScale = 0f;
		GetComponent<Rigidbody2D>().velocity = Vector3.zero;
		feet.GetComponent<Collider2D>().enabled = false;
		jumpState = JumpState.None;
		CurrentState = State.MegaJump; 
		animator.Play("lovepower");

		transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 20);
		Vector3 endPos = GetCloudPosition();
		LeanTween.value(gameObject, UpdatePosition, transform.position, endPos, MegaJumpTime).setEase(LeanTweenType.easeOutQuad);

		StartAfterImage(new Vector3(0.3f,0.3f,0f));
	}

    private GameObject[] clones;
    private float _localStartY;

	/// <summary>
	/// The level is set after MegaJump, and the normal mug count returns.
	/// </summary>
	private void JumpOutOfDead() {
		MegaJump();
		GameManager.Instance.OnPlayerJumpBackFromDead(MegaJumpTime);
		CurrentLevel = Level.Village;

		ToggleSuperMugCounter(false);
		FlurryImpl.instance.LogEvent("Switch Layer", "Middle");
	}

	/// <summary>
	/// GameManager is told before MegaJump runs, which is the reverse of the order in
	/// JumpOutOfDead.
	/// </summary>
	private void JumpToClouds() {
		animator.GetBehaviour<RunBehaviour>().ToggleRunClouds(false);
		numGoUpLevel++;
		GameManager.Instance.OnPlayerJumpToClouds(MegaJumpTime);
		MegaJump();
		CurrentLevel = Level.Asgard;

		ToggleSuperMugCounter(true);
		FlurryImpl.instance.LogEvent("Switch Layer", "Upper");
	}

	/// <summary>
	/// Tweens to the starting viewport position with easeInCirc and stays in SwitchingDown until
	/// UpdateSwitchingDownState sees a bottom platform.
	/// </summary>
	private void FallFromClouds() {
		ClearProps();
		animator.GetBehaviour<RunBehaviour>().ToggleRunClouds(false);
		feet.ClearPlatformsColliding();
		animator.Play("fall_cycle");
		CurrentState = State.SwitchingDown;
		jumpState = JumpState.None;
		float verticalOffset = startingPosition.y;
		// Adding 1 in viewport space aims one full screen height higher.
		if (isGiantPowerActive) verticalOffset += 1;
		Vector3 endPos = Camera.main.ViewportToWorldPoint(new Vector3(startingPosition.x, verticalOffset, Camera.main.nearClipPlane));
		LeanTween.value(gameObject, UpdatePosition, transform.position, endPos, MegaJumpTime).setEase(LeanTweenType.easeInCirc);
		GameManager.Instance.OnPlayerFallFromClouds();
		CurrentLevel = Level.Village;

		ToggleSuperMugCounter(false);
		FlurryImpl.instance.LogEvent("Switch Layer", "Middle");
	}

	private void UpdatePosition(Vector3 pos) {
		transform.position = new Vector3(pos.x, pos.y, transform.position.z);
	}

	/// <summary>
	/// A press held while falling in Jump or DoubleJump glides. Releasing ends the glide and
	/// resumes the jump animation at 90%. A swipe is checked before a tap, and either one ends the
	/// touch so a press acts only once.
	/// </summary>
	private void ProcessInput() {
		if (CurrentState == State.Death)
			return;

		if (GetComponent<Rigidbody2D>().velocity.y < 0) {
			if (CurrentState == State.Jump || CurrentState == State.DoubleJump) {
				if (jumpState == JumpState.OnAir || jumpState == JumpState.Glide) {
					if (Input.GetMouseButton(0) && !feet.isColliding) {
						Glide();
					}
				}
			}
		}

		if (Input.GetMouseButtonDown(0)) {
			startTouchPos = Input.mousePosition;
			touchStartTime = Time.time;
			touchStarted = true;
		}
        else if (Input.GetMouseButtonUp(0)){
			if (CurrentState == State.Jump || CurrentState == State.DoubleJump) {
				if (jumpState == JumpState.Glide) {
					animator.Play("jump", -1, 0.9f);
					jumpState = JumpState.OnAir;
				}
			}
		}

		bool swiped = ProcessSwipe(Input.mousePosition);
		if (swiped) {
			touchStarted = false;
		}
		else if (IsTap(Input.mousePosition)) {
			ProcessTap();
			touchStarted = false;
		}
	}

	public bool IsOnAir() {
		return !feet.isColliding;
	}

	/// <summary>
	/// The order matters. State updates come before input, and the cloud-fall check comes before
	/// the off-screen check so that falling from the clouds is not treated as death.
	/// </summary>
	void Update() {
		if (CurrentState == State.Death)
			return;

		AudioManager.Instance.OnVikingRun(CurrentState == State.Run);

		if (CurrentState == State.Idle || CurrentState == State.Death || CurrentState == State.CaughtByWomen)
			return;

		UpdateSwitchingDownState();
		UpdateJumpState();
		GetComponent<Rigidbody2D>().drag = 0;
		int currDist = (int)GameManager.Instance.Distance;
		// These values keep updating while the matching count is zero, so each one holds the
		// distance reached before the first pickup of its kind.
		if (NumMugs == 0) distNoMug = currDist;
        if (NumHearts == 0) distNoHeart = currDist;
        if (numPickedShield == 0) distNoShield = currDist;
        
        HandleKeyboardInput();
        // Input is skipped during a boost or sword and while the pointer is over the pause or skip
        // button. A paused game still takes input during the tutorial.
        if (CurrentState != State.SwipePower && !_hasSword && !HUD.Instance.IsMouseOverPause() && !HUD.Instance.IsMouseOverSkip()) {
			if (!GameManager.Instance.IsPaused ||
			    (TutorialManager.Instance.isOnTutorial && !HUD.Instance.IsMouseOverSkip())) {
				ProcessInput();
			}
		}

		bool fellFromClouds = false;
		if (IsOnClouds && CurrentState != State.SwitchingDown) {
			if (feet.transform.position.y < GameManager.Instance.cloudsLayer.transform.position.y) {
				FallFromClouds();
				fellFromClouds = true;
			}
		}

		// Below the bottom of the viewport: cheat mode puts the player back at the start position;
		// otherwise the player dies once, with a water splash at y -4.5 when in the village. The
		// women's catch point is set 3 units ahead.
		if (!fellFromClouds && Camera.main.WorldToViewportPoint(transform.position).y < 0 &&
		    CurrentState != State.SwitchingDown && !IsOnClouds) {
			if (GameManager.Instance.cheatMode) {
				Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(startingPosition.x, startingPosition.y, Camera.main.nearClipPlane));
				transform.position = new Vector3(pos.x, pos.y, transform.position.z);
			}
			else if (!_hasDied) {
				if (CurrentLevel == Level.Village) {
					FlurryImpl.instance.LogEvent("DeathBy", "Fall in Water");
					numFallWater++;
					GameObject go = CFX_SpawnSystem.GetNextObject(fxWaterSplash);
					go.transform.position = new Vector3(transform.position.x,-4.5f,transform.position.z);
					if (!AudioManager.Instance.muteSfx)
						AudioManager.Instance.waterSplash.Play();
				}
				GameManager.Instance.womenGroup.caughtPosition = transform.position.x + 3f;
				Die();
			}
		}
		UpdateScale();
	}

	void HandleKeyboardInput() {
		// The layer-change keys work only after 3 s of real time and a distance above 5.
		if (Time.realtimeSinceStartup > 3f && GameManager.Instance.Distance > 5f) {
			if (Input.GetKeyDown(KeyCode.G)) {
				JumpToClouds();
			}
			if (Input.GetKeyDown(KeyCode.K)) // cut the scythe
            {
				DiveToLandOfDead();
			}
			if (Input.GetKeyDown(KeyCode.H)) // cut the hammer
            {
				JumpOutOfDead();
			}
		}

		if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.UpArrow)) {
			ProcessTap();
		}

		if (Input.GetKey(KeyCode.Space)) // For glide
        {
            if (GetComponent<Rigidbody2D>().velocity.y < 0)
            {
                if (CurrentState == State.Jump || CurrentState == State.DoubleJump)
                {
                    if (jumpState == JumpState.OnAir || jumpState == JumpState.Glide)
                    {
                        Glide();
                    }
                }
            }
		}
		if (Input.GetKeyDown(KeyCode.DownArrow)) // For switch to down layer
        {
			SwitchToLowerPlatform();
		}

        if (Input.GetKeyDown(KeyCode.RightArrow)) // For swipe power
        {
            // Simulates a right swipe from the origin to just past the threshold. For example, at
            // 1080 px width and 0.1, the end x is 109 and the movement of 109 passes the 108
            // limit.
            startTouchPos = Vector2.zero;
            touchStarted = true;
            ProcessSwipe(new Vector3(Screen.width * minSwipeDistX + 1, 0f,0f));
            touchStarted = false;
        }
	}

	public bool HasShield() {
		return (currentShield != null);
	}

	private float startDistanceShield = 0f;

	/// <summary>
	/// Revives the player at the stored height, returns to Idle and then Run, and applies stored
	/// power-ups again. From the land of the dead it jumps out with box colliders off for 0.2 s;
	/// otherwise a 2 s boost carries the player forward. The heart is set full last, after Boost
	/// has zeroed it.
	/// </summary>
	public void ContinueRun() {
		ClearProps();
		Vector3 pos = transform.localPosition;
		pos.y = _localStartY;
		transform.localPosition = pos;
		GetComponent<Rigidbody2D>().isKinematic = false;
		CurrentState = State.Idle;
		_hasDied = false;
		StartRunning();
		CheckActivePowerUps();
		if (CurrentLevel == Level.Dead){
			JumpOutOfDead();
			StartCoroutine(DisableColliders(0.2f));
		}
		else{
			Boost(2f);
		}
		heartLevel = 1f;
	}

    /// <summary>
    /// Remembers each box collider's enabled flag and restores that flag after the delay, so
    /// colliders that were already off stay off.
    /// </summary>
    IEnumerator DisableColliders(float time)
    {
        BoxCollider2D[] bc = GetComponentsInChildren<BoxCollider2D>();
        Dictionary<BoxCollider2D, bool> d = new Dictionary<BoxCollider2D, bool>();
        foreach (BoxCollider2D b in bc)
        {
            d.Add(b, b.enabled);
            b.enabled = false;
        }
        yield return new WaitForSeconds(time);
        foreach (KeyValuePair<BoxCollider2D, bool> kv in d)
        {
            kv.Key.enabled = kv.Value;
        }
    }

	void CheckActivePowerUps() {
		// "activeShield" holds a stored shield level, with -1 meaning none. It is applied as a
		// store pickup and then cleared.
		int active = PlayerPrefs.GetInt("activeShield", -1);
		if (active != -1) {
			OnPickupShield(shieldPrefabs[active - 1], active, true);
			PlayerPrefs.SetInt("activeShield", -1);
		}
		if (odinHelmetActive) {
			OnPickupHelmet(ItemManager.Instance.trophies[3].prefab, true);
		}
		if (goldenCupActive) {
			OnPickupGoldenCup(ItemManager.Instance.trophies[2].prefab, true);
		}
	}

	#endregion

}

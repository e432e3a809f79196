/*
 * Runs one play session by loading three levels (upper, mid, lower) as prefabs named in
 * PlayerPrefs and switching which of their layers scroll and spawn blocks as the player moves
 * between them. Player callbacks such as jumping to the clouds, diving to the dead level or
 * falling back turn the layers' addBlocks flags on and off, start the BigJump or BigDive scroll on
 * every layer, and use Invoke to run a matching End handler once the move is over. Update adds to
 * a distance counter from whichever layer distanceReferenceLayer points at, and each transition
 * points it at the new level's layer. That distance raises the game speed, places alternate
 * platforms and unlocks cards. Start must call InstantiateLevels before anything reads the level
 * layers, because it replaces the layer fields set in the inspector.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameManager : MonoBehaviour 
{
	/// <summary>
	/// Set in the constructor, so other scripts can use it before any Awake runs; the most recently
	/// constructed instance wins.
	/// </summary>
	public static GameManager Instance{get; private set;}
	public Player.ESKELETON playerGender{get;set;}
	public bool IsPaused{get; private set;}

	public float FakeSpeed;//this is for the complicated issue with Level to morphis in Dead_2
	public bool cheatMode;
	public bool goToMenuOnRestart = false;
	/// <summary>
	/// True for the whole of ContinueRunAux, from its start until platform spacing is restored.
	/// </summary>
	public bool isRecovering = false;

	public MugCounter mugCounter;
	/// <summary>
	/// Read in Start after the levels are instantiated, so these are the local positions of the
	/// loaded cloud layers.
	/// </summary>
	public Vector3 cloudsLayerDefPos{get; private set;} 
	public Vector3 cloudsLayerUpperDefPos{get; private set;} 

	public GameObject ambientParticles;
	public GameObject obstacleExplosion;
	public GameObject thunderbolt;
	public GameObject playerStarsOnJump;//the stars that run over the player when he jumps
	public GameObject runcloud;
	public WomenGroup womenGroup;
	public Player player;
	public Transform scrollingLayers;
	public PlatformLayer cloudsLayer;
	/// <summary>
	/// Step added to the alternate-platform threshold each time a Dragon Block is destroyed. With
	/// 300, a threshold of 600 becomes 900, counted from the old threshold and not from the current
	/// distance.
	/// </summary>
	public int distanceToAppearAlternatePlatform = 300;
	public RandomLayer cloudsLayerUpper;
	public RandomLayer upperPlatformsLayer;
	public RandomLayer upperDeadPlatformsLayer;
	public RandomLayer nearLayer;
	public PlatformLayer bottomPlatformsLayer;
	public PlatformLayer bottomDeadPlatformsLayer;
	public ScrollingBlock diveToDeadBlock;
	public ScrollingLayer distanceReferenceLayer;
	public ScrollingBlock fallFromCloudsBlock;
	public ScrollingBlock cloudsBlock;

	public Level upperLevel;
	public Level midLevel;
	public Level lowerLevel;

	/// <summary>
	/// Added each second to both cloud layers' minimum and maximum block spacing while the player
	/// is on the clouds.
	/// </summary>
	public float updateCloudDistanceDelta;

	/// <summary>
	/// Distance at which Update places the next alternate platform; compared with Distance, which
	/// is in the same units.
	/// </summary>
	private int distanceToNextAlternatePlatform;
	private float fixedDeltaTime;
	private float cloudJumpTime;
	/// <summary>
	/// Set by StartAlternatePlatform and cleared only when a Dragon Block is destroyed, so only one
	/// alternate platform is pending at a time.
	/// </summary>
	private bool isAlternatePlatformActive = false;
	TutorialManager tutorialManager;

	/// <summary>
	/// Cloud spacing saved before widening starts, so GrowCloudDistance(false) and
	/// OnPlayerFallFromClouds can restore it.
	/// </summary>
	float cloudsLayerMinSpaceBlocks;
	float cloudsLayerMaxSpaceBlocks; 
	float cloudsLayerUpperMinSpaceBlocks;
	float cloudsLayerUpperMaxSpaceBlocks;

	/// <summary>
	/// Speed ramp: the first step comes at distance 200, then every 100 after that, and each step
	/// passes 0.5 to every layer's SetNewSpeed.
	/// </summary>
	float nextSpeedUpdate;
	float speedStep;
	float speedIncrease;
  	/// <summary>
  	/// Distance gained this frame divided by Time.deltaTime, worked out in Update.
  	/// </summary>
  	public float currScrollSpeed{get; private set;}
	
	float distance = 0;
	public float Distance{get{return distance;}}

	public GameManager()
	{
		Instance = this;
	}

	void Awake()
	{
		// Turns vsync off so that targetFrameRate takes effect.
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 60;
		tutorialManager = GetComponent<TutorialManager>();
		// Cached before any Pause call changes it, so Pause always scales from the original
		// physics step.
		fixedDeltaTime = Time.fixedDeltaTime;
		nextSpeedUpdate = 200.0f;
		speedStep = 100.0f;
		speedIncrease = 0.5f;
	}

	void Start()
	{	
		// Has to run first: it assigns cloudsLayer, cloudsLayerUpper and the other level layers
		// that the following lines read.
		InstantiateLevels();
		distance = 0;
		cloudsLayerDefPos = cloudsLayer.transform.localPosition;
		cloudsLayerUpperDefPos = cloudsLayerUpper.transform.localPosition;
		// The layers stay still for three scaled seconds, while the countdown started at the end
		// of Start runs.
		Invoke("StartScrolling", 3.0f);

		// Children are looked up by exact name; Transform.Find returns null for a missing name,
		// and the GetComponent call then throws.
		deadLevelParent = bottomDeadPlatformsLayer.transform.parent;
		deadNearLayer = deadLevelParent.Find("Near Layer").gameObject.GetComponent<RepeatLayer>();
		deadBgLayer = deadLevelParent.Find("Background Layer").gameObject.GetComponent<RepeatLayer>();
		deadBgLayer2 = deadLevelParent.Find("Background 2 Layer").gameObject.GetComponent<RepeatLayer>();
		deadFog = deadLevelParent.Find("Fog Layer").gameObject;

		midLevelAlternatePlatform = midLevel.GetAlternatePlatform().GetComponent<PlatformBlock>();
		lowerLevelAlternatePlatform = lowerLevel.GetAlternatePlatform().GetComponent<PlatformBlock>();
		// The first alternate platform comes at the mid level's interval, counted from distance
		// zero.
		distanceToNextAlternatePlatform = midLevel.distanceToAppearAlternatePlatform;		

		cloudsLayer.ClearBlocks(0.0f);
		cloudsLayer.addBlocks = true;
		cloudsLayerUpper.ClearBlocks(0.0f);
		cloudsLayerUpper.addBlocks = true;

		// Baseline spacing is taken here, before OnUpdateCloudsDistance can have widened it.
		cloudsLayerMinSpaceBlocks = cloudsLayer.minSpaceBetweenBlocks;
		cloudsLayerMaxSpaceBlocks = cloudsLayer.maxSpaceBetweenBlocks; 
		cloudsLayerUpperMinSpaceBlocks = cloudsLayerUpper.minSpaceBetweenBlocks;
		cloudsLayerUpperMaxSpaceBlocks = cloudsLayerUpper.maxSpaceBetweenBlocks;
		ActivateClouds();

		// Two seconds in, the clouds are cleared and the upper and lower levels are hidden,
		// leaving only the mid level active.
		StartCoroutine(DisableUpperAndLowerLevels(2.0f));
		//turn off upper and lower levels

		HUD.Instance.StartCountdown(true);
	}

	public void StartGame()
	{
		PlayHorn();
		MissionManager.instance.StartMissions();
		if(MasterManager.instance != null) //in prison we have no MM
			MasterManager.instance.cardsManager.OptimizeUnlockList();
	}

	private void PlayHorn()
	{
	    if(!AudioManager.Instance.muteSfx)
			AudioManager.Instance.gameStartHorn.Play();

		// Women start two seconds after the horn, whether or not sound effects are muted.
		Invoke("StartWomen", 2.0f); //start women after end cut
	}


	private void StartWomen()
	{
		womenGroup.StartRunning();
		womenGroup.DisableKinematic();
	}

	IEnumerator DisableUpperAndLowerLevels(float time)
	{
		yield return new WaitForSeconds(time);

		DeactivateClouds();
		upperLevel.gameObject.SetActive(false);
		lowerLevel.gameObject.SetActive(false);
		player.StartRunClouds();
	}

	// Called by the pause button
	public void OnPauseClicked()
	{	
		// The menu is always toggled. Unpausing does not happen here: when paused, it starts the
		// resume countdown, whose end calls OnPauseCountdownFinished. A click during that
		// countdown only hides the menu.
		HUD.Instance.pauseMenu.Show(!IsPaused);

		if(!IsPaused) {
			Pause(true);
		}
		else if(!HUD.Instance.IsInPauseCountdown) {
			HUD.Instance.StartCountdown(false);
		}
	}

	// Called when then countdown to unpause finishes
	public void OnPauseCountdownFinished()
	{
		Pause (false);
	}

	// Does all the necessary stuff for pausing and unpausing
	public void Pause(bool paused, bool pauseSound = true)
	{
		IsPaused = paused;
		// The scale goes to 0.0001 instead of 0, so scaled timers crawl rather than stop. The
		// physics step shrinks in the same ratio; a cached 0.02 becomes 0.000002.
		Time.timeScale = paused ? 0.0001f : 1.0f;
		Time.fixedDeltaTime = fixedDeltaTime * Time.timeScale;
		// Play the pause/unpause sound
        if(pauseSound)
			AudioManager.Instance.PauseAudio(paused);
	}

	//Called by PlatformBlock
	public void OnPlatformBlockDestroyed(PlatformBlock block)
	{
		// Only Dragon Blocks matter here. Upper platforms resume spawning unless the player is on
		// the clouds, and the flag is cleared so Update can place the next alternate platform.
		if(block.tag == "Dragon Block") {
			if(player != null && !player.IsOnClouds) {
				upperPlatformsLayer.addBlocks = true;
				upperDeadPlatformsLayer.addBlocks = true;
			}

			distanceToNextAlternatePlatform += distanceToAppearAlternatePlatform;
			isAlternatePlatformActive = false;
		}
	}

	public void OnPlayerJump()
	{
		tutorialManager.OnPlayerJump();
	}

	public void OnPlayerJumpEnd()
	{
		// Tells the tutorial only about jumps that end on the upper platforms.
		if(player.IsStandingOnLayer(upperPlatformsLayer)) {
			tutorialManager.OnPlayerJumpToUpperPlatforms();
		}
	}

	public void OnPlayerGlide()
	{
		tutorialManager.OnPlayerGlide();
	}

	public void OnPlayerSwitchToLowerPlatforms()
	{
		tutorialManager.OnPlayerSwitchToLowerPlatforms();
	}

	public void OnPlayerDiveToLandOfDeadEnd()
	{
		// Runs when the dive ends: the mid level's platforms are cleared and the level is hidden.
		// Distance then counts from the lower level's bottom layer.
		bottomPlatformsLayer.ClearBlocks (0);
		upperPlatformsLayer.ClearBlocks (0);
		upperDeadPlatformsLayer.addBlocks = true;

		midLevel.gameObject.SetActive(false);

		distanceReferenceLayer = lowerLevel.GetBottomPlatformsLayer().GetComponent<ScrollingLayer>();

		womenGroup.SlowDown(5);
	}

	public void OnPlayerDiveToLandOfDead(float diveTime)
	{
		// Activates and scrolls the lower level before BigDive runs, so its layers are included in
		// the loop below.
		StartScrolling (lowerLevel);

		foreach(ScrollingLayer scrollingLayer in scrollingLayers.GetComponentsInChildren<ScrollingLayer>()) {
			scrollingLayer.BigDive(true, diveTime);
		}

		bottomPlatformsLayer.addBlocks = false;
		upperPlatformsLayer.addBlocks = false;
		bottomDeadPlatformsLayer.addBlocks = true;
		bottomDeadPlatformsLayer.AddBlock (diveToDeadBlock, true, 0);
		// The threshold restarts from the current distance: at 1234.7 it becomes 1234 plus the
		// lower level's interval.
		distanceToNextAlternatePlatform = (int)Distance + lowerLevel.distanceToAppearAlternatePlatform;
	}

	public void OnPlayerJumpToClouds(float jumpTime)
	{
		StartScrolling (upperLevel);
		// Stops any widening still running and restores the saved spacing before the new snapshot
		// below is taken.
		GrowCloudDistance (false);
		cloudJumpTime = jumpTime;

		foreach(ScrollingLayer scrollingLayer in scrollingLayers.GetComponentsInChildren<ScrollingLayer>()) {
			scrollingLayer.BigJump(true, jumpTime);
		}

		// The snapshot is taken after that restore, so later restores go back to these values.
		cloudsLayerMinSpaceBlocks = cloudsLayer.minSpaceBetweenBlocks;
		cloudsLayerMaxSpaceBlocks = cloudsLayer.maxSpaceBetweenBlocks; 
		cloudsLayerUpperMinSpaceBlocks = cloudsLayerUpper.minSpaceBetweenBlocks;
		cloudsLayerUpperMaxSpaceBlocks = cloudsLayerUpper.maxSpaceBetweenBlocks;

		// After jumpTime (scaled), OnPlayerJumpToCloudsEnd clears the mid level and starts
		// widening the cloud spacing.
		Invoke("OnPlayerJumpToCloudsEnd", jumpTime);

		ActivateClouds();
		
		bottomPlatformsLayer.addBlocks = false;
		upperPlatformsLayer.addBlocks = false;
		cloudsLayer.addBlocks = true;
		cloudsLayerUpper.addBlocks = true;
		// Two cloud blocks are queued right away, so there is ground to land on before normal
		// spawning catches up.
		cloudsLayer.AddBlock(cloudsBlock, true, 0);
		cloudsLayer.AddBlock(cloudsBlock, true, 0);
	}

	public void OnPlayerJumpBackFromDead(float jumpTime)
	{
		StartScrolling (midLevel);

		foreach(ScrollingLayer scrollingLayer in scrollingLayers.GetComponentsInChildren<ScrollingLayer>()) {
			scrollingLayer.BigDive(false, jumpTime);
		}

		bottomDeadPlatformsLayer.addBlocks = false;
		upperDeadPlatformsLayer.addBlocks = false;
		bottomPlatformsLayer.addBlocks = true;

		bottomPlatformsLayer.AddBlock (fallFromCloudsBlock, true, 0);

		womenGroup.GoToFarthestPosition();
		distanceToNextAlternatePlatform = (int)Distance + midLevel.distanceToAppearAlternatePlatform;

		// The lower level's blocks are cleared only after jumpTime, once the return jump has
		// finished.
		Invoke ("OnPlayerJumpBackFromDeadEnd", jumpTime);
	}

	private void OnPlayerJumpBackFromDeadEnd()
	{
		bottomDeadPlatformsLayer.ClearBlocks ();
		upperDeadPlatformsLayer.ClearBlocks ();

		upperPlatformsLayer.addBlocks = true;
		player.OnEndMegaJump (false);

		lowerLevel.gameObject.SetActive(false);
		
		// From here on, Distance counts from the mid level's bottom layer again.
		distanceReferenceLayer = midLevel.GetBottomPlatformsLayer().GetComponent<ScrollingLayer>();
		
		womenGroup.SlowDown(5);
	}

	private void OnPlayerJumpToCloudsEnd()
	{
		bottomPlatformsLayer.ClearBlocks (0);
		upperPlatformsLayer.ClearBlocks (0);
		cloudsLayerUpper.addBlocks = true;

		midLevel.gameObject.SetActive(false);
		player.OnEndMegaJump (true);

		// Distance is counted on the cloud layer while the player stays up there.
		distanceReferenceLayer = cloudsLayer.GetComponent<ScrollingLayer>();
		GrowCloudDistance (true);

		womenGroup.SlowDown(5);
	}


	private void GrowCloudDistance(bool val)
	{
		if(val) 
		{
			// Runs at once and then every second of scaled time. With a delta of 2 and spacing
			// 10–20, the calls at 0, 1 and 2 seconds leave it at 16–26.
			InvokeRepeating("OnUpdateCloudsDistance", 0.0f, 1.0f);
		}
		else
		{
			CancelInvoke("OnUpdateCloudsDistance"); 
			cloudsLayer.SetSpaceBetweenBlocks(cloudsLayerMinSpaceBlocks, cloudsLayerMaxSpaceBlocks);
			cloudsLayerUpper.SetSpaceBetweenBlocks(cloudsLayerUpperMinSpaceBlocks, cloudsLayerUpperMaxSpaceBlocks);
		}
	}

	private void OnUpdateCloudsDistance()
	{
		cloudsLayer.SetSpaceBetweenBlocks(cloudsLayer.minSpaceBetweenBlocks + updateCloudDistanceDelta , cloudsLayer.maxSpaceBetweenBlocks + updateCloudDistanceDelta);
		cloudsLayerUpper.SetSpaceBetweenBlocks(cloudsLayerUpper.minSpaceBetweenBlocks + updateCloudDistanceDelta , cloudsLayerUpper.maxSpaceBetweenBlocks + updateCloudDistanceDelta);
	}

	public void OnPlayerFallFromClouds()
	{
		StartScrolling (midLevel);

		// If the threshold was passed while on the clouds, where Update places no alternate
		// platforms, it is moved to the current distance plus the mid level's interval instead of
		// firing on landing.
		if((int)Distance >= distanceToNextAlternatePlatform) {
			distanceToNextAlternatePlatform = (int)Distance + midLevel.distanceToAppearAlternatePlatform;
		}

		foreach(ScrollingLayer scrollingLayer in scrollingLayers.GetComponentsInChildren<ScrollingLayer>()) {
			scrollingLayer.BigJump(false, cloudJumpTime);
		}

		cloudsLayer.SetSpaceBetweenBlocks(cloudsLayerMinSpaceBlocks, cloudsLayerMaxSpaceBlocks);
		cloudsLayerUpper.SetSpaceBetweenBlocks(cloudsLayerUpperMinSpaceBlocks, cloudsLayerUpperMaxSpaceBlocks);

		cloudsLayer.addBlocks = false;
		cloudsLayerUpper.addBlocks = false;
		bottomPlatformsLayer.addBlocks = true;

		// Gives the landing player a known block to fall onto.
		bottomPlatformsLayer.AddBlock (fallFromCloudsBlock, true, 0);

		womenGroup.GoToFarthestPosition ();
		womenGroup.SlowDown(10);
	}


	/// <summary>
	/// Public end of the fall, unlike the other transitions, which Invoke their own End handlers.
	/// </summary>
	public void OnPlayerFallFromCloudsEnd()
	{
		DeactivateClouds();
		upperPlatformsLayer.ClearBlocks(0);
		upperPlatformsLayer.addBlocks = true;

		upperLevel.gameObject.SetActive(false);
		
		distanceReferenceLayer = midLevel.GetBottomPlatformsLayer().GetComponent<ScrollingLayer>();
		
		womenGroup.GoToFarthestPosition();
		womenGroup.SlowDown(5);
	}

	// Called by the player when its trying to do a trip
	public void OnPlayerTrip()
	{
		// Passes 0.5 as the first Boost argument, the position where OnPlayerBoost passes
		// topSpeed.
		foreach(ScrollingLayer scrollingLayer in scrollingLayers.GetComponentsInChildren<ScrollingLayer>()) {
			scrollingLayer.Boost(0.5f, 0.1f, 0, 1.0f);
		}
	}

	public void CancelTrip()
	{
		foreach(ScrollingLayer scrollingLayer in scrollingLayers.GetComponentsInChildren<ScrollingLayer>()) {
			scrollingLayer.CancelTrip();
		}
	}

	// Called by the player when he swipes horizontally
	public void OnPlayerSwipeHorizontal()
	{
		tutorialManager.OnPlayerSwipeHorizontal();
	}

	// Called by the player when he has taken a Cow Cup
	public void OnPlayerBoost(float time, float topSpeed = 2.0f)
	{
		foreach(ScrollingLayer scrollingLayer in scrollingLayers.GetComponentsInChildren<ScrollingLayer>()) {
			scrollingLayer.Boost(topSpeed, 0.2f, time, 3.5f);
		}

		// The women are slowed for twice the boost time.
		womenGroup.SlowDown(time * 2.0f);

		tutorialManager.OnPlayerBoost();

		Invoke ("OnPlayerBoostEnd", time);
	}

	public void OnPlayerPowerRun(float duration, float topSpeed = 2f)
	{
		foreach (ScrollingLayer scrollingLayer in scrollingLayers.GetComponentsInChildren<ScrollingLayer>()) {
			scrollingLayer.Boost (topSpeed, 0.5f, duration, 1f);
		}
		womenGroup.SlowDown (duration);

		// Allow bridges in next platform blocks
		bottomPlatformsLayer.BridgesEnabled = true;

		Invoke ("OnPlayerPowerRunEnd", duration);
	}

	public void OnPlayerBoostEnd()
	{
		player.OnBoostEnd();
	}

	public void OnPlayerPowerRunEnd()
	{
		bottomPlatformsLayer.BridgesEnabled = false;
	}

	public void OnPlayerDeath(bool caught = false)
	{
		// Stops every layer before the continue screen appears, and saves mission progress at the
		// moment of death.
		StopScrollingLayers();
		womenGroup.MarkForStopAndCry(caught);

		MissionManager.instance.SaveProgress();
		HUD.Instance.continueScreen.Show(true, 2.0f);
	}

	private void StopScrollingLayers()
	{
		foreach(ScrollingLayer scrollingLayer in scrollingLayers.GetComponentsInChildren<ScrollingLayer>()) {
			scrollingLayer.StopScrolling();
		}
	}

	public void RestartLevel()
	{
		StartCoroutine("RestartLevelAux");
	}

	IEnumerator RestartLevelAux()
	{
		// Unpausing first matters: at a time scale of 0.0001, the one-second wait would last about
		// 10,000 real seconds.
		Pause(false);
		yield return new WaitForSeconds(1.0f);

		Application.LoadLevel(Application.loadedLevel);
	}

	private void DeactivateClouds()
	{
		// Spawning is turned off before clearing, so no new blocks arrive afterwards;
		// ActivateClouds does the opposite order.
		cloudsLayer.addBlocks = false;
		cloudsLayer.ClearBlocks(0);
		cloudsLayerUpper.addBlocks = false;
		cloudsLayerUpper.ClearBlocks(0);
	}

	private void ActivateClouds()
	{
		cloudsLayer.ClearBlocks(0);
		cloudsLayer.addBlocks = true;
		cloudsLayerUpper.ClearBlocks(0);
		cloudsLayerUpper.addBlocks = true;
	}

	private void StartAlternatePlatform()
	{
		// Village places the mid level's alternate platform. Dead places the layer's end block and
		// then the lower level's alternate platform. Any other level places nothing but still sets
		// the flag.
		if(player.CurrentLevel == Player.Level.Village) {
			upperPlatformsLayer.addBlocks = false;
			upperPlatformsLayer.RemoveInvisibleBlocks();
			bottomPlatformsLayer.AddBlock(midLevelAlternatePlatform, true, 0);
		}
		else if(player.CurrentLevel == Player.Level.Dead) {
			upperPlatformsLayer.addBlocks = false;
			upperPlatformsLayer.RemoveInvisibleBlocks();
			bottomDeadPlatformsLayer.AddBlock(bottomDeadPlatformsLayer.endBlock, true, 0);
			bottomDeadPlatformsLayer.AddBlock(lowerLevelAlternatePlatform, true, 0);
		}

		isAlternatePlatformActive = true;
	}

	//Activate the layers of a level
	private void StartScrolling(Level sl)
	{
		// Activated first, because GetComponentsInChildren skips inactive children by default and
		// would find no layers.
		sl.gameObject.SetActive(true);

		foreach(ScrollingLayer scrollingLayer in sl.GetComponentsInChildren<ScrollingLayer>()) {
			scrollingLayer.StartScrolling();
		}

		//No women on tutorial! (I don't care about your shame)
		if(!TutorialManager.Instance.isOnTutorial)
		{
			womenGroup.StartRunning();
		}
	}

	public void RestartApp()
	{
		// Time.timeScale is global and persists across scene loads, so it is reset before the menu
		// loads.
		Pause(false);
		Application.LoadLevel("menu");
	}

	/// <summary>
	/// Called by name through Invoke from Start; it scrolls every active layer under
	/// scrollingLayers and starts the player.
	/// </summary>
	private void StartScrolling()
	{
		//Let's start the quest system!
		GetComponent<ItemManager>().SetPlayer(player);

		tutorialManager.OnStartScrolling();

		foreach(ScrollingLayer scrollingLayer in scrollingLayers.GetComponentsInChildren<ScrollingLayer>()) {
			scrollingLayer.StartScrolling();
		}

		if(player.gameObject.activeSelf)
		{
			// A purple or golden cup starts the player at a heart level of 1.
			if(player.purpleCupActive || player.goldenCupActive) {
				player.HeartLevel = 1f;
			}

			player.StartRunning();
		}

		//No women on tutorial! (I don't care about your shame)
		if(!TutorialManager.Instance.isOnTutorial)
		{
			womenGroup.StartRunning();
		}
	}
	public delegate void UpdateMissionDel();
	/// <summary>
	/// Subscribers are called once per Update frame while the player is not dead.
	/// </summary>
	public UpdateMissionDel updateMission;
	private Mission mission;
	private void UpdateMissions()
	{
		if (updateMission != null) {
			updateMission ();
		}
	}


	/// <summary>
	/// Uses realtimeSinceStartup, so it ignores timeScale and keeps ticking while paused. The
	/// previous value is static, so it carries over to the next scene load.
	/// </summary>
	public static float RealDeltaTime{get; private set;}
	private static float previousRealTimeSinceStartup = 0.0f;
	void Update()
	{
		RealDeltaTime = Time.realtimeSinceStartup - previousRealTimeSinceStartup;
		previousRealTimeSinceStartup = Time.realtimeSinceStartup;

		// Check to pause or quit the game
		if(Input.GetKeyDown(KeyCode.Escape) && !HUD.Instance.IsInPauseCountdown) {
			if(player.CurrentState != Player.State.Death ||
		   		(player.CurrentState == Player.State.Death && HUD.Instance.endScreen.gameObject.activeSelf))
			{
				Pause(true);
				HUD.Instance.endScreen.store.ShowPopup(true, null, "QUIT GAME", string.Empty, "Are you sure?", QuitGame);
			}
		}
	
		// After death, distance, speed ramps, platform placement and mission updates all stop.
		if(player.CurrentState == Player.State.Death) {
			return;
		}

		UpdateMissions();
		// Twenty-five units before the threshold in the dead level, upper dead platforms stop and
		// their invisible blocks are removed; with a threshold of 1500 this happens at 1475. The
		// addBlocks check keeps it from repeating.
		bool createDistanceThreashold = Distance >= distanceToNextAlternatePlatform - 25.0f && !player.IsOnClouds && !isAlternatePlatformActive && player.CurrentLevel == Player.Level.Dead && upperDeadPlatformsLayer.addBlocks;
		if(createDistanceThreashold) {
			upperDeadPlatformsLayer.addBlocks = false;
			upperDeadPlatformsLayer.RemoveInvisibleBlocks();
		}

		bool makeAlternatePlatformAppear = Distance >= distanceToNextAlternatePlatform && !player.IsOnClouds && !isAlternatePlatformActive;

		if(makeAlternatePlatformAppear) {
			StartAlternatePlatform();
		}

		// Only one step per frame, and only while running on the ground without jumping, so the
		// ramp can lag. At distance 450 with the next update at 200, it catches up over three
		// frames.
		if(Distance >= nextSpeedUpdate && player.CurrentState == Player.State.Run && player.jumpState == Player.JumpState.None) {
			nextSpeedUpdate += speedStep;
			AddGameSpeed(speedIncrease);
		}

		// Being caught counts only on the bottom platform layers, mid or dead.
		if(womenGroup.IsOnCatchPosition) {
			if(player.IsStandingOnLayer(bottomPlatformsLayer) || player.IsStandingOnLayer(bottomDeadPlatformsLayer)) {
				player.OnCaughtByWomen();
			}
		}

		if(distanceReferenceLayer != null && !tutorialManager.isOnTutorial) {
			float prevDist = distance;
			// Distance stays frozen during the tutorial or when no reference layer is set.
			distance += distanceReferenceLayer.currentSpeed * distanceReferenceLayer.deltaTime; 
			//Lets measure the speed
			currScrollSpeed = (distance - prevDist) / Time.deltaTime;

			// Card unlocks are checked against the whole-number distance every frame.
			if(MasterManager.instance != null)
				MasterManager.instance.cardsManager.CheckUnlockCharCards((int)distance);
		}
	}

	void QuitGame() {
		Application.Quit();
	}

	void MoveFogIn(float meters, Vector3 amount, float duration)
	{
		// The target is an absolute distance: the current distance plus the given meters.
		StartCoroutine(MoveFogInAux(Distance + meters, amount, duration));
	}

	IEnumerator MoveFogInAux(float targetMeters, Vector3 amount, float duration)
	{
		// Polls every 0.01 scaled seconds until the distance target is reached.
		while(Distance < targetMeters) {
			yield return new WaitForSeconds(0.01f);
		}

		// Earlier fog tweens are cancelled, and the move is an offset from the fog's current
		// position.
		LeanTween.cancel(deadFog.gameObject);
		amount += deadFog.gameObject.transform.position;
		LeanTween.move(deadFog.gameObject, amount, duration);
	}

	/// <summary>
	/// Assigned in Start from children of the dead level's parent.
	/// </summary>
	Transform deadLevelParent;
	RepeatLayer deadNearLayer;
	RepeatLayer deadBgLayer;
	RepeatLayer deadBgLayer2;
	GameObject deadFog;
	private PlatformBlock upperLevelAlternatePlatform;
	private PlatformBlock midLevelAlternatePlatform;
	private PlatformBlock lowerLevelAlternatePlatform;

	private void InstantiateLevels()
	{
		// Prefab names come from the keys that BaseStore's SetUpperLevel, SetMidLevel and
		// SetLowerLevel write, with defaults when a key is unset. Resources.Load returns null for
		// a missing prefab, and the cast or Instantiate then fails.
		upperLevel = ((GameObject)Instantiate(Resources.Load("Levels/" + PlayerPrefs.GetString("UPPER_LEVEL", "ASGARD")))).GetComponent<Level>();
		cloudsLayer = upperLevel.GetCloudsLayer().GetComponent<PlatformLayer>();
		cloudsLayerUpper =upperLevel.GetUpperCloudsLayer().GetComponent<RandomLayer>();
		// Each level is parented under scrollingLayers so the loops over all layers reach it.
		upperLevel.transform.parent = scrollingLayers.transform;

		midLevel = ((GameObject)Instantiate(Resources.Load("Levels/" + PlayerPrefs.GetString("MID_LEVEL", "HARBOR")))).GetComponent<Level>();
		upperPlatformsLayer = midLevel.GetUpperPlatformsLayer().GetComponent<RandomLayer>();
		nearLayer = midLevel.GetNearLayer().GetComponent<RandomLayer>();
		bottomPlatformsLayer = midLevel.GetBottomPlatformsLayer().GetComponent<PlatformLayer>();
		distanceReferenceLayer = midLevel.GetBottomPlatformsLayer().GetComponent<ScrollingLayer>();
		midLevel.transform.parent = scrollingLayers.transform;

		// Replaces any womenGroup set in the inspector with the mid level's own group.
		womenGroup = midLevel.GetWomen();

		lowerLevel = ((GameObject)Instantiate(Resources.Load("Levels/" +  PlayerPrefs.GetString("LOWER_LEVEL", "HELHEIM")))).GetComponent<Level>();
		upperDeadPlatformsLayer = lowerLevel.GetUpperPlatformsLayer().GetComponent<RandomLayer>();
		bottomDeadPlatformsLayer = lowerLevel.GetBottomPlatformsLayer().GetComponent<PlatformLayer>();
		lowerLevel.transform.parent = scrollingLayers.transform;		
	}

	void AddGameSpeed(float newSpeed)
	{
		foreach(ScrollingLayer scrollingLayer in scrollingLayers.gameObject.GetComponentsInChildren<ScrollingLayer>()) {
			scrollingLayer.SetNewSpeed(newSpeed);
		}
	}

	public void OnMissionComplete(int reward, float delay = 0.0f)
	{
		StartCoroutine(MissionRewardDelay(reward, delay));
	}

	IEnumerator MissionRewardDelay(int r, float delay = 0)
	{
		// Scaled wait, so a pause holds the reward back.
		yield return new WaitForSeconds(delay);
		player.NumMugs += r;
	}

	public void ContinueRun()
	{
		foreach(ScrollingLayer scrollingLayer in scrollingLayers.gameObject.GetComponentsInChildren<ScrollingLayer>()) {
			scrollingLayer.ContinueRun();
		}

		StartCoroutine(ContinueRunAux());
	}

	IEnumerator ContinueRunAux()
	{
		// The spacing is saved before it is zeroed, so it can be restored after the grace period.
		float minSpace = bottomPlatformsLayer.minSpaceBetweenBlocks;
		float maxSpace = bottomPlatformsLayer.maxSpaceBetweenBlocks;

		isRecovering = true;
		yield return new WaitForSeconds(0.25f);

		Pause (false);
		player.ContinueRun();

		// For two seconds, platforms spawn with no gaps between them, then the saved spacing
		// returns.
		bottomPlatformsLayer.SetSpaceBetweenBlocks(0, 0);
		yield return new WaitForSeconds(2);
		bottomPlatformsLayer.SetSpaceBetweenBlocks(minSpace, maxSpace);

		isRecovering = false;
	}

	public void DebugHammer()
	{
		// Debug entry points; both pass null as the pickup argument.
		player.OnPickupThorHammer(null);
	}

	public void DebugFoice()
	{
		player.OnPickupFoice(null);
	}
}

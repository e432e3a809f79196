/*
 * Runs the tutorial as a state machine driven by player callbacks, Invoke timers and a per-frame
 * check of hearts and obstacle distance. The stages run jump, glide, jump to upper platforms,
 * swipe down, fill hearts, boost, fill hearts again, then an obstacle to destroy, and finally
 * Ready and Go before EndTutorial starts the game. Between stages the state is None, so repeated
 * events are ignored while prompts fade. It changes the GameManager's layers on the same object,
 * holding back spawning and gaps during the tutorial and restoring them at the end.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	public static TutorialManager Instance { get; private set; }

	/// <summary>
	/// Set in the constructor, so Instance exists as soon as Unity creates the component, before
	/// any Awake runs.
	/// </summary>
	TutorialManager()
	{
		Instance = this;
	}

	public bool isOnTutorial;

	private enum TutorialState
	{
		None = 0,
		Jump,
		Glide,
		JumpToUpper,
		SwipeDown,
		Hearts,
		SlideRight,
		Hearts2,
		PlaceObstacle,
		DestroyObstacle,
		Ready,
		Go,
		End
	}

	private TutorialState state;
	private GameManager gameManager;

	private const float HeartSequenceCheckInterval = 2.0f;

	public Transform obstaclePrefab;
	private Transform obstacle;
	/// <summary>
	/// Horizontal distance, on either side, at which the obstacle pauses the game.
	/// </summary>
	private const float MinDistanceToObstacle = 9f;

	private float minSpaceBetwenBlocksBottom;
	private float maxSpaceBetwenBlocksBottom;

	private float minSpaceBetwenBlocksUpper;
	private float maxSpaceBetwenBlocksUpper;

	public float hudFadeTime = 1.0f;

	void Awake()
	{
		this.state = TutorialState.None;
		this.gameManager = GetComponent<GameManager>();
	}

	void Start()
	{
		// A missing key counts as 1, so the tutorial runs until a 0 is saved.
		this.isOnTutorial = PlayerPrefs.GetInt("tutorial", 1) == 1;

		// Near and upper layers stop spawning and drop their off-screen blocks; the bottom layer
		// keeps spawning with no gaps, and its saved gaps are restored in EndTutorial.
		this.gameManager.nearLayer.addBlocks = false;
		this.gameManager.nearLayer.RemoveInvisibleBlocks();

		this.gameManager.upperPlatformsLayer.addBlocks = false;
		this.gameManager.upperPlatformsLayer.RemoveInvisibleBlocks();

		this.gameManager.bottomPlatformsLayer.RemoveInvisibleBlocks();
		this.minSpaceBetwenBlocksBottom = this.gameManager.bottomPlatformsLayer.minSpaceBetweenBlocks;
		this.maxSpaceBetwenBlocksBottom = this.gameManager.bottomPlatformsLayer.maxSpaceBetweenBlocks;
		this.minSpaceBetwenBlocksUpper = this.gameManager.upperPlatformsLayer.minSpaceBetweenBlocks;
		this.maxSpaceBetwenBlocksUpper = this.gameManager.upperPlatformsLayer.maxSpaceBetweenBlocks;

		this.gameManager.bottomPlatformsLayer.SetSpaceBetweenBlocks(0, 0);

		HUD.Instance.SetGameHUDEnabled(false);
	}

	private void StartGlide()
	{
		this.state = TutorialState.Glide;
		HUD.Instance.ShowTutorialGlide(hudFadeTime);
	}

	private void StartJumpToUpper()
	{
		this.state = TutorialState.JumpToUpper;
		HUD.Instance.ShowTutorialJumpToUpper(hudFadeTime);
	}

	private void StartSwipeDown()
	{
		this.state = TutorialState.SwipeDown;
		HUD.Instance.ShowTutorialSlideDown(hudFadeTime);
	}

	private void StartHeartBar()
	{
		this.gameManager.upperPlatformsLayer.addBlocks = false;

		this.state = TutorialState.Hearts;
		HUD.Instance.ShowHeartBar();
		HUD.Instance.ShowTutorialHearts(hudFadeTime);
		this.gameManager.player.BoostEnabled = false;
		// The first hearts come one second later and then repeat.
		this.Invoke("PlaceHeartSequence", 1f);
	}

	private void StartSlideRight()
	{
		this.state = TutorialState.SlideRight;
		HUD.Instance.ShowTutorialSlideRight(hudFadeTime);
		this.gameManager.player.BoostEnabled = true;
	}

	private void StartReady()
	{
		this.state = TutorialState.Ready;
		HUD.Instance.ShowTutorialReady(0);
		// Ready shows for 2 s, then Go for 1 s before the tutorial ends.
		this.Invoke("EndReady", 2);
	}

	private void EndReady()
	{
		HUD.Instance.HideTutorialReady(0);
		this.StartGo();
	}

	private void StartGo()
	{
		this.state = TutorialState.Go;
		HUD.Instance.ShowTutorialGo(0);
		this.Invoke("EndTutorial", 1);
	}

	public void OnSkipClicked()
	{
		PlayerPrefs.SetInt("tutorial", 0);
		// Clears pending stage timers so no stage fires after the skip.
		this.CancelTutorials();
		HUD.Instance.HideAllTutorialHUD();
		this.gameManager.Pause(false, true);
		this.EndTutorial();
	}

	public void EndTutorial()
	{
		PlayerPrefs.SetInt("tutorial", 0);

		HUD.Instance.HideTutorialGo(0);

		this.isOnTutorial = false;
		this.state = TutorialState.End;

		HUD.Instance.SetGameHUDEnabled(true);

		// The first new blocks start off screen, so normal spawning does not pop into view.
		this.gameManager.nearLayer.firstBlockOffScreen = true;
		this.gameManager.nearLayer.addBlocks = true;

		this.gameManager.upperPlatformsLayer.firstBlockOffScreen = true;
		this.gameManager.upperPlatformsLayer.addBlocks = true;

		this.gameManager.upperPlatformsLayer.minSpaceBetweenBlocks = this.minSpaceBetwenBlocksUpper;
		this.gameManager.upperPlatformsLayer.maxSpaceBetweenBlocks = this.maxSpaceBetwenBlocksUpper;

		this.gameManager.bottomPlatformsLayer.minSpaceBetweenBlocks = this.minSpaceBetwenBlocksBottom;
		this.gameManager.bottomPlatformsLayer.maxSpaceBetweenBlocks = this.maxSpaceBetwenBlocksBottom;

		this.gameManager.player.BoostEnabled = true;
		this.gameManager.player.JumpEnabled = true;

		this.gameManager.StartGame();

		HUD.Instance.HideAllTutorialHUD();
	}

	private void PlaceHeartSequence()
	{
		// Places five hearts on each check while the level is below 1 and rechecks every 2 s; it
		// stops once the level is full.
		if(this.gameManager.player.HeartLevel < 1.0f)
		{
			for (int i = 0; i < 5; i++)
				ItemManager.Instance.PlaceSpecialItem(ItemManager.Instance.heart.prefab);

			this.Invoke("PlaceHeartSequence", HeartSequenceCheckInterval);
		}
	}

	private void PlaceObstacle()
	{
		if (this.state == TutorialState.PlaceObstacle && this.obstacle == null)
		{
			this.obstacle = ItemManager.Instance.PlaceObstacle(this.obstaclePrefab, null);
			// A null result means placement failed; it retries each second while the state still
			// allows it.
			if(this.obstacle == null)
			{
				this.Invoke("PlaceObstacle", 1f);
			}
		}
	}

	private void LockPlayerJump()
	{
		this.gameManager.player.JumpEnabled = false;
	}

	public void OnStartScrolling()
	{
		if (this.isOnTutorial)
		{
			this.state = TutorialState.Jump;
			HUD.Instance.ShowTutorialJump(hudFadeTime);
			HUD.Instance.ShowTutorialSkip(hudFadeTime);
		}
		else
		{
			// Players not on the tutorial get EndTutorial once; the End check makes later calls do
			// nothing.
			if(this.state != TutorialState.End)
			{
				EndTutorial();
			}
		}
	}
	
	public void OnPlayerSwipeHorizontal()
	{
		if (this.state == TutorialState.DestroyObstacle)
		{
			this.state = TutorialState.None;
			this.gameManager.Pause(false, true);
			HUD.Instance.HideTutorialSlideRight2(hudFadeTime);
			this.Invoke("StartReady", hudFadeTime + 2);
		}
	}

	public void OnPlayerBoost()
	{
		if (this.state == TutorialState.SlideRight)
		{
			this.state = TutorialState.Hearts2;
			HUD.Instance.HideTutorialSlideRight(hudFadeTime);
			this.gameManager.player.BoostEnabled = false;
			// Hearts resume after the boost cooldown, so boosting is off until the hearts are full
			// again.
			this.Invoke("PlaceHeartSequence", Player.MinTimeBetweenBoosts);
		}
	}

	public void OnPlayerJump()
	{
		if (this.state == TutorialState.Jump)
		{
			HUD.Instance.TutorialJumpCheckBoxGroup.TickCount++;
			// The third jump tick advances; the state then becomes None, so further jumps add no
			// ticks.
			if (HUD.Instance.TutorialJumpCheckBoxGroup.TickCount == 3)
			{
				this.state = TutorialState.None;
				HUD.Instance.HideTutorialJump(hudFadeTime);
				this.Invoke("StartGlide", hudFadeTime);
			}
		}
	}

	private void CancelTutorials()
	{
		this.CancelInvoke("StartGlide");
		this.CancelInvoke("StartHeartBar");
		this.CancelInvoke("StartJumpToUpper");
		this.CancelInvoke("StartReady");
		this.CancelInvoke("StartSlideRight");
		this.CancelInvoke("StartSwipeDown");
		this.CancelInvoke("PlaceHeartSequence");
		this.CancelInvoke("PlaceObstacle");
		this.CancelInvoke("LockPlayerJump");
		this.CancelInvoke("EndReady");
		this.CancelInvoke("EndTutorial");
	}

	public void OnPlayerJumpToUpperPlatforms()
	{
		if (this.state == TutorialState.JumpToUpper)
		{
			this.state = TutorialState.None;
			HUD.Instance.HideTutorialJumpToUpper(hudFadeTime);
			this.Invoke("StartSwipeDown", hudFadeTime);
		}
	}

	public void OnPlayerSwitchToLowerPlatforms()
	{
		if (this.state == TutorialState.SwipeDown)
		{
			this.state = TutorialState.None;
			HUD.Instance.HideTutorialSlideDown(hudFadeTime);
			this.gameManager.upperPlatformsLayer.addBlocks = false;
			this.gameManager.upperPlatformsLayer.RemoveInvisibleBlocks();
			this.Invoke("StartHeartBar", hudFadeTime + 1);
		}
	}

	public void OnPlayerGlide()
	{
		if (this.state == TutorialState.Glide)
		{
			HUD.Instance.TutorialGlideCheckBoxGroup.TickCount++;
			if (HUD.Instance.TutorialGlideCheckBoxGroup.TickCount == 3)
			{
				this.state = TutorialState.None;
				HUD.Instance.HideTutorialGlide(hudFadeTime);
				this.gameManager.upperPlatformsLayer.addBlocks = true;
				this.gameManager.upperPlatformsLayer.firstBlockOffScreen = true;
				// Upper blocks start off screen with no gaps, giving an unbroken platform to jump
				// to.
				this.gameManager.upperPlatformsLayer.SetSpaceBetweenBlocks(0, 0);
				this.Invoke("StartJumpToUpper", hudFadeTime);
			}
		}
	}

	private void OnPlayerReachedMaxHeart()
	{
		if (this.state == TutorialState.Hearts || this.state == TutorialState.Hearts2)
		{
			// Update calls this every frame while the level is full, and the state checks let only
			// the first call act.
			this.CancelInvoke("PlaceHeartSequence");

			if (this.state == TutorialState.Hearts)
			{
				this.state = TutorialState.None;
				HUD.Instance.HideTutorialHearts(hudFadeTime);
				this.Invoke("StartSlideRight", hudFadeTime + 1);
			}
			else
			{
				this.state = TutorialState.PlaceObstacle;
				this.Invoke("PlaceObstacle", 3f);
				// Jump is locked 0.1 s before the obstacle is placed.
				this.Invoke("LockPlayerJump", 2.9f);
			}
		}
	}

	private void OnObstacleInRange()
	{
		// State becomes DestroyObstacle, which stops Update from triggering this again.
		this.gameManager.Pause(true, false);
		this.gameManager.player.BoostEnabled = true;
		HUD.Instance.ShowTutorialSlideRight2(hudFadeTime);
		this.state = TutorialState.DestroyObstacle;
	}

	void Update()
	{
		// Polled every frame, since full hearts raise no event here.
		if(this.gameManager.player.HeartLevel >= 1.0f)
		{
			this.OnPlayerReachedMaxHeart();
		}

		if (this.state == TutorialState.PlaceObstacle && this.obstacle != null)
		{
			if (Mathf.Abs(this.gameManager.player.transform.position.x - this.obstacle.position.x) < MinDistanceToObstacle)
			{
				this.OnObstacleInRange();
			}
		}
	}
}

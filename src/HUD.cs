/*
 * Holds scene references to the in-game UI and offers show and hide calls for them; other code
 * reaches it through the static Instance set in the constructor. Tutorial prompts are switched on
 * and then faded in. They are faded out with a delayed Deactivate call, so each object is switched
 * off only after its fade has had time to run. Start hooks the pause countdown's finished event
 * through to GameManager and hides the gameplay HUD while a tutorial is running. Update keeps the
 * control tuning panel in step with the pause state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class HUD : MonoBehaviour
{
    /// <summary>
    /// Assigned in the constructor rather than in Awake, so it holds the most recently constructed
    /// HUD; PauseMenu and ScoreBoost reach the panels through it.
    /// </summary>
    public static HUD Instance { get; private set; }

    public LevelCard[] LevelCards;
    
    public EndScreen endScreen;
    public PauseMenu pauseMenu;
    public ContinueScreen continueScreen;
    
    public GameObject gameInfoParent;
    public RectTransform pauseButton;
    public RectTransform controlTunning; 
    public RectTransform heartBarBackground;
    public RectTransform heartBar;
    public RectTransform distance;
    public RectTransform mugCounterPanel;
    public RectTransform mugCounterMug;
    public UIFaderGroup tutorialJump;
    public UIFaderGroup tutorialGlide;
    public UIFaderGroup tutorialJumpToUpper;
    public UIFaderGroup tutorialSlideDown;
    public UIFaderGroup tutorialHearts;
    public UIFaderGroup tutorialSlideRight;
    public UIFaderGroup tutorialSlideRight2;
    public UIFaderGroup tutorialReady;
    public UIFaderGroup tutorialGo;
    public RectTransform tutorialSkip;
    public Text missionCompleteText;
    public ItemIcons itemIcons;
    public ParticleSystem mugParticleSystem;
    public GameObject white_background;
    /// <summary>
    /// Filled in Awake with the first TutorialCheckboxGroup found under the jump and glide prompts.
    /// </summary>
    public TutorialCheckboxGroup TutorialJumpCheckBoxGroup { get; private set; }
    public TutorialCheckboxGroup TutorialGlideCheckBoxGroup { get; private set; }
    public GameObject[] loadingScreens;
    public Text loadingText;
    public GameObject loadingShield;
    
    /// <summary>
    /// Looked up in Start, so IsInPauseCountdown and StartCountdown must not be used before Start
    /// has run.
    /// </summary>
    private PauseCountdown pauseCountdown;

    public bool IsInPauseCountdown
    {
        get { return pauseCountdown.IsInCountdown; }
    }

    /// <summary>
    /// This class only creates the list and never adds to it.
    /// </summary>
    public List<CharacterLoader.ETHEME> newCards { get; private set; }

    /// <summary>
    /// Unity creates MonoBehaviours itself, so this runs when the component is instantiated, ahead
    /// of Awake.
    /// </summary>
    public HUD()
    {
        Instance = this;
        newCards = new List<CharacterLoader.ETHEME>();
    }

    void Awake()
    {
        // The true argument includes inactive children, so the group is found even while the
        // prompt is disabled; indexing [0] throws if the prompt has no such group.
        TutorialJumpCheckBoxGroup = tutorialJump.GetComponentsInChildren<TutorialCheckboxGroup>(true)[0];
        TutorialGlideCheckBoxGroup = tutorialGlide.GetComponentsInChildren<TutorialCheckboxGroup>(true)[0];
    }

    /// <summary>
    /// Switches every tutorial prompt off at once, with no fade, and brings back the pause button
    /// that Start hides during a tutorial.
    /// </summary>
    public void HideAllTutorialHUD()
    {
        tutorialGlide.gameObject.SetActive(false);
        tutorialGo.gameObject.SetActive(false);
        tutorialJump.gameObject.SetActive(false);
        tutorialHearts.gameObject.SetActive(false);
        tutorialJumpToUpper.gameObject.SetActive(false);
        tutorialSlideDown.gameObject.SetActive(false);
        tutorialSlideRight.gameObject.SetActive(false);
        tutorialSlideRight2.gameObject.SetActive(false);
        tutorialReady.gameObject.SetActive(false);
        tutorialSkip.gameObject.SetActive(false);
        pauseButton.gameObject.SetActive(true);
    }


    /// <summary>
    /// Toggles the heart bar, distance and mug counter together; when enabling, the mug icon is
    /// matched to the player's super mug flag without playing its particle burst.
    /// </summary>
    public void SetGameHUDEnabled(bool active)
    {
        heartBarBackground.gameObject.SetActive(active);
        heartBar.gameObject.SetActive(active);
        distance.gameObject.SetActive(active);
        mugCounterPanel.gameObject.SetActive(active);
		if( active )
		{
			mugCounterMug.GetComponent<MugCounter>().ToggleSuperSprite(GameManager.Instance.player.superMugActive, false );
		}
    }

    public void ShowHeartBar()
    {
        heartBarBackground.gameObject.SetActive(true);
        heartBar.gameObject.SetActive(true);
    }

    /// <summary>
    /// Activates the prompt before fading it in; HideTutorialReady reverses both steps.
    /// </summary>
    public void ShowTutorialReady(float fadeTime)
    {
        tutorialReady.gameObject.SetActive(true);
        tutorialReady.Fade(true, fadeTime);
    }

    /// <summary>
    /// Also removes the skip button at once; Deactivate is invoked on the prompt after fadeTime
    /// seconds, so it is switched off only after the fade out.
    /// </summary>
    public void HideTutorialReady(float fadeTime)
    {
        tutorialSkip.gameObject.SetActive(false);
        tutorialReady.Fade(false, fadeTime);
        tutorialReady.Invoke("Deactivate", fadeTime);
    }

    public void ShowTutorialGo(float fadeTime)
    {
        tutorialGo.gameObject.SetActive(true);
        tutorialGo.Fade(true, fadeTime);
    }

    /// <summary>
    /// The activeSelf guard means calling this when Go was never shown schedules no fade and no
    /// Deactivate.
    /// </summary>
    public void HideTutorialGo(float fadeTime)
    {
        if (tutorialGo.gameObject.activeSelf)
        {
            tutorialGo.Fade(false, fadeTime);
            tutorialGo.Invoke("Deactivate", fadeTime);
        }
    }
    
    public void ShowTutorialSlideRight(float fadeTime)
    {
        tutorialSlideRight.gameObject.SetActive(true);
        tutorialSlideRight.Fade(true, fadeTime);
    }

    public void HideTutorialSlideRight(float fadeTime)
    {
        tutorialSlideRight.Fade(false, fadeTime);
        tutorialSlideRight.Invoke("Deactivate", fadeTime);
    }

    public void ShowTutorialSlideRight2(float fadeTime)
    {
        tutorialSlideRight2.gameObject.SetActive(true);
        tutorialSlideRight2.Fade(true, fadeTime);
    }

    public void HideTutorialSlideRight2(float fadeTime)
    {
        tutorialSlideRight2.Fade(false, fadeTime);
        tutorialSlideRight2.Invoke("Deactivate", fadeTime);
    }

    /// <summary>
    /// fadeTime is not used; the skip button appears at once and is hidden by HideTutorialReady or
    /// HideAllTutorialHUD.
    /// </summary>
    public void ShowTutorialSkip(float fadeTime)
    {
        tutorialSkip.gameObject.SetActive(true);
    }

    public void ShowTutorialJump(float fadeTime)
    {
        tutorialJump.gameObject.SetActive(true);  
        tutorialJump.Fade(true, fadeTime);
    }

    public void HideTutorialJump(float fadeTime)
    {
        tutorialJump.Fade(false, fadeTime);
        tutorialJump.Invoke("Deactivate", fadeTime);
    }

    public void ShowTutorialHearts(float fadeTime)
    {
        tutorialHearts.gameObject.SetActive(true);  
        tutorialHearts.Fade(true, fadeTime);
    }

    public void HideTutorialHearts(float fadeTime)
    {
        tutorialHearts.Fade(false, fadeTime);
        tutorialHearts.Invoke("Deactivate", fadeTime);
    }

    public void ShowTutorialSlideDown(float fadeTime)
    {
        tutorialSlideDown.gameObject.SetActive(true);  
        tutorialSlideDown.Fade(true, fadeTime);
    }

    public void HideTutorialSlideDown(float fadeTime)
    {
        tutorialSlideDown.Fade(false, fadeTime);
        tutorialSlideDown.Invoke("Deactivate", fadeTime);
    }

    public void ShowTutorialJumpToUpper(float fadeTime)
    {
        tutorialJumpToUpper.gameObject.SetActive(true);  
        tutorialJumpToUpper.Fade(true, fadeTime);
    }

    public void HideTutorialJumpToUpper(float fadeTime)
    {
        tutorialJumpToUpper.Fade(false, fadeTime);
        tutorialJumpToUpper.Invoke("Deactivate", fadeTime);
    }

    public void ShowTutorialGlide(float fadeTime)
    {
        tutorialGlide.gameObject.SetActive(true);  
        tutorialGlide.Fade(true, fadeTime);
    }

    public void HideTutorialGlide(float fadeTime)
    {
        tutorialGlide.Fade(false, fadeTime);
        tutorialGlide.Invoke("Deactivate", fadeTime);
    }

    /// <summary>
    /// If a tutorial is active, hides the pause button and the gameplay HUD; SetGameHUDEnabled,
    /// ShowHeartBar or HideAllTutorialHUD bring them back.
    /// </summary>
    void Start()
    {
        pauseCountdown = GetComponentInChildren<PauseCountdown>();
        pauseCountdown.PauseCountdownFinished += PauseCountdownFinished;
        pauseButton.gameObject.SetActive(!TutorialManager.Instance.isOnTutorial);
        heartBarBackground.gameObject.SetActive(!TutorialManager.Instance.isOnTutorial);
        heartBar.gameObject.SetActive(!TutorialManager.Instance.isOnTutorial);
        distance.gameObject.SetActive(!TutorialManager.Instance.isOnTutorial);
        mugCounterPanel.gameObject.SetActive(!TutorialManager.Instance.isOnTutorial);
        
        // The level cards are refilled each time the HUD starts.
        MasterManager.instance.cardsManager.FillLevelCards();
    }

    /// <summary>
    /// Polled every frame, so the control tuning panel follows GameManager's pause flag without
    /// explicit show or hide calls; the null check allows the field to be left unassigned.
    /// </summary>
    void Update()
    {
        if (controlTunning != null)
        {
            controlTunning.gameObject.SetActive(GameManager.Instance.IsPaused);
        }
    }

    /// <summary>
    /// Forwards the end of the countdown to GameManager, so GameManager never has to subscribe to
    /// the countdown itself.
    /// </summary>
    private void PauseCountdownFinished()
    {
        GameManager.Instance.OnPauseCountdownFinished();
    }

    /// <summary>
    /// Tests the current mouse position against the pause button's rectangle, as seen by the main
    /// camera.
    /// </summary>
    public bool IsMouseOverPause()
    {
        return RectTransformUtility.RectangleContainsScreenPoint(pauseButton, Input.mousePosition, Camera.main);
    }

    public bool IsMouseOverSkip()
    {
        return RectTransformUtility.RectangleContainsScreenPoint(tutorialSkip, Input.mousePosition, Camera.main);   
    }

    /// <summary>
    /// isInit is passed through; when the countdown finishes, PauseCountdown uses it to decide
    /// whether to end the tutorial.
    /// </summary>
    public void StartCountdown(bool isInit = false)
    {
        pauseCountdown.StartCountdown(isInit);
    }
    
	/// <summary>
	/// Calls PlayMugPS by name after delay seconds; with the default of 0, it still runs through
	/// Invoke rather than immediately.
	/// </summary>
	public void MissionComplete( float delay = 0.0f )
    {
        Invoke("PlayMugPS", delay );
	}
 
    private void PlayMugPS( )
	{
        mugParticleSystem.Play();
		GameManager.Instance.mugCounter.PlayAnim();
	}
	
	/// <summary>
	/// Looks the panels up by object name on every call; GameObject.Find skips inactive objects, so
	/// only a store or end screen that is currently active gets refreshed.
	/// </summary>
	public void UpdateMugsAndLives()
	{
		GameObject go = GameObject.Find("Store");
		if( go != null ){ go.GetComponent<StoreInGame>().UpdateLivesAndMugs(); }
		go = GameObject.Find("End Screen");
		if( go != null ){ go.GetComponent<EndScreen>().UpdateLivesAndMugs(); }
	}
}

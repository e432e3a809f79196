/*
 * Builds the results screen at the end of a run and handles its buttons. Show clears the player's
 * power-up flags and then, at once or through Invoke, ShowEndScreen adds the run's mugs to the
 * saved total, fills the labels through UpdateInfo and swaps the HUD panels. For ad rewards,
 * PlayV4VCAd or AdToAddMugs sets a flag, AdColony reports back through OnV4VCResult, and that
 * handler applies the reward matching the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Soomla.Store.ViLStore;

public class EndScreen : MonoBehaviour {

	public GameObject	newBest;
	public GameObject	scoreBoost;
	public StoreInGame store;
	public Text currentDistance;
	public Text currentMugs;
	public Text totalLives;
	public Text totalMugs;
	public Text bestDistance;
	public Image imageBG;
	public Button doubleMugsButton;
	public Sprite newCardEndScreen;
	public GameObject[] NewStuff;

	/// <summary>
	/// Saved mug total after this run's mugs are added; OnV4VCResult recomputes it from the saved
	/// value.
	/// </summary>
	int totalMugsAmount;
	float bestDistanceAmount;
	bool doubleMugs = false;
	bool addMugs = false;
	
	private string appVersion = "1.0";
	private string appId = "";
	private string zoneID = "";
	
	void Awake () {

	}

	void Start () {

		Initialize();
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void UpdateLivesAndMugs(){
		totalMugsAmount 		= 	MasterManager.instance.GetMugs();
		totalMugs.text 			= 	totalMugsAmount.ToString("0000");
		totalLives.text			= 	MasterManager.instance.GetLives().ToString("0000");
	}

	void ShowEndScreen(){
		Time.timeScale = 0.0001f;

		int currentMugsAmount   = 	GameManager.Instance.player.NumMugs;

		totalMugsAmount = MasterManager.instance.GetMugs();

		// Example: 120 saved plus 30 from this run saves 150.
		totalMugsAmount = totalMugsAmount+currentMugsAmount;

		MasterManager.instance.UpdateMugs(totalMugsAmount);

		UpdateInfo();


		gameObject.SetActive(true);
		HUD.Instance.gameInfoParent.SetActive(false);
		HUD.Instance.white_background.SetActive(true);
		ToggleNewStuff(HUD.Instance.newCards.Count > 0);
	}

	public void ToggleNewStuff(bool val){
		foreach(GameObject g in NewStuff){
			g.SetActive(val);
		}

		if(val){
			// Needs at least one entry in NewStuff whenever val is true.
			NewStuff[0].GetComponent<Animator>().Play("new_cards");
			imageBG.sprite = newCardEndScreen;
		}
	}


	public void Show(bool show, float delay = 0f){

		if(show){

			GameManager.Instance.player.superMugActive = false;
			GameManager.Instance.player.superBeerActive = false;
			GameManager.Instance.player.superMagnetActive = false;
			GameManager.Instance.player.superShieldActive = false;
			GameManager.Instance.player.odinHelmetActive = false;
			GameManager.Instance.player.purpleCupActive = false;
			GameManager.Instance.player.goldenCupActive = false;

			if(delay == 0){
				ShowEndScreen();
			}else{
				Invoke ("ShowEndScreen", delay);
			}
		}else{
			gameObject.SetActive(false);
			HUD.Instance.gameInfoParent.SetActive(true);
		}
	}
	
	public void PlayAgain(){		
		// Random.Range with ints excludes the upper bound, so any loading screen can be picked; an
		// empty array makes the index throw.
		int loadingRnd = UnityEngine.Random.Range(0, HUD.Instance.loadingScreens.Length);
		HUD.Instance.loadingScreens[loadingRnd].SetActive(true);
		HUD.Instance.loadingText.gameObject.SetActive(true);
		HUD.Instance.loadingShield.SetActive(true);
		HUD.Instance.loadingShield.GetComponent<Animator>().Play("loading_rotation");
		Show(false);
		GameManager.Instance.RestartLevel();
	}	
	
	public void OpenStore(){
		store.Show (true);
	}
	
	public void GoToMainMenu(){	
		int loadingRnd = UnityEngine.Random.Range(0, HUD.Instance.loadingScreens.Length);
		HUD.Instance.loadingScreens[loadingRnd].SetActive(true);
		HUD.Instance.loadingText.gameObject.SetActive(true);
		HUD.Instance.loadingShield.SetActive(true);
		HUD.Instance.loadingShield.GetComponent<Animator>().Play("loading_rotation");
		Show(false);
		GameManager.Instance.RestartApp();
	
	}

	public void Tweet(){
    }

	void Initialize()
	{		

		AdColony.OnV4VCResult = OnV4VCResult;
		
		ConfigureZoneString();
		AdColony.Configure(appVersion, appId, new string[]{zoneID});
		
	}
	
	void ConfigureZoneString()
	{
			appId = "YOUR_ADCOLONY_APP_ID";
			zoneID = "YOUR_ADCOLONY_ZONE_ID";
	}

	public void ShowVideoPopup(){
		store.ShowPopup(true, null, "BONUS!", "Watch a video and", "Double your beers?", new ConfirmPopup(PlayV4VCAd));
	}

	public void AdToAddMugs(){
		addMugs = true;
		if(AdColony.IsV4VCAvailable(zoneID)){
			AdColony.ShowV4VC(false, zoneID);
		}else{
			store.ShowPopup(true, null, "Ooops...", "No videos available.", "Try again?", new ConfirmPopup(AdToAddMugs));
		}
	}

	public void PlayV4VCAd()
	{
		store.ShowPopup(false);

		doubleMugs = true;
		// Retrying through the popup calls this method again, which sets doubleMugs again.
		if(AdColony.IsV4VCAvailable(zoneID))
		{
			AdColony.ShowV4VC(false, zoneID);
		}else{
			store.ShowPopup(true, null, "Ooops...", "No videos available.", "Try again?", new ConfirmPopup(PlayV4VCAd));
		}
	}

	void OnV4VCResult(bool success, string name, int amount) {
		if(success){
			int doubleAmout = 0;
			int runMugs = 0;
			if(doubleMugs){
				doubleMugsButton.interactable = false;
				runMugs = int.Parse(currentMugs.text);
				doubleAmout = runMugs*2;
			}else if(addMugs){
				doubleAmout = 500;
			}
			// Run mugs were already saved in ShowEndScreen, so they are subtracted: 30 run mugs
			// with 150 saved gives 60 + 150 − 30 = 180; an add-mugs video gives 500 plus the saved
			// total.
			totalMugsAmount = doubleAmout + MasterManager.instance.GetMugs() - runMugs;
			MasterManager.instance.UpdateMugs(totalMugsAmount);
			totalMugs.text = totalMugsAmount.ToString("0000");
			store.mugs.text = totalMugsAmount.ToString("0000");
			currentMugs.text = doubleAmout.ToString("0000");
		}
		// Both flags are cleared even after a failed video, so the next video starts with neither
		// reward pending.
		doubleMugs = false;
		addMugs = false;
	}

	void ShowScoreBoost(){
		scoreBoost.GetComponent<Animator>().Play("score_boost");
		// Cleared so the boost animation plays once per run.
		GameManager.Instance.player.scoreBoosterActive = false;
	}
	
	public void UpdateScoreBoostDistance(){
		// Only the label shows the doubled figure, so 123.4 m reads "00247m"; the saved total gets
		// the undoubled whole meters.
		float dist = GameManager.Instance.Distance * 2;
		MasterManager.instance.UpdateTotalDistance(MasterManager.instance.GetTotalDistance() + (int)GameManager.Instance.Distance);
		currentDistance.text = dist.ToString("00000") + "m";
	}


	void ShowNewBest(){
		newBest.SetActive (true);
		Debug.Log("new best");
		newBest.GetComponent<Animator>().Play("new_best");
	}

	public void UpdateInfo(){
		float distance = GameManager.Instance.Distance;

		if(GameManager.Instance.player.scoreBoosterActive){
			ShowScoreBoost();
		}

		int mugcount = GameManager.Instance.player.NumMugs;

		// A new best stays visible only when this run beats bestDistanceAmount, the accumulated
		// total from the previous UpdateInfo call.
		if(!(distance > bestDistanceAmount)){
			newBest.SetActive(false);
		}

		MasterManager.instance.UpdateTotalDistance(MasterManager.instance.GetTotalDistance() + (int)distance);
		// After adding 250 m to a saved 1000, the best label reads "01250m".
		bestDistanceAmount = MasterManager.instance.GetTotalDistance();
		currentDistance.text = distance.ToString("00000") + "m";
		bestDistance.text = bestDistanceAmount.ToString("00000") + "m";
		// "0000" pads to four digits, so 7 mugs read "0007".
		currentMugs.text = mugcount.ToString("0000");
		
		totalMugs.text = totalMugsAmount.ToString("0000");
		totalLives.text = MasterManager.instance.GetLives().ToString("0000");
	}
}

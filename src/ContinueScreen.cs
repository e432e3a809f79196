/*
 * Runs the continue prompt after a failed run: Show reveals it after a delay, freezes the player's
 * body and starts a three-second Countdown. Continue spends a life and resumes the run, or opens
 * the hearts store when none are left; Skip or an expired countdown hides the prompt and opens the
 * end screen.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ContinueScreen : MonoBehaviour {

	public HUD hud;
	public GameObject continueParent;
	public Text countdownText;
	public Text livesText;
	public bool isShowing = false;

	IEnumerator ShowAux(bool show, float delay){
		yield return new WaitForSeconds(delay);
		transform.localScale = Vector3.one;
		continueParent.SetActive(show);
		
		if(show){
			isShowing = show;
			GameManager.Instance.player.GetComponent<Rigidbody2D>().isKinematic = true;
			hud.white_background.SetActive(true);
			livesText.text = MasterManager.instance.GetLives().ToString();
			// Started by name so that StopCoroutine("Countdown") in Continue and Skip can stop it.
			StartCoroutine("Countdown");
		}
	}
	
	public void Show(bool show, float delay = 0){
		if(show){
			transform.localScale = Vector3.zero;
			continueParent.SetActive(true);
		}
		StartCoroutine(ShowAux(show, delay));
		
	}
	
	public void Continue(){
		StopCoroutine("Countdown");
		StartCoroutine("ContinueAux");
	}

	IEnumerator ContinueAux(){
		if(MasterManager.instance.GetLives() > 0){
			livesText.text = MasterManager.instance.GetLives().ToString();
		}
		
		yield return new WaitForSeconds(1);
		Show(false);
		hud.white_background.SetActive(false);

		if(MasterManager.instance.GetLives() > 0){
			isShowing = false;
			// The life is taken only after the one-second wait and the hide.
			MasterManager.instance.UpdateLives(MasterManager.instance.GetLives() - 1);
			GameManager.Instance.ContinueRun();
		}else{
			hud.endScreen.store.ShowHearts();
		}
	}

	public void Skip(){
		StopCoroutine("Countdown");
		isShowing = false;
		Show(false);
		hud.endScreen.Show(true, 0f);
	}
	
	IEnumerator Countdown () {
		int duration = 3;
		while(duration > 0){
			countdownText.text = duration.ToString();
			yield return new WaitForSeconds(1f);
			duration--;
		}
		isShowing = false;
		
		Show(false);
		// A non-zero delay makes EndScreen.Show schedule its screen with Invoke rather than build
		// it at once.
		hud.endScreen.Show(true, 0.001f);
		
	}

}

using UnityEngine;
using UnityEngine.UI;
using System.Collections;

// The HUD banner that shows a completed mission or a found card for a few seconds
public class MissionComplete : MonoBehaviour {

	public static MissionComplete instance = null;

	public Text messageText;
	public float showTime = 2.5f;

	void Awake(){
		instance = this;
		messageText.gameObject.SetActive(false);
	}

	// isMission: titled as a completed mission, else a plain notice; delay: seconds before it shows
	public void ShowMessage(string text, bool isMission, float delay){
		StartCoroutine(ShowMessageAux(text, isMission, delay));
	}

	IEnumerator ShowMessageAux(string text, bool isMission, float delay){
		yield return new WaitForSeconds(delay);

		messageText.text = isMission ? "Mission complete!\n" + text : text;
		messageText.gameObject.SetActive(true);

		CancelInvoke("Hide");
		Invoke("Hide", showTime);
	}

	void Hide(){
		messageText.gameObject.SetActive(false);
	}
}

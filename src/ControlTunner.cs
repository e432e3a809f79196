/*
 * Tuning panel for touch input: Start copies the player's tap time and swipe thresholds into three
 * child sliders, and every Update writes the slider values back to the player and echoes them on
 * labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlTunner : MonoBehaviour {

	Slider maxTapTimeSlider;
	Slider swipeHSlider;
	Slider swipeVSlider;

	void Start () {
		maxTapTimeSlider = transform.FindChild("maxTapTime").GetComponent<Slider>();
		// Seeding must happen before the first Update, or the sliders' own defaults would
		// overwrite the player's settings.
		maxTapTimeSlider.value = GameManager.Instance.player.maxTapTime;

		swipeHSlider = transform.FindChild("swipeH").GetComponent<Slider>();
		swipeHSlider.value = GameManager.Instance.player.minSwipeDistX;

		swipeVSlider = transform.FindChild("swipeV").GetComponent<Slider>();
		swipeVSlider.value = GameManager.Instance.player.minSwipeDistY;
	}
	
	// Update is called once per frame
	void Update () {
		GameManager.Instance.player.maxTapTime = maxTapTimeSlider.value;
		transform.FindChild("maxTapTimeValueLabel").GetComponent<Text>().text = "" + GameManager.Instance.player.maxTapTime;

		GameManager.Instance.player.minSwipeDistX = swipeHSlider.value;
		transform.FindChild("swipeHValueLabel").GetComponent<Text>().text = "" + GameManager.Instance.player.minSwipeDistX;

		GameManager.Instance.player.minSwipeDistY = swipeVSlider.value;
		transform.FindChild("swipeVValueLabel").GetComponent<Text>().text = "" + GameManager.Instance.player.minSwipeDistY;
	}
}

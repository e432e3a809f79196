using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows FPS averaged over windows of just over 0.1 s, the screen refresh rate, and the widest
/// spread seen in smoothed frame time.
/// </summary>
public class FPSCounter : MonoBehaviour {
	
	int numFrames = 0;
	float startTime = 0;
	Text text;
	
	float maxDeltaTime = 0.0f;
	float minDeltaTime = float.MaxValue;
	float maxDeltaOfDeltas = 0.0f;
	
	void Start () {
		startTime = Time.time;
		text = GetComponent<Text>();
	}
	
	void Update () {
		numFrames++; // increments every frame
		
		float elapsedTime = Time.time - startTime;
		
		// once every 0.1 second, update the HUD with updated variables
		if(elapsedTime > 0.1f)
		{
			DisplayFPS(elapsedTime); // calls the FPS display method
			numFrames = 0; // resets the counting of number of frames
			startTime = Time.time; // resets the start time
		}
		
		
		// *** This is the part that calculates the difference between the min and max delta,
		// *** and keeps track of the highest difference ever.
		//
		// Basically, we consider this as just our way to measure how stable or unstable the frame rate is
		if(Time.time > 5f && Time.smoothDeltaTime > 0f)
		{
			// The first 5 seconds are skipped so startup hitches don't set min and max. Neither
			// ever resets, so the spread can only grow.
			if(Time.smoothDeltaTime < minDeltaTime)
				minDeltaTime = Time.smoothDeltaTime;
			if(Time.smoothDeltaTime > maxDeltaTime)
				maxDeltaTime = Time.smoothDeltaTime;
			if((maxDeltaTime-minDeltaTime) > maxDeltaOfDeltas)
				maxDeltaOfDeltas = (maxDeltaTime-minDeltaTime);
		}
	}
	
	// displays the FPS numbers on screen
	void DisplayFPS(float elapsedTime) {
		// Example: 7 frames in 0.116 s gives 60.3, shown as 60.
		text.text = "" + Mathf.RoundToInt(numFrames/elapsedTime) + ",  " + Screen.currentResolution.refreshRate + " Hz";
		text.text += ", D:" + (maxDeltaOfDeltas);
	}
}

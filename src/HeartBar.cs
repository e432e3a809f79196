/*
 * Each frame, reads the player's HeartLevel and tweens the Image fill toward it with LeanTween; a
 * full bar switches to a flashing animation with particles.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeartBar : MonoBehaviour
{
	private Player player;

	/// <summary>
	/// Holds the target of the latest tween, not the fill currently shown, which lags behind while
	/// a tween runs.
	/// </summary>
	private float level;
	public float Level
	{
		get { return level; }
		set
		{
			if (value == level)
			{
				return;
			}

			// Cancels any running tween before starting a new one; the new tween starts from the
			// previous target, not from the fill on screen.
			LeanTween.cancel(this.gameObject);
			LeanTween.value(this.gameObject, UpdateLevel, level, value, animSpeed);
			level = value;
		} 
	}

	public float animSpeed = 0.4f;


	// Use this for initialization
	void Start () 
	{
		player = FindObjectOfType<Player>();
	}

	/// <summary>
	/// Called by LeanTween on each step; the flash and particles start only when the value reaches
	/// 1, for example on the last step of a tween from 0.8 to 1.
	/// </summary>
	private void UpdateLevel(float level)
	{
		GetComponent<Image>().fillAmount = level;
		if (level >= 1)
		{
			GetComponent<Animator>().Play("bar_flash");
            GetComponentInChildren<ParticleSystem>().Play();
		}
		else
		{
			GetComponent<Animator>().Play("idle");
            GetComponentInChildren<ParticleSystem>().Stop();
        }
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The player may not exist yet when Start runs, so the search is repeated every frame
		// until it is found.
		if ( player != null )
		{
			Level = player.HeartLevel;
		}
		else
		{
			player = FindObjectOfType<Player>();
		}
	}
}

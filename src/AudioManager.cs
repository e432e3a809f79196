using UnityEngine;

// The game scene's sounds and music, muted as the menu's options say
public class AudioManager : MonoBehaviour
{
	public static AudioManager Instance { get; private set; }

	public AudioSource music;
	public AudioSource gameStartHorn;
	public AudioSource bumpOnObject;
	public AudioSource waterSplash;
	public AudioSource breakObject;
	public AudioSource swipePower;
	public AudioSource pickupSpecial;
	public AudioSource pickupMug;
	public AudioSource vikingRun;	// loop while the viking runs

	public bool muteSfx { get; private set; }
	private bool muteMusic;

	public AudioManager()
	{
		Instance = this;
	}

	void Awake()
	{
		muteSfx = PlayerPrefs.GetInt("MUTE_SFX", 0) == 1;
		muteMusic = PlayerPrefs.GetInt("MUTE_MUSIC", 0) == 1;

		// some sounds are played without asking muteSfx, so the sources are muted as well
		AudioSource[] sfx = { gameStartHorn, bumpOnObject, waterSplash, breakObject, swipePower, pickupSpecial, pickupMug, vikingRun };
		foreach (AudioSource source in sfx) {
			source.mute = muteSfx;
		}
		music.mute = muteMusic;
	}

	void Start()
	{
		if (!muteMusic)
			music.Play();
	}

	public void PauseAudio(bool paused)
	{
		if (paused) {
			music.Pause();
			vikingRun.Pause();
		}
		else {
			music.UnPause();
			vikingRun.UnPause();
		}
	}

	public void OnVikingRun(bool isRunning)
	{
		if (isRunning && !muteSfx) {
			if (!vikingRun.isPlaying && !GameManager.Instance.IsPaused)
				vikingRun.Play();
		}
		else if (vikingRun.isPlaying) {
			vikingRun.Stop();
		}
	}
}

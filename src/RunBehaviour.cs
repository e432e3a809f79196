using UnityEngine;

// Behaviour of the viking's run state: the dust clouds under his feet while he runs
public class RunBehaviour : StateMachineBehaviour
{
	private ParticleSystem runClouds;

	// Puts the clouds under the viking's feet, still until he runs
	public void Init()
	{
		GameObject runcloud = GameManager.Instance.runcloud;
		runcloud.transform.parent = GameManager.Instance.player.Feet.transform;
		runcloud.transform.localPosition = Vector3.zero;
		runcloud.SetActive(true);
		runClouds = runcloud.GetComponent<ParticleSystem>();
		runClouds.Stop();
	}

	public void ToggleRunClouds(bool val)
	{
		if (val)
			runClouds.Play();
		else
			runClouds.Stop();
	}
}

using UnityEngine;

public class ScoreBoost : MonoBehaviour
{
    public ParticleSystem ps;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
    public void PlayParticles()
	{
        ps.Play();
		// This also refreshes the end screen distance, so HUD.Instance and its endScreen must
		// exist.
		HUD.Instance.endScreen.UpdateScoreBoostDistance();
	}
}

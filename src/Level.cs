using UnityEngine;

// Root component of each level prefab (Asgard's clouds, the village/harbour, Helheim):
// the layers the GameManager drives, the platform that takes the viking to another level and the women
public class Level : MonoBehaviour
{
	public int distanceToAppearAlternatePlatform = 300;	// meters until the alternate platform shows up

	public GameObject cloudsLayer;
	public GameObject upperCloudsLayer;
	public GameObject upperPlatformsLayer;
	public GameObject nearLayer;
	public GameObject bottomPlatformsLayer;
	public GameObject alternatePlatform;	// platform block prefab added to the bottom platforms (the way to another level)
	public WomenGroup women;

	public GameObject GetCloudsLayer()
	{
		return cloudsLayer;
	}

	public GameObject GetUpperCloudsLayer()
	{
		return upperCloudsLayer;
	}

	public GameObject GetUpperPlatformsLayer()
	{
		return upperPlatformsLayer;
	}

	public GameObject GetNearLayer()
	{
		return nearLayer;
	}

	public GameObject GetBottomPlatformsLayer()
	{
		return bottomPlatformsLayer;
	}

	public GameObject GetAlternatePlatform()
	{
		return alternatePlatform;
	}

	public WomenGroup GetWomen()
	{
		return women;
	}
}

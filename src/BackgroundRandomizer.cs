using UnityEngine;

/// <summary>
/// Picks the scenery set at random and shows its background. The platform groups read the set in
/// their Start, so it is picked in Awake.
/// </summary>
public class BackgroundRandomizer : MonoBehaviour {

	public static int currentEnvSet_;
	/// <summary>
	/// One background for each of PlatformRandomizer.envSetVariations_ sets.
	/// </summary>
	public GameObject[] backgrounds_;

	void Awake () {
		RandomizeBackground();
	}

	public void RandomizeBackground() {
		currentEnvSet_ = Random.Range(0, PlatformRandomizer.envSetVariations_);
		for(int i = 0; i < backgrounds_.Length; ++i)
		{
			backgrounds_[i].SetActive(i == currentEnvSet_);
		}
	}
}

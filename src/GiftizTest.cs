using UnityEngine;

/// <summary>
/// The Giftiz button, shown only beside the rankings.
/// </summary>
public class GiftizTest : MonoBehaviour {

	public enum GiftizButtonShowState {
		GBS_Hidden,
		GBS_RankingsShow
	}

	static GiftizTest instance_;

	void Awake () {
		instance_ = this;
	}

	public static void ChangeGiftizButtonState(GiftizButtonShowState state) {
		instance_.renderer.enabled = state == GiftizButtonShowState.GBS_RankingsShow;
	}
}

/*
 * Each Update moves the camera toward the runner's position at the camera's own depth, plus the
 * lead offset_ that SetCamPlayerDirection picks from a direction. Start sets that offset from the
 * runner's first direction, so player_ must be assigned before Start.
 */
using UnityEngine;

/// <summary>
/// Eases toward a point ahead of the runner in its direction, or sits on it exactly while it falls
/// or teleports.
/// </summary>
public class CameraFollow : MonoBehaviour {

	public PlayerControl player_;
	public float lead_ = 3f;
	public float smoothing_ = 5f;

	[HideInInspector]
	public bool reachedTarget_;
	[HideInInspector]
	public bool followPlayerExact_;
	Vector3 offset_;

	void Start () {
		SetCamPlayerDirection(player_.playerDir_);
	}

	void Update () {
		Vector3 target = player_.transform.position;
		target.z = transform.position.z;

		if(followPlayerExact_) {
			transform.position = target;
		}
		else {
			target += offset_;
			// Lerp with 5 × 0.02 = 0.1 closes a tenth of the remaining gap each frame; a gap of 3
			// shrinks to 2.7.
			transform.position = Vector3.Lerp(transform.position, target, smoothing_ * Time.deltaTime);
		}
		// In exact mode the camera sits on the target, so this is always true then.
		reachedTarget_ = (target - transform.position).magnitude < 0.1f;
	}

	public void SetCamPlayerDirection(PlayerControl.PlayerDirection pd) {
		if(pd == PlayerControl.PlayerDirection.PD_Right || pd == PlayerControl.PlayerDirection.PD_RightUpside) {
			offset_ = new Vector3(lead_, 0f, 0f);
		}
		else if(pd == PlayerControl.PlayerDirection.PD_Left || pd == PlayerControl.PlayerDirection.PD_LeftUpside) {
			offset_ = new Vector3(-lead_, 0f, 0f);
		}
		else if(pd == PlayerControl.PlayerDirection.PD_Up || pd == PlayerControl.PlayerDirection.PD_UpUpside) {
			offset_ = new Vector3(0f, lead_, 0f);
		}
		else {
			offset_ = Vector3.zero;
		}
	}
}

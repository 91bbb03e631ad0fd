/*
 * Teleports the player between paired portals. Each portal adds itself to the player's
 * portalList_, takes an index from its parent group's name, and latches on the first player
 * trigger. An exit portal hides and stops the player at once, then after timerMax_ seconds moves
 * the player to the portal whose index is one higher. The non-exit portal there, once its own
 * trigger has fired and its timer runs out, restores the player's direction and visibility, raises
 * the max speed and adds a point.
 */
using UnityEngine;
using System.Collections;

public class Portal : MonoBehaviour {

	int portalIndex_;
	[HideInInspector]
	public PlayerControl.PlayerDirection portalDir_;
	PlayerControl playerControl_;

	bool activated_;

	public AudioClip enterClip;
	public AudioClip exitClip;

	[HideInInspector]
	public bool exit_ = true;
	/// <summary>
	/// Sits at -2 while idle and after firing. Update only counts down from a positive value and
	/// fires once as the timer drops into the range (-1, 0].
	/// </summary>
	float timer_ = -2f;
	float timerMax_ = 0.5f;
	int loopingPortalNum_ = 39;
	
	// Use this for initialization
	void Start () {
		playerControl_ = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerControl>();
		playerControl_.portalList_.Add(this);

		exit_ = name == "PortalExitIsland";
		if(transform.parent.name != "Group0"){
			// The parent name is split on 'p'. For "Group3", parentNum is 3, so the non-exit
			// portal gets index 5 and the exit gets 6. An exit at 6 then targets index 7, the
			// non-exit portal of "Group4". Portals under "Group0" keep index 0.
			string[] num = transform.parent.name.Split('p');
			int parentNum = int.Parse(num[1]);
			if(!exit_){
				portalIndex_ = (parentNum*2)-1;
			}
            else{ 
                portalIndex_ = (parentNum*2);
            }
		}

		portalDir_ = transform.parent.GetComponent<PlatformGroup>().platformDirection_;
	}

	void Update() {
		if(activated_){
			if(timer_ > 0) {
				timer_ -= Time.deltaTime;
			}
			else if(timer_ > -1f){
				timer_ = -2f;
				if(exit_){
					PlayerTeleportTo(portalIndex_+1);
				}
				else{
					PlayerTeleportedFrom();
				}
			}
		}
	}

	void OnTriggerEnter(Collider coll) {
		// activated_ stays true until ResetPortal clears it, so each portal reacts only once.
		if(!activated_ && coll.tag == "Player") {
			activated_ = true;
			timer_ = timerMax_;
			if(exit_) {
				PlayerAppear(false);
			}
		}
	}
	
	void PlayerAppear(bool val) {
		if(val) {
			StartCoroutine(WaitForPlayerDirection());
		}
		else{
			playerControl_.StartMoving(false);
			playerControl_.SetVisibility(false);
			playerControl_.camFollow_.followPlayerExact_= true;
		}

		if(val) AudioSource.PlayClipAtPoint(enterClip, transform.position);
        else{ 
			playerControl_.SetPlayerDirection(PlayerControl.PlayerDirection.PD_Teleporting);
			AudioSource.PlayClipAtPoint(exitClip, transform.position);
		}
	}

	void PlayerTeleportTo(int pIndex) {
		int count = playerControl_.portalList_.Count;
		Portal portalMatch = null;
		for(int i = 0; i < count; i++){
			if(playerControl_.portalList_[i].portalIndex_ == pIndex){
				portalMatch = playerControl_.portalList_[i];
				break;
			}
		}
		
		playerControl_.StartMoving(false);

		// With no portal at the next index, the player goes to the portal indexed
		// loopingPortalNum_ (39, the non-exit portal of "Group20" by the rule in Start), and
		// ResetPortals is called.
		if(!portalMatch){
			for(int i = 0; i < count; i++){
				if(playerControl_.portalList_[i].portalIndex_ == loopingPortalNum_){
					portalMatch = playerControl_.portalList_[i];
					playerControl_.ResetPortals();
					break;
				}
			}
		}

		if(portalMatch){
			playerControl_.transform.position = portalMatch.transform.position;
			playerControl_.SetCamDirection(portalMatch.portalDir_);
		}
	}

	void PlayerTeleportedFrom() {
		playerControl_.SetPlayerDirection(portalDir_);
		PlayerAppear(true);

		playerControl_.IncreaseMaxSpeed();
		GameStateManager.AddScore();
	}

	public void ResetPortal() {
		activated_ = false;
	}

	public IEnumerator WaitForPlayerDirection() {
		yield return (playerControl_.playerDir_ == portalDir_);
		yield return new WaitForSeconds(0.08f); 
		playerControl_.SetVisibility(true);
		yield return new WaitForSeconds(0.08f); 
		playerControl_.StartMoving(true);
		playerControl_.camFollow_.followPlayerExact_= false;
	}
}

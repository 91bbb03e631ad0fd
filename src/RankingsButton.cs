/*
 * Button that opens the rankings panel. Start parks it off-screen, shifted by buttonOffset_ on x
 * in the opposite direction to the panel, and calls Rankings.CallStart. Each frame, touch or mouse
 * positions are raycast against this button's collider. A release on it hides the button, plays a
 * swish, rebuilds the rankings from GameManager.friendDataList and slides the panel in. Holding
 * the pointer over it enlarges the button as a hover. The collider also serves as an on/off flag,
 * since Update does nothing while it is disabled.
 */
using UnityEngine;

public class RankingsButton : MonoBehaviour {

	public PlayerControl pc_;
	public Rankings rankings_;
	Collider prevColl_;

	Vector3 defaultPosition_;
	Vector3 offScreenPosition_;

	// Use this for initialization
	void Start () {
		defaultPosition_ = transform.localPosition;
		offScreenPosition_ = defaultPosition_;
		offScreenPosition_.x -= GameManager.buttonOffset_; 
		transform.localPosition = offScreenPosition_;

		// Rankings.Start is empty, so the panel gets its positions and its off-screen placement
		// only through this call.
		rankings_.CallStart();
	}
	
	// Update is called once per frame
	void Update () {

		if(!collider.enabled)
			return;

		//iOS
		if (Input.touchCount > 0) {
			if (Input.GetTouch(0).phase == TouchPhase.Ended){
				CheckButton(Input.GetTouch(0).position);	
			}
			else{
				CheckButton(Input.GetTouch(0).position, false);
			}
		}
		else {
			if(Application.platform != RuntimePlatform.IPhonePlayer
			   && Application.platform != RuntimePlatform.Android){
				// On desktop the scale is reset each frame, and the mouse checks below can then
				// set hover size again in the same frame.
				transform.localScale = new Vector3(GameManager.buttonDefaultSize_*0.9f, GameManager.buttonDefaultSize_*0.9f, GameManager.buttonDefaultSize_*0.9f);
				// Clearing prevColl_ when no button is held lets the next hover play its sound
				// again.
				if(!Input.GetMouseButton(0)) prevColl_ = null;
			}
		}


		//Check if buttons are pressed 
		if(Input.GetMouseButtonUp(0)){
			CheckButton(Input.mousePosition);			
		}
		else if(Input.GetMouseButton(0)){
			CheckButton(Input.mousePosition,false);
		}
	}

	void CheckButton(Vector3 touchVec, bool clicked = true)
	{ 
		Ray ray = Camera.main.ScreenPointToRay(touchVec);
		RaycastHit hit;

		// When the nearest hit is another collider, the button goes back to its default size.
		if (Physics.Raycast(ray, out hit)) {
			if (hit.collider == this.collider) {
				if(clicked) {
					ShowButton(false);
					AudioSource.PlayClipAtPoint(pc_.swishClip, pc_.transform.position);
					rankings_.UpdateRankings(ref GameManager.friendDataList);
					rankings_.MoveIn(true);
				}
				else {
					// The hover sound plays only on the first hovered frame after prevColl_ was
					// cleared.
					if(prevColl_ == null)
						AudioSource.PlayClipAtPoint(pc_.buttonHoverClip, pc_.transform.position);
					prevColl_ = collider;
					transform.localScale = new Vector3(GameManager.buttonHoverSize_*0.9f, GameManager.buttonHoverSize_*0.9f, GameManager.buttonHoverSize_*0.9f);
				}
			}
			else{
				transform.localScale = new Vector3(GameManager.buttonDefaultSize_*0.9f, GameManager.buttonDefaultSize_*0.9f, GameManager.buttonDefaultSize_*0.9f);
			}
		}
		else{
			transform.localScale = new Vector3(GameManager.buttonDefaultSize_*0.9f, GameManager.buttonDefaultSize_*0.9f, GameManager.buttonDefaultSize_*0.9f);
			prevColl_ = null;
		}
	}

	public void ShowButton (bool val) {
		// The collider is turned off in both cases. Only ShowButtonOn, run when the 0.6 s show
		// tween ends, turns it back on.
		collider.enabled = false;

		if(!val){
			iTween.MoveTo(gameObject, iTween.Hash("position", offScreenPosition_,
			                                      "islocal",  true,
			                                      "easetype", iTween.EaseType.easeInOutSine, 
			                                      "time", 0.4f ));
			prevColl_ = null;
			transform.localScale = new Vector3(GameManager.buttonDefaultSize_*0.9f, GameManager.buttonDefaultSize_*0.9f, GameManager.buttonDefaultSize_*0.9f);
		}
		else{
			iTween.MoveTo(gameObject, iTween.Hash("position", defaultPosition_,
			                                         "islocal",  true,
			                                         "easetype", iTween.EaseType.easeInOutSine, 
			                                         "time", 0.6f,
			                                         "onComplete", "ShowButtonOn", 
			                                         "onCompleteTarget", gameObject));
		}


	}
	
	public void ShowButtonOn() {
		collider.enabled = true;
	}
}

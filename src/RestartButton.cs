/*
 * Restart button shown at the end of a run. It starts off-screen, shifted by buttonOffset_ on x.
 * ShowButton(true) slides it in, calls GiftizTest.ChangeGiftizButtonState, and re-enables the
 * collider only when the tween ends. A release on it hides the end buttons, resets the player
 * position and slides the rankings panel out. Holding the pointer over it gives the hover size and
 * sound.
 */
using UnityEngine;

public class RestartButton : MonoBehaviour {

	public PlayerControl pc_;
	public Rankings rankings_;
	public GameManager gameManager_;
	Collider prevColl_;

	Vector3 defaultPosition_;
	Vector3 offScreenPosition_;

	// Use this for initialization
	void Start () {
		defaultPosition_ = transform.localPosition;
		offScreenPosition_ = defaultPosition_;
		offScreenPosition_.x += GameManager.buttonOffset_; 
		transform.localPosition = offScreenPosition_;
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
				transform.localScale = new Vector3(GameManager.buttonDefaultSize_*0.9f, GameManager.buttonDefaultSize_*0.9f, GameManager.buttonDefaultSize_*0.9f);
				// prevColl_ is cleared only when no mouse button is held, so a held drag does not
				// replay the hover sound.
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
		// While fbWindowOpen or rankings loading_ is set, releases are ignored but hovering still
		// works.
		if(gameManager_.fbWindowOpen || rankings_.loading_){
			if(clicked) return;
		}

		Ray ray = Camera.main.ScreenPointToRay(touchVec);
		RaycastHit hit;
		
		if (Physics.Raycast(ray, out hit)) {
			if (hit.collider == this.collider) {
				if(clicked) {
					pc_.ShowEndButtons(false);
					pc_.ResetPosition();
					// MoveIn(false) turns the rankings object off when its tween ends.
					rankings_.MoveIn(false);
				}
				else {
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
		// The collider is turned off at once, so Update ignores input until ShowButtonOn runs
		// after the show tween.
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

			GiftizTest.ChangeGiftizButtonState(GiftizTest.GiftizButtonShowState.GBS_RankingsShow);
			
		}

	}
	
	public void ShowButtonOn() {
		collider.enabled = true;
	}

}

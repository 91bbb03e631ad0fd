/*
 * Page-up or page-down button for the rankings panel, chosen by isUpScroll_. Rankings shows or
 * hides it at once through ShowButton, which toggles both the collider and the renderer. A release
 * on it scrolls GameManager.friendDataList by one page, then blocks further scrolls for 0.15 s.
 */
using UnityEngine;
using System.Collections;

public class ScrollButton : MonoBehaviour {

	public PlayerControl pc_;
	public Rankings rankings_;
	public GameManager gameManager_;
	Collider prevColl_;

	public bool isUpScroll_;

	bool canClick_ = true;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if(!collider.enabled) return;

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
				// The scale is half of GameManager.buttonDefaultSize_, unlike the 0.9 factor used
				// by the other buttons.
				transform.localScale = new Vector3(GameManager.buttonDefaultSize_*0.5f, GameManager.buttonDefaultSize_*0.5f, GameManager.buttonDefaultSize_*0.5f);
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
		// Releases are dropped while fbWindowOpen or loading_ is set, but hovering still works.
		if(gameManager_.fbWindowOpen || rankings_.loading_){
			if(clicked) return;
		}

		Ray ray = Camera.main.ScreenPointToRay(touchVec);
		RaycastHit hit;
		
		if (Physics.Raycast(ray, out hit)) {
			if (hit.collider == this.collider) {
				if(clicked) {
					// A second release within 0.15 s is ignored, though the button still returns
					// to its default size.
					if(canClick_){
						rankings_.ScrollRankingsPage(ref GameManager.friendDataList, isUpScroll_);
						StartCoroutine("SetCanClick");
					}
					transform.localScale = new Vector3(GameManager.buttonDefaultSize_*0.5f, GameManager.buttonDefaultSize_*0.5f, GameManager.buttonDefaultSize_*0.5f);
				}
				else {
					if(prevColl_ == null)
						AudioSource.PlayClipAtPoint(pc_.buttonHoverClip, pc_.transform.position);
					prevColl_ = collider;
					transform.localScale = new Vector3(GameManager.buttonHoverSize_*0.5f, GameManager.buttonHoverSize_*0.5f, GameManager.buttonHoverSize_*0.5f);
				}
			}
			else{
				transform.localScale = new Vector3(GameManager.buttonDefaultSize_*0.5f, GameManager.buttonDefaultSize_*0.5f, GameManager.buttonDefaultSize_*0.5f);
			}
		}
		else{
			transform.localScale = new Vector3(GameManager.buttonDefaultSize_*0.5f, GameManager.buttonDefaultSize_*0.5f, GameManager.buttonDefaultSize_*0.5f);
			prevColl_ = null;
		}
	}
	
	public void ShowButton (bool val) {
		// While the collider is off, Update returns at once, so a hidden button ignores all input.
		collider.enabled = val;
		renderer.enabled = val;
	}

	IEnumerator SetCanClick() {
		canClick_ = false;
		yield return new WaitForSeconds(0.15f);
		canClick_ = true;
	}
}

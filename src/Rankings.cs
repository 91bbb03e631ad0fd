/*
 * Shows a paged friend leaderboard. UpdateRankings sorts the list by descending score, clears the
 * texts and photo slots, and draws the first page. ScrollRankingsPage then steps through pages of
 * maxRanks_ entries and keeps the scroll buttons in step. CallStart must run before MoveIn, since
 * it records the on-screen position and parks the panel off-screen. While FB.IsLoggedIn is false,
 * Update passes touch and mouse input to GameManager.CheckButton.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Rankings : MonoBehaviour {

	public static int maxCharsInName_ = 18;
	public TextMesh rankingNameText_;
	public TextMesh rankingScoreText_;
	public TextMesh rankingWarningText_;
	public Transform picParent_;
	public Transform picBorderParent_;
	public GameManager gameManager_;
	public SpriteRenderer btnFbLoginRenderer_;
	public BoxCollider btnFbLoginColl_;
	Collider prevColl_;
	public PlayerControl pc_;

	public ScrollButton btnScrollUp_;
	public ScrollButton btnScrollDown_;

	[HideInInspector]
	public bool loading_;

	List<SpriteRenderer> friendPhotoList_ = new List<SpriteRenderer>();
	List<SpriteRenderer> friendPhotoBorderList_ = new List<SpriteRenderer>();

	int currentRankingsPage_;
	int maxRanks_ = 8;

	Vector3 defaultPosition_;
	Vector3 offScreenPosition_;

	void Start () {
	}
	
	public void CallStart() {
		//End button default
		defaultPosition_ = transform.localPosition;
		// The off-screen position is the default one shifted by GameManager.buttonOffset_ on x.
		// The panel starts there, and MoveIn tweens between the two positions.
		offScreenPosition_ = defaultPosition_;
		offScreenPosition_.x += GameManager.buttonOffset_; 
		transform.localPosition = offScreenPosition_;
	}

	void Update () {
		//Fb button
		if(!FB.IsLoggedIn) {
		
			//iOS
			if (Input.touchCount > 0) {
				// A touch that has ended counts as a click. Any other phase is passed with clicked
				// false, which means a hover.
				if (Input.GetTouch(0).phase == TouchPhase.Ended){
					gameManager_.CheckButton(Input.GetTouch(0).position);	
				}
				else{
					gameManager_.CheckButton(Input.GetTouch(0).position, false);
				}
			}
			else {
				if(Application.platform != RuntimePlatform.IPhonePlayer
				   && Application.platform != RuntimePlatform.Android){
					btnFbLoginRenderer_.transform.localScale = new Vector3(GameManager.buttonDefaultSize_, GameManager.buttonDefaultSize_, GameManager.buttonDefaultSize_);
					prevColl_ = null;
				}
			}

			//Check if buttons are pressed 
			if(Input.GetMouseButtonUp(0)){
				gameManager_.CheckButton(Input.mousePosition);			
			}
			else if(Input.GetMouseButton(0)){
				gameManager_.CheckButton(Input.mousePosition,false);
			}
		}

		// The warning renderer follows fbWindowOpen every frame, whether or not the player is
		// logged in.
		gameManager_.fbWarningRenderer_.enabled = gameManager_.fbWindowOpen;
	}

	void OnDisable() {
		btnFbLoginColl_.enabled = false;
		GameStateManager.inRankings_ = false;

	}

	/// <summary>
	/// Prepares the panel for a fresh list. It puts the texts on the UI layer one order above this
	/// renderer, clears them, hides the invite warning by setting its alpha to zero, and hides the
	/// login button.
	/// </summary>
	void StartUp() {
		rankingNameText_.renderer.sortingLayerName = "UI";
		rankingNameText_.renderer.sortingOrder = renderer.sortingOrder + 1;
		rankingScoreText_.renderer.sortingLayerName = "UI";
		rankingScoreText_.renderer.sortingOrder = renderer.sortingOrder + 1;

		rankingWarningText_.renderer.sortingLayerName = "UI";
		rankingWarningText_.renderer.sortingOrder = renderer.sortingOrder + 1;

		rankingNameText_.text = "";
		rankingScoreText_.text = "";
		rankingWarningText_.text = "Invite your Friends" + System.Environment.NewLine + "to play!";
		rankingWarningText_.color = new Color(rankingWarningText_.color.r, 
		                                      rankingWarningText_.color.g, 
		                                      rankingWarningText_.color.b,
		                                      0);

		// Photo slots are looked up by name only on the first call. This needs children named
		// FriendPic0 to FriendPic7 and FriendPicBorder0 to FriendPicBorder7.
		if(friendPhotoList_.Count == 0){
			for(int i = 0; i < maxRanks_; i++){
				SpriteRenderer photo = picParent_.FindChild("FriendPic"+i).GetComponent<SpriteRenderer>();
				friendPhotoList_.Add(photo);
				photo.enabled = false;
				SpriteRenderer photoBorder = picBorderParent_.FindChild("FriendPicBorder"+i).GetComponent<SpriteRenderer>();
				friendPhotoBorderList_.Add(photoBorder);
				photoBorder.enabled = false;
			}
		}
		
		btnFbLoginColl_.enabled = false;
		gameManager_.ShowFbButton(false);

		loading_ = false;
		currentRankingsPage_ = 0;
	}
	
	/// <summary>
	/// The list is passed by ref and replaced by its sorted copy, so the caller's list stays sorted
	/// for later ScrollRankingsPage calls.
	/// </summary>
	public void UpdateRankings(ref List<GameManager.FriendData> list) {
		gameManager_.QueryScore(true);
		StartUp();

		gameObject.SetActive(true);
		GameStateManager.inRankings_ = true;
		
		//order friends
		list = list.OrderBy(x=>x.score).ToList();
		list.Reverse();
		rankingNameText_.text = "";
		rankingScoreText_.text = "";

		int count = list.Count;

		btnScrollUp_.ShowButton(false);
		// Down scroll appears only with more than 8 entries; for example, 9 entries make a second
		// page.
		btnScrollDown_.ShowButton(count > maxRanks_);

		if(!FB.IsLoggedIn) {
			btnFbLoginRenderer_.enabled = true;
			btnFbLoginColl_.enabled = true;
			gameManager_.ShowFbButton(true);
		}

		//If no friends
		if(count <= 0) {
			rankingWarningText_.color = new Color(rankingWarningText_.color.r, 
			                                      rankingWarningText_.color.g, 
			                                      rankingWarningText_.color.b,
			                                      1);
		}

		for(int i = 0; i < maxRanks_; i++){
			friendPhotoList_[i].enabled = false;
			friendPhotoBorderList_[i].enabled = false;
		}

		UpdateRankingsPage(ref list, 0);
		
	}

	public void LoggingIn() {
		rankingNameText_.text = "Loading...";
	}

	/// <summary>
	/// Clears loading_, which RestartButton and ScrollButton check before acting on clicks.
	/// </summary>
	public void OnLoggedIn() {
		pc_.CheckUserPic();
		UpdateRankings(ref GameManager.friendDataList);
		loading_ = false;
	}

	public void MoveIn(bool movingIn) {
		if(!movingIn) {

			// Moving out turns the whole object off when the 0.4 s tween ends, which runs
			// OnDisable and clears inRankings_.
			iTween.MoveTo(gameObject, iTween.Hash("position", offScreenPosition_,
			                                         "islocal",  true,
			                                         "easetype", iTween.EaseType.easeInOutSine, 
			                                         "time", 0.4f,
			                                         "onComplete", "DisableGameObject",
			                                         "onCompleteTarget", gameObject));
			gameManager_.ShowFbButton(false);
		}
		else{
			iTween.MoveTo(gameObject, iTween.Hash("position", defaultPosition_,
			                                         "islocal",  true,
			                                         "easetype", iTween.EaseType.easeInOutSine, 
			                                         "time", 0.4f));
		}
	}

	public void DisableGameObject() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Page p starts at index 8*p. With 20 entries, pages 0, 1 and 2 start at 0, 8 and 16. On page
	/// 2 the test 20 &gt; 24 fails, so scrolling down only hides the button.
	/// </summary>
	public void ScrollRankingsPage(ref List<GameManager.FriendData> list, bool scrollUp){

		if(scrollUp && currentRankingsPage_ == 0) return;

		if(!scrollUp){
			if(list.Count > (currentRankingsPage_ + 1) * maxRanks_){
				currentRankingsPage_++;
				UpdateRankingsPage(ref list, maxRanks_ * currentRankingsPage_);
				btnScrollUp_.ShowButton(true);
			}
			else{ 
				btnScrollDown_.ShowButton(false);
			}
		}
		else {
			currentRankingsPage_--;
			UpdateRankingsPage(ref list, maxRanks_ * currentRankingsPage_);
			btnScrollDown_.ShowButton(true);
		}

		// These checks bring both buttons in line with the page reached, whichever branch ran.
		if(currentRankingsPage_ <= 0) {
			currentRankingsPage_ = 0;
			btnScrollUp_.ShowButton(false);
		}
		if(list.Count <= (currentRankingsPage_ + 1) * maxRanks_){
			btnScrollDown_.ShowButton(false);
		}

	}

	void UpdateRankingsPage(ref List<GameManager.FriendData> list, int startingIndex) {
		rankingNameText_.text = "";
		rankingScoreText_.text = "";
		for(int i = 0; i < maxRanks_; i++){
			friendPhotoList_[i].enabled = false;
			friendPhotoBorderList_[i].enabled = false;
		}

		int count = list.Count;

		int row = 0;
		for(int i = startingIndex; i < startingIndex+maxRanks_; i++){
			//Full list of friends loaded
			if(i >= count) return;
			string username = list[i].username;
			// A 25-character name is cut to 18 characters plus "...", giving 21.
			if(username.Length > maxCharsInName_) {
				username = username.Remove(maxCharsInName_);
				username += "...";
			}
			// Every entry is followed by a blank line in both columns, so names and scores stay
			// aligned.
			rankingNameText_.text += username + System.Environment.NewLine;
			rankingNameText_.text += System.Environment.NewLine;
			rankingScoreText_.text += list[i].score + System.Environment.NewLine;
			rankingScoreText_.text += System.Environment.NewLine;
			// row counts the rows on this page while i indexes the whole list. A photo slot is shown
			// only if it already holds a sprite, whose rect origin is reused with a 128x128 size.
			if(friendPhotoList_[row] && friendPhotoList_[row].sprite){
				Rect rect = new Rect(friendPhotoList_[row].sprite.rect.x,
				                     friendPhotoList_[row].sprite.rect.y,
				                     128,128);
				// Without a texture the slot stays hidden.
				if(list[i].texture != null){
					friendPhotoList_[row].sprite = Sprite.Create(list[i].texture, rect, new Vector2(0.5f,0.5f));
					friendPhotoList_[row].enabled = true;
					friendPhotoBorderList_[row].enabled = true;
				}
			}
			row++;

		}
	}

}

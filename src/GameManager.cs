using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

/// <summary>
/// Starts the Facebook SDK, then lets the player start and steps aside. Signs in from the Rankings'
/// Facebook button and fills friendDataList with the friends' scores and pictures; shows the ads.
/// </summary>
public class GameManager : MonoBehaviour {

	public class FriendData {
		public string id;
		public string username;
		public int score;
		public Texture2D texture;
	}

	public static float buttonDefaultSize_ = 1f;
	public static float buttonHoverSize_ = 1.2f;
	public static float buttonOffset_ = 20f;
	public static List<FriendData> friendDataList = new List<FriendData>();

	[HideInInspector]
	public bool fbWindowOpen;
	public Renderer fbWarningRenderer_;
	public PlayerControl pc_;
	public Rankings rankings_;
	Collider prevColl_;

	void Start () {
		FB.Init(OnInitComplete);
	}

	void OnInitComplete() {
		pc_.gameManagerLoaded_ = true;
		enabled = false;
	}

	/// <summary>
	/// The Rankings' Facebook button: hover grows it with a sound, a click opens the sign-in.
	/// </summary>
	public void CheckButton(Vector3 touchVec, bool clicked = true)
	{
		if(fbWindowOpen || rankings_.loading_){
			if(clicked) return;
		}

		Transform button = rankings_.btnFbLoginRenderer_.transform;
		Ray ray = Camera.main.ScreenPointToRay(touchVec);
		RaycastHit hit;

		if (Physics.Raycast(ray, out hit) && hit.collider == rankings_.btnFbLoginColl_) {
			if(clicked) {
				fbWindowOpen = true;
				rankings_.loading_ = true;
				rankings_.LoggingIn();
				FB.Login("publish_actions", OnLoggedIn);
			}
			else {
				if(prevColl_ == null)
					AudioSource.PlayClipAtPoint(pc_.buttonHoverClip, pc_.transform.position);
				prevColl_ = hit.collider;
				button.localScale = new Vector3(buttonHoverSize_, buttonHoverSize_, buttonHoverSize_);
			}
		}
		else {
			button.localScale = new Vector3(buttonDefaultSize_, buttonDefaultSize_, buttonDefaultSize_);
			prevColl_ = null;
		}
	}

	void OnLoggedIn(FBResult result) {
		fbWindowOpen = false;
		// A refused sign-in puts the rankings back as they were signed out.
		if(!FB.IsLoggedIn) {
			rankings_.UpdateRankings(ref friendDataList);
			return;
		}

		FB.API("/me/picture?width=128&height=128", HttpMethod.GET, OnUserPicture);
		FB.API("/app/scores", HttpMethod.GET, OnScores);
	}

	void OnUserPicture(FBResult result) {
		GameStateManager.UserTexture = result.Texture;
	}

	/// <summary>
	/// Updates the friends' scores, adding and fetching the picture of each friend not yet known.
	/// While signing in, the player then waits for the pictures in LoadPicture, on the rankings,
	/// which stay active until it ends.
	/// </summary>
	void OnScores(FBResult result) {
		JSONNode data = JSON.Parse(result.Text)["data"];
		for(int i = 0; i < data.Count; i++) {
			string id = data[i]["user"]["id"].Value;
			FriendData friend = friendDataList.Find(f => f.id == id);
			if(friend == null) {
				friend = new FriendData();
				friend.id = id;
				friend.username = data[i]["user"]["name"].Value;
				friendDataList.Add(friend);
				FB.API("/" + id + "/picture?width=128&height=128", HttpMethod.GET, r => friend.texture = r.Texture);
			}
			friend.score = data[i]["score"].AsInt;
		}

		if(rankings_.loading_) {
			rankings_.StartCoroutine(pc_.LoadPicture());
		}
	}

	/// <summary>
	/// Signed in, posts the high score when asked and refreshes the friends' scores.
	/// </summary>
	public void QueryScore(bool postScore) {
		if(!FB.IsLoggedIn) return;

		if(postScore) {
			Dictionary<string, string> form = new Dictionary<string, string>();
			form["score"] = GameStateManager.HighScore.ToString();
			FB.API("/me/scores", HttpMethod.POST, null, form);
		}
		FB.API("/app/scores", HttpMethod.GET, OnScores);
	}

	public void ShowFbButton(bool val) {
		rankings_.btnFbLoginRenderer_.enabled = val;
		rankings_.btnFbLoginColl_.enabled = val;
	}

	public void ShowAdBuddizAd() {
		AdBuddizBinding.ShowAd();
	}

	public void CreateAdBanner() {
		AdBanner.Create();
	}

	public void DestroyAdBanner() {
		AdBanner.Destroy();
	}
}

// The start: plays Unity's part. It builds in code the scene that Unity would load, wires the
// scripts' public fields, then reads one command a line from standard input and runs the frames:
//   wait SECONDS   frames with no input
//   tap            a touch that begins, for one frame
//   click NAME     the mouse held, then released, over the named object
//   show           what the player sees
using System;
using System.Globalization;
using UnityEngine;

public class Scene
{
	/// <summary>
	/// Group n sits at x 40n, so the 21 groups start from x 0 to x 800.
	/// </summary>
	public const int groupCount_ = 21;
	public const float groupLength_ = 10f;
	/// <summary>
	/// The gap opens 4 along the run and is 4 wide, so the far wall begins at 8 and its ledge at
	/// 8.5.
	/// </summary>
	public const float gapStart_ = 4f, gapWidth_ = 4f;

	/// <summary>
	/// Groups take these in turn by index mod 5, so groups 0, 5, 10, 15 and 20 run right.
	/// </summary>
	static readonly PlayerControl.PlayerDirection[] directions_ = {
		PlayerControl.PlayerDirection.PD_Right, PlayerControl.PlayerDirection.PD_Up,
		PlayerControl.PlayerDirection.PD_RightUpside, PlayerControl.PlayerDirection.PD_Left,
		PlayerControl.PlayerDirection.PD_UpUpside
	};

	public PlayerControl player_;
	public CameraFollow camera_;
	public Rankings rankings_;
	public GameManager gameManager_;

	/// <summary>
	/// Commands are read until standard input ends, which ends the program with no further frames.
	/// </summary>
	public static void Main()
	{
		Scene scene = new Scene();
		string line;
		while((line = Console.ReadLine()) != null) scene.Command(line);
	}

	public Scene()
	{
		// Clears objects, coroutines, input and the stubs' state first, so a second Scene in one
		// process starts from nothing.
		Host.Reset();

		GameObject playerGO = New("Player", null, Vector3.zero);
		playerGO.tag = "Player";
		playerGO.layer = 8;
		playerGO.AddComponent<CharacterController>();
		// The runner's visible part is a child named CharacterSprite; Show finds it by that name
		// to report the runner hidden or visible.
		New("CharacterSprite", playerGO, Vector3.zero).AddComponent<Animator>().gameObject.AddComponent<SpriteRenderer>();
		player_ = playerGO.AddComponent<PlayerControl>();
		player_.maxSpeed = 0.1f;
		player_.absoluteMaxSpeed = 0.12f;
		player_.maxSpeedIncrease = 0.002f;
		player_.gravityValue_ = 0.5f;
		player_.jumpForce = 15f;
		player_.jumpClips = new[] { Clip("jump1"), Clip("jump2") };
		player_.deathClips = new[] { Clip("death1"), Clip("death2") };
		player_.swishClip = Clip("swish");
		player_.buttonHoverClip = Clip("hover");
		player_.userPic_ = Sprite("UserPic", playerGO, new Vector3(-1f, 1.5f), false);
		player_.userPicBorder_ = Sprite("UserPicBorder", playerGO, new Vector3(-1f, 1.5f), false);

		GameObject cameraGO = New("Main Camera", null, new Vector3(0f, 0f, -10f));
		cameraGO.tag = "MainCamera";
		cameraGO.AddComponent<Camera>();
		camera_ = cameraGO.AddComponent<CameraFollow>();
		camera_.player_ = player_;
		player_.camFollow_ = camera_;

		// The texts are children of the camera at local depth 5, so they stay on screen as the
		// camera follows the runner.
		player_.instructionsText_ = Text("Instructions", cameraGO, new Vector3(0f, 1f, 5f), "");
		player_.welcomeText_ = Text("Welcome", cameraGO, new Vector3(0f, 3f, 5f), "");
		player_.newHighscoreText_ = Text("NewHighscore", cameraGO, new Vector3(0f, 2f, 5f), "New Highscore!");
		Text("Score", cameraGO, new Vector3(-8f, 4.5f, 5f), "").gameObject.AddComponent<Score>();
		Text("HighScore", cameraGO, new Vector3(8f, 4.5f, 5f), "").gameObject.AddComponent<Score>().isHighScore_ = true;

		BackgroundRandomizer background = New("BackgroundRandomizer", null, Vector3.zero).AddComponent<BackgroundRandomizer>();
		background.backgrounds_ = new[] { Sprite("Background1", cameraGO, new Vector3(0f, 0f, 9f), true).gameObject,
			Sprite("Background2", cameraGO, new Vector3(0f, 0f, 9f), true).gameObject };
		FriendPhotoController photos = New("FriendPhotoController", null, Vector3.zero).AddComponent<FriendPhotoController>();
		photos.backgroundRandomizer_ = background;
		player_.friendPhotoController_ = photos;
		New("GameStateManager", null, Vector3.zero).AddComponent<GameStateManager>().pc_ = player_;

		gameManager_ = New("GameManager", null, Vector3.zero).AddComponent<GameManager>();
		gameManager_.pc_ = player_;
		player_.gameManager_ = gameManager_;

		// The panel's buttons sit at local depth 3.5 under the camera, nearer than the restart and
		// rankings buttons at 5; Physics.Raycast takes the lowest min z, so where they overlap a
		// click hits the panel's button.
		GameObject panel = New("Rankings", cameraGO, new Vector3(0f, 0f, 4f));
		panel.AddComponent<SpriteRenderer>();
		rankings_ = panel.AddComponent<Rankings>();
		rankings_.pc_ = player_;
		rankings_.gameManager_ = gameManager_;
		rankings_.rankingNameText_ = Text("RankingNames", panel, new Vector3(-2f, 3f), "");
		rankings_.rankingScoreText_ = Text("RankingScores", panel, new Vector3(3f, 3f), "");
		rankings_.rankingWarningText_ = Text("RankingWarning", panel, Vector3.zero, "");
		rankings_.picParent_ = New("FriendPics", panel, new Vector3(-6f, 0f)).transform;
		rankings_.picBorderParent_ = New("FriendPicBorders", panel, new Vector3(-6f, 0f)).transform;
		// Eight photo slots and borders, 0.8 apart downward from y 3 to y -2.6.
		for(int i = 0; i < 8; i++)
		{
			Sprite("FriendPic" + i, rankings_.picParent_.gameObject, new Vector3(0f, 3f - i * 0.8f), false);
			Sprite("FriendPicBorder" + i, rankings_.picBorderParent_.gameObject, new Vector3(0f, 3f - i * 0.8f), false);
		}
		rankings_.btnFbLoginRenderer_ = Sprite("FacebookButton", panel, new Vector3(0f, -1.5f, -0.5f), false);
		rankings_.btnFbLoginColl_ = Box(rankings_.btnFbLoginRenderer_.gameObject, Vector3.zero, new Vector3(2f, 1f, 1f), false);
		// The sign-in button's renderer and box both start off; GameManager.ShowFbButton switches
		// them together.
		rankings_.btnFbLoginColl_.enabled = false;
		gameManager_.fbWarningRenderer_ = Sprite("FacebookWarning", panel, new Vector3(0f, -3f, -0.5f), false);
		gameManager_.rankings_ = rankings_;
		rankings_.btnScrollUp_ = ScrollButton("ScrollUp", panel, new Vector3(6f, 2f, -0.5f), true);
		rankings_.btnScrollDown_ = ScrollButton("ScrollDown", panel, new Vector3(6f, -2f, -0.5f), false);
		player_.rankings_ = rankings_;

		GameObject restartGO = Sprite("RestartButton", cameraGO, new Vector3(3f, -2f, 5f), true).gameObject;
		// Button boxes are not triggers, so CheckTriggers never sends them OnTriggerEnter, while
		// Physics.Raycast, which ignores isTrigger, still finds them.
		Box(restartGO, Vector3.zero, new Vector3(2f, 1f, 1f), false);
		player_.restartButton_ = restartGO.AddComponent<RestartButton>();
		player_.restartButton_.pc_ = player_;
		player_.restartButton_.rankings_ = rankings_;
		player_.restartButton_.gameManager_ = gameManager_;
		GameObject rankingsGO = Sprite("RankingsButton", cameraGO, new Vector3(-3f, -2f, 5f), true).gameObject;
		Box(rankingsGO, Vector3.zero, new Vector3(2f, 1f, 1f), false);
		player_.rankingsButton_ = rankingsGO.AddComponent<RankingsButton>();
		player_.rankingsButton_.pc_ = player_;
		player_.rankingsButton_.rankings_ = rankings_;
		Sprite("GiftizButton", cameraGO, new Vector3(7f, -4f, 5f), false).gameObject.AddComponent<GiftizTest>();

		// Groups are built after photos exists, so each PlatformGroup has it as fpc_ before any
		// Awake or Start runs.
		for(int n = 0; n < groupCount_; n++) Group(n, photos);

		GameObject removerGO = New("Remover", null, new Vector3(400f, -25f));
		// This trigger spans x -100 to 900 and y -35 to -15, below every group's boxes, none of
		// which reaches lower than the gap walls' y -3.5.
		Box(removerGO, Vector3.zero, new Vector3(1000f, 20f, 1f), true);
		Remover remover = removerGO.AddComponent<Remover>();
		remover.pc_ = player_;
		remover.camFollow_ = camera_;

		// The scene is loaded: Awake and Start run before the player can do anything.
		Host.Frame();
	}

	/// <summary>
	/// Group N lies at (40 N, 0) and runs 10 along its direction from its entry portal, with the
	/// ground on the side gravity pulls to; groups 0 and 20 have a gap to jump.
	/// </summary>
	void Group(int n, FriendPhotoController photos)
	{
		// The last group runs right whatever groupCount_ is; with 21 groups it would anyway, as 20
		// mod 5 is 0.
		PlayerControl.PlayerDirection dir = n == groupCount_ - 1 ? directions_[0] : directions_[n % directions_.Length];
		// run is the unit direction of travel and down the side the ground is on; PD_Up gives run
		// (0, 1) and down (1, 0), so the ground lies to the right of a column going up.
		Vector3 run = Run(dir), down = Down(dir);
		GameObject group = New("Group" + n, null, new Vector3(40f * n, 0f));
		PlatformGroup platformGroup = group.AddComponent<PlatformGroup>();
		platformGroup.platformDirection_ = dir;
		platformGroup.fpc_ = photos;

		bool gap = n == 0 || n == groupCount_ - 1;
		// Gap groups stop the platform 4 along the run; the others run from -1 to 11, one past
		// each end of the 10.
		float end = gap ? gapStart_ : groupLength_ + 1f;
		GameObject platform = Ground("Platform", group, -1f, end, 0f, 1f, run, down);
		platform.AddComponent<PlatformRandomizer>();
		foreach(string tile in new[] { "PlatformTile1", "GrassTile1", "PlatformTile2", "GrassTile2" })
		{
			for(int i = 0; i < 4; i++) Sprite(tile, platform, Vector3.zero, true);
		}
		if(gap)
		{
			// The ground is set back from the wall's face, so a runner that falls short slides down.
			Sprite("Ledge", Ground("Ledge", group, gapStart_ + gapWidth_ + 0.5f, groupLength_ + 1f, 0f, 0.2f, run, down), Vector3.zero, true);
			// The wall, from 8 to 11 and 3 thick, loses the Ground tag that Ground gives it but
			// keeps layer 9; the ledge keeps the tag.
			Ground("Wall", group, gapStart_ + gapWidth_, groupLength_ + 1f, 0f, 3f, run, down).tag = "Untagged";
		}

		// Signs start 2 along the run and 2 against gravity, one unit apart, one for each photo a
		// group can hold.
		GameObject signs = New("Signs", group, run * 2f - down * 2f);
		for(int i = 0; i < photos.maxPhotosPerPlatformGroup_; i++)
		{
			Sprite("Sign" + i, signs, run * i, false).gameObject.AddComponent<FriendPhotoSign>();
		}

		if(n > 0) Portal("PortalEntryIsland", group, Vector3.zero, Size(run, down, 2f, 2f), Vector3.zero);
		// The exit box is 2 along and 8 across with its centre 2 against gravity; in a
		// right-running group it spans x 9 to 11 and y -2 to 6 of the group's frame.
		Portal("PortalExitIsland", group, run * groupLength_, Size(run, down, 2f, 8f), down * -2f);
	}

	/// <summary>A box from..to along the run, its top that far below the runner's feet.</summary>
	GameObject Ground(string name, GameObject group, float from, float to, float top, float thickness, Vector3 run, Vector3 down)
	{
		// The near face of the box lies 0.5 + top from the group's line; the right-running
		// platform from -1 to 11 centres at (5, -1) and spans y -0.5 to -1.5.
		GameObject ground = New(name, group, run * ((from + to) / 2f) + down * (0.5f + top + thickness / 2f));
		ground.tag = "Ground";
		ground.layer = 9;
		Box(ground, Vector3.zero, Size(run, down, to - from, thickness), false);
		return ground;
	}

	void Portal(string name, GameObject group, Vector3 position, Vector3 size, Vector3 center)
	{
		GameObject portalGO = New(name, group, position);
		Box(portalGO, center, size, true);
		Portal portal = portalGO.AddComponent<Portal>();
		portal.enterClip = Clip("portal-enter");
		portal.exitClip = Clip("portal-exit");
	}

	ScrollButton ScrollButton(string name, GameObject panel, Vector3 position, bool up)
	{
		GameObject go = Sprite(name, panel, position, false).gameObject;
		Box(go, Vector3.zero, new Vector3(1f, 1f, 1f), false).enabled = false;
		ScrollButton button = go.AddComponent<ScrollButton>();
		button.isUpScroll_ = up;
		button.pc_ = player_;
		button.rankings_ = rankings_;
		button.gameManager_ = gameManager_;
		return button;
	}

	static Vector3 Run(PlayerControl.PlayerDirection dir)
	{
		switch(dir)
		{
			case PlayerControl.PlayerDirection.PD_Up:
			case PlayerControl.PlayerDirection.PD_UpUpside: return new Vector3(0f, 1f, 0f);
			case PlayerControl.PlayerDirection.PD_Left:
			case PlayerControl.PlayerDirection.PD_LeftUpside: return new Vector3(-1f, 0f, 0f);
			default: return new Vector3(1f, 0f, 0f);
		}
	}

	static Vector3 Down(PlayerControl.PlayerDirection dir)
	{
		switch(dir)
		{
			case PlayerControl.PlayerDirection.PD_Up: return new Vector3(1f, 0f, 0f);
			case PlayerControl.PlayerDirection.PD_UpUpside: return new Vector3(-1f, 0f, 0f);
			case PlayerControl.PlayerDirection.PD_RightUpside:
			case PlayerControl.PlayerDirection.PD_LeftUpside: return new Vector3(0f, 1f, 0f);
			default: return new Vector3(0f, -1f, 0f);
		}
	}

	static Vector3 Size(Vector3 run, Vector3 down, float along, float across)
	{
		// Each axis takes along where run points and across where down does; run (0, 1), down (1,
		// 0), 12 along and 1 across give (1, 12, 1).
		return new Vector3(Math.Abs(run.x) * along + Math.Abs(down.x) * across, Math.Abs(run.y) * along + Math.Abs(down.y) * across, 1f);
	}

	static GameObject New(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		// Parenting comes before localPosition, so the position is relative to the parent, or to
		// the world when parent is null.
		if(parent) go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		return go;
	}

	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>A blank placeholder sprite, for art that is not here.</summary>
	static SpriteRenderer Sprite(string name, GameObject parent, Vector3 localPosition, bool enabled)
	{
		SpriteRenderer sprite = New(name, parent, localPosition).AddComponent<SpriteRenderer>();
		// Each sprite gets its own blank 128 by 128 texture, pivot at its centre.
		sprite.sprite = UnityEngine.Sprite.Create(new Texture2D(128, 128), new Rect(0f, 0f, 128f, 128f), new Vector2(0.5f, 0.5f));
		sprite.enabled = enabled;
		return sprite;
	}

	static TextMesh Text(string name, GameObject parent, Vector3 localPosition, string text)
	{
		GameObject go = New(name, parent, localPosition);
		// Show checks this Renderer to decide whether a text is on, so every text needs one.
		go.AddComponent<Renderer>();
		TextMesh mesh = go.AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	static AudioClip Clip(string name)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}

	public void Command(string line)
	{
		// At most two parts, with the rest of the line kept in the second, so names with spaces
		// such as Main Camera stay whole.
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0) return;
		Console.WriteLine("> " + line.Trim());
		float seconds;
		// The invariant culture reads "0.5" the same in every locale; a wait with no number falls
		// through to the usage message.
		if(words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
		{
			// Seconds become whole 0.02 s frames: 1 gives 50 frames, and 0 or less gives none.
			for(int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--) Host.Frame();
		}
		else if(words[0] == "tap")
		{
			Touch touch = new Touch();
			touch.phase = TouchPhase.Began;
			// A single Began touch at the screen centre, (640, 360); Host.Frame clears it after
			// this one frame.
			touch.position = new Vector2(Screen.width / 2f, Screen.height / 2f);
			Input.touches = new[] { touch };
			Host.Frame();
		}
		else if(words[0] == "click" && words.Length == 2 && GameObject.Find(words[1]))
		{
			// The mouse goes to the object's origin on screen and stays there, since Input.Clear
			// leaves mousePosition; the button is held for one frame and reported released the
			// next.
			Input.mousePosition = Camera.main.WorldToScreenPoint(GameObject.Find(words[1]).transform.position);
			Input.mouseHeld_ = true;
			Host.Frame();
			Input.mouseUp_ = true;
			Host.Frame();
		}
		else if(words[0] == "show")
		{
			Show();
		}
		else
		{
			Console.WriteLine("commands: wait SECONDS, tap, click NAME (of an active object), show");
		}
	}

	void Show()
	{
		// Hidden covers both a deactivated runner and a disabled CharacterSprite renderer.
		bool visible = player_.gameObject.activeInHierarchy && player_.transform.FindChild("CharacterSprite").renderer.enabled;
		Console.WriteLine("score " + GameStateManager.Score + ", high score " + GameStateManager.HighScore + (AdBanner.IsUp ? ", ad banner up" : ""));
		Console.WriteLine("runner " + player_.transform.position + " " + player_.playerDir_ + (visible ? " visible" : " hidden"));
		Console.WriteLine("camera " + camera_.transform.position);
		foreach(TextMesh text in UnityEngine.Object.FindObjectsOfType<TextMesh>())
		{
			// A text is listed only if its renderer is on, it is not fully transparent, it has
			// text, and its position is on screen.
			if(text.renderer.enabled && text.color.a > 0f && text.text != "" && InView(text.transform.position))
			{
				// Above 1.5 in summed channels reads as white: (1, 1, 1) is white, and (0.5, 0.5,
				// 0.4), at 1.4, is black.
				string color = text.color.r + text.color.g + text.color.b > 1.5f ? "white" : "black";
				Console.WriteLine("text " + text.name + " (" + color + "): " + text.text.Trim().Replace(Environment.NewLine, " / "));
			}
		}
		foreach(SpriteRenderer sprite in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>())
		{
			if(sprite.enabled && InView(sprite.transform.position)) Console.WriteLine("sprite " + sprite.name + " " + sprite.transform.position);
		}
	}

	static bool InView(Vector3 position)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(position);
		// Only the object's position counts, edges included, so something whose centre is off
		// screen is not reported even if part of it shows.
		return p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height;
	}
}

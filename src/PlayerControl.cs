/*
 * Drives a running character through a CharacterController, turning a tap or Jump press into
 * either the start of a run or a jump. Update gates the start, polls input and counts down timers;
 * FixedUpdate applies a queued jump and calls MovePlayer, which builds a per-step displacement
 * from maxSpeed and the global 2D gravity. The public setters flip canStartMoving_, startMoving_
 * and movingForward_, and ResetPosition restores them for a new run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerControl : MonoBehaviour
{
	/// <summary>
	/// Run-axis displacement per physics step, passed to CharacterController.Move without deltaTime
	/// scaling; ResetPosition restores it from maxSpeedOriginal.
	/// </summary>
	public float maxSpeed = 0.2f;
	public float absoluteMaxSpeed = 0.5f;
	
	/// <summary>
	/// Added by IncreaseMaxSpeed; with the defaults one call takes 0.2 to 1.2, which is clamped to
	/// absoluteMaxSpeed 0.5.
	/// </summary>
	public float maxSpeedIncrease = 1f;
	public float jumpForce = 1000f;
	public float gravityValue_ = 90f;

	private float maxSpeedOriginal = 0.2f;
	private float pScale_ = 1.2f;

	private Vector2 jumpDir_ = new Vector2(0, 1000);
	/// <summary>
	/// Displacement carried between physics steps: gravity accumulates into it, a jump adds to it
	/// against gravity, and StartMoving(false) zeroes it.
	/// </summary>
	private Vector3 moveDirection_ = new Vector3 (0,0,0);

	[HideInInspector]
	public bool movingForward_ = true;
	[HideInInspector]
	public List<Portal> portalList_ = new List<Portal>();
	[HideInInspector]
	public List<SpriteRenderer> spriteRendererList_ = new List<SpriteRenderer>();
	[HideInInspector]
	public bool jump;
	public AudioClip[] jumpClips;
	public AudioClip[] deathClips;
	public AudioClip swishClip;
	public AudioClip buttonHoverClip;

	[HideInInspector]
	public Animator anim;

	private Vector3 startPosition_;
	[HideInInspector]
	public PlayerDirection playerDir_;
	[HideInInspector]
	public bool firstGame_ = true;
	[HideInInspector]
	public bool startMoving_;
	[HideInInspector]
	public bool canStartMoving_;
	[HideInInspector]
	public bool gameManagerLoaded_;

	public TextMesh instructionsText_;
	public TextMesh welcomeText_;
	public TextMesh newHighscoreText_;
	public GameManager gameManager_;
	public FriendPhotoController friendPhotoController_;

	public SpriteRenderer userPic_;
	public SpriteRenderer userPicBorder_;
	private bool userPicSet_;

	[HideInInspector]
	public bool gameStarted_;
	public RestartButton restartButton_;
	public RankingsButton rankingsButton_;
	public Rankings rankings_;

	private CharacterController charController_;
	private bool grounded_;

	/// <summary>
	/// jumpTimer_ runs 0.25 s after a jump so MovePlayer does not cancel the upward motion while
	/// grounded_ is still set; groundTimer_ is a 0.1 s grace, refreshed by each ground contact,
	/// whose expiry clears grounded_.
	/// </summary>
	private float jumpTimer_ = -1f;
	private float jumpTimerMax_ = 0.25f;
	private float groundTimer_ = -1f;
	private float groundTimerMax_ = 0.1f;

	public CameraFollow camFollow_;

	public bool testMode_;

	/// <summary>
	/// An ad needs at least 3 CheckAdBuddizAd calls since the last one and a score of at least 6.
	/// </summary>
	private int adBuddizAdCounter_;
	private int adBuddizAdCounterMax_ = 3;
	private int adBuddizAdMinScore_ = 6;


	/// <summary>
	/// Right, Left and Up name the run direction, and the Upside variants invert gravity.
	/// PD_Teleporting has no branch of its own, so it gets the default rightward gravity and no run
	/// speed.
	/// </summary>
	public enum PlayerDirection
	{
		PD_Right,
		PD_Left,
		PD_Up,
		PD_RightUpside,
		PD_LeftUpside,
		PD_UpUpside,
		PD_Teleporting
	}
	
	void Awake()
	{
		anim = this.gameObject.transform.FindChild("CharacterSprite").GetComponent<Animator>();
		charController_ = this.gameObject.GetComponent<CharacterController>();
		this.startMoving_ = false;
		pScale_ = this.gameObject.transform.localScale.x;

		firstGame_ = true;
	}
	
	void Start ()
	{
		for(int i = 0, childCount = this.gameObject.transform.childCount; i < childCount; i++)
		{
			SpriteRenderer childSprite = this.gameObject.transform.GetChild(i).GetComponent<SpriteRenderer>();
			if(childSprite)
			{
				spriteRendererList_.Add(childSprite);
			}
		}

		instructionsText_.color = new Color(instructionsText_.color.r, instructionsText_.color.g, instructionsText_.color.b, 0);
		instructionsText_.text = "TAP on screen" + System.Environment.NewLine + "to START!";

		startPosition_ = this.gameObject.transform.position;

		maxSpeedOriginal = maxSpeed;

		newHighscoreText_.color = new Color(newHighscoreText_.color.r, newHighscoreText_.color.g, newHighscoreText_.color.b, 0);
		jumpTimer_ = -1f;

	}

	/// <summary>
	/// Coroutine that opens the start gate at once, then polls each frame until friendDataList is
	/// non-empty and every entry has a texture; an empty list keeps it waiting. Only then are
	/// rankings and friend photos set up.
	/// </summary>
	public IEnumerator LoadPicture()
	{
		GameStarted(true);
		CanStartMoving(true);
		for(;;){
			if(GameManager.friendDataList.Count != 0)
			{
				bool allLoaded = true;
				for(int i = 0; i < GameManager.friendDataList.Count; ++i)
				{
					if(!GameManager.friendDataList[i].texture)
					{
						allLoaded = false;
						break;
					}
				}
			
				if(allLoaded)
				{
					break;
				}
			}

			yield return new WaitForEndOfFrame();
		}

		if(GameStateManager.inRankings_)
		{
			rankings_.OnLoggedIn();
		}

		friendPhotoController_.InitializePhotos(true);
	}
	
	// Update is called once per frame
	void Update ()
	{
		CheckUserPic();

		//make sure the game is prepped to begin
		if(!gameStarted_ && !canStartMoving_)
		{
			// A start is allowed only once the game manager has loaded and is missing or disabled;
			// the next check withdraws it whenever the manager is enabled.
			if(!gameManager_ || !gameManager_.enabled)
			{
				if(gameManagerLoaded_)
				{
					CanStartMoving(true);
				}
			}
		}

		if(canStartMoving_ && gameManager_ && gameManager_.enabled && gameManagerLoaded_)
		{
			CanStartMoving(false);
		}

		//actual starting
		if(!startMoving_ && canStartMoving_)
		{
			// Input starts the run only after the camera reaches its target; a press and a touch
			// in one frame just repeat the same steps.
			if(camFollow_.reachedTarget_)
			{
				if(Input.GetButtonDown("Jump"))
				{
					StartMoving(true);
					CanStartMoving(false);
					GameStateManager.Instance.score = 0;
				}
				
				foreach (Touch t in Input.touches)
				{
					if(t.phase == TouchPhase.Began)
					{
						StartMoving(true);
						CanStartMoving(false);
						GameStateManager.Instance.score = 0;
					}
				}
			}
		}
		else
		{
			SetGravityAndRotation();
			
			//JUMP!
			if(Input.GetButtonDown("Jump")){
				this.Jump();
			}
			
			//JUMP CLICKS!
			foreach (Touch t in Input.touches)
			{
				if(t.phase == TouchPhase.Began)
				{
					this.Jump();
				}
			}
		}

		//jump timer
		if(jumpTimer_ > 0f)
		{
			// Decremented only while positive, so it settles just below zero, which MovePlayer's
			// jumpTimer_ < 0 check waits for.
			jumpTimer_ -= Time.deltaTime;
		}
		
		//ground timer
		if(groundTimer_ > 0f)
		{
			groundTimer_ -= Time.deltaTime;
			if(groundTimer_ <= 0f)
			{
				grounded_ = false;
			}
		}
	}

	void FixedUpdate()
	{
		float moveFloat = 1f;
		// Before the run starts, no motion is produced and any queued jump is dropped.
		if(!startMoving_){moveFloat = 0f;jump = false;}
				
		if(jump && startMoving_)
		{
			if(!anim.GetBool("Fall"))
			{
				anim.SetTrigger("Jump");
			}

			int jumpIndex = UnityEngine.Random.Range(0, jumpClips.Length);
			AudioSource.PlayClipAtPoint(jumpClips[jumpIndex], this.gameObject.transform.position);

			Vector3 gravityDir = new Vector3(Physics2D.gravity.x, Physics2D.gravity.y);
			gravityDir.Normalize();
			// In FixedUpdate deltaTime is the fixed step, so with jumpForce 1000 and a 0.02 s
			// step, gravity (0, -90) normalizes to (0, -1) and adds 20 upward.
			moveDirection_ += new Vector3(-gravityDir.x * jumpForce * Time.deltaTime, - gravityDir.y * jumpForce * Time.deltaTime, 0f);

			jump = false;
			grounded_ = false;

			jumpTimer_ = jumpTimerMax_;
		}

		this.MovePlayer(moveFloat);
	}

	private void Jump()
	{
		// Needs ground contact or the grace timer, an active run and forward motion, so a falling
		// player cannot jump.
		if(grounded_ || groundTimer_ > 0f)
		{
			if(startMoving_ && movingForward_)
			{
				jump = true;
			}
		}
	}

	public void CheckUserPic()
	{
		if(!userPicSet_ && GameStateManager.UserTexture != null)
		{
			userPicSet_ = true;
			// Runs once, when a user texture first appears: it becomes a 128 by 128 centre-pivoted
			// sprite from the old rect's origin.
			Rect picRect = new Rect(userPic_.sprite.rect.x, userPic_.sprite.rect.y, 128, 128);
			userPic_.sprite = Sprite.Create((Texture2D)GameStateManager.UserTexture, picRect, new Vector2(0.5f, 0.5f));

			userPic_.renderer.enabled = true;
			userPicBorder_.renderer.enabled = true;
		}
	}

	public void CheckAdBuddizAd()
	{
		adBuddizAdCounter_ ++;
		// The counter grows on every call, so calls at low scores still count toward the next
		// qualifying one.
		if(GameStateManager.Instance.score >= adBuddizAdMinScore_ && adBuddizAdCounter_ >= adBuddizAdCounterMax_)
		{
			gameManager_.ShowAdBuddizAd();
			adBuddizAdCounter_ = 0;
			Debug.Log("AdBuddizAd Shown");
		}
	}

	public void ShowEndButtons(bool val)
	{
		restartButton_.ShowButton(val);
		rankingsButton_.ShowButton(val);
		AudioSource.PlayClipAtPoint(swishClip, this.gameObject.transform.position);
	}

	public void ResetPosition()
	{
		friendPhotoController_.RandomizeEnvironment();

		GameStarted(false);

		this.gameObject.transform.position = startPosition_;
		// StartMoving(false) must precede CanStartMoving(true), which shows the instructions only
		// while startMoving_ is false; the grounded state set below overrides what
		// StartMoving(false) cleared.
		this.StartMoving(false);
		this.CanStartMoving(true);
		this.MovingForward(true);
		this.SetPlayerDirection(PlayerDirection.PD_Right);
		this.maxSpeed = this.maxSpeedOriginal;
		this.ResetPortals();

		this.gameObject.SetActive(true);
		this.gameManager_.gameObject.SetActive(false);

		GameStateManager.Instance.score = 0;

		jumpTimer_ = -1f;
		groundTimer_ = groundTimerMax_;
		
		grounded_ = true;

		GiftizTest.ChangeGiftizButtonState(GiftizTest.GiftizButtonShowState.GBS_Hidden);

		gameManager_.DestroyAdBanner();
	}

	public void GameStarted(bool val)
	{
		gameStarted_ = val;
		if(val && !GameStateManager.inRankings_)
		{
			GiftizTest.ChangeGiftizButtonState(GiftizTest.GiftizButtonShowState.GBS_Hidden);
		}
	}

	public void CanStartMoving(bool val)
	{
		canStartMoving_ = val;

		if(canStartMoving_)
		{
			if(!startMoving_)
			{
				// Instruction text turns opaque white for environment set 1 and opaque black
				// otherwise, and the highscore text is hidden.
				if(BackgroundRandomizer.currentEnvSet_ == 1)
				{
					instructionsText_.color = new Color(1f,1f,1f,1f);
				}
				else
				{
					instructionsText_.color = new Color(0f,0f,0f,1f);
				}
				newHighscoreText_.color = new Color(newHighscoreText_.color.r, newHighscoreText_.color.g, newHighscoreText_.color.b, 0);
			}
		}
		else
		{
			// Withdrawing the gate hides the instructions, releases the camera from exact
			// following and ends the first-game state.
			instructionsText_.color = new Color(instructionsText_.color.r, instructionsText_.color.g, instructionsText_.color.b, 0);
			camFollow_.followPlayerExact_ = false;
			firstGame_ = false;
		}
	}
	
	public void StartMoving(bool val)
	{
		startMoving_ = val;
		if(startMoving_ && instructionsText_)
		{
			instructionsText_.color = new Color(instructionsText_.color.r, instructionsText_.color.g, instructionsText_.color.b, 0);
			this.GameStarted(true);
		}
		else if(!startMoving_)
		{
			moveDirection_ = new Vector3(0f, 0f, 0f);
			jumpTimer_ = jumpTimerMax_;
			groundTimer_ = -1f;
			grounded_ = false;
		}
	}

	public void MovingForward(bool val)
	{
		movingForward_ = val;

		if(!movingForward_)
		{
			Vector3 normalG = Physics2D.gravity.normalized;
			// Keeps only motion along gravity: with gravity normalized to (0, -1), x is multiplied
			// by 0 and y by 1, so the player drops straight down.
			moveDirection_ = new Vector3(moveDirection_.x * Mathf.Abs(normalG.x), moveDirection_.y * Mathf.Abs(normalG.y), 0f);
			
			grounded_ = false;
			// Collisions between 3D physics layers 8 and 9 are off while falling and back on when
			// forward motion resumes.
			Physics.IgnoreLayerCollision(8,9,true);
			anim.SetTrigger("Fall");
			camFollow_.followPlayerExact_ = true;
		}
		else
		{
			SetGravityAndRotation();
			Physics.IgnoreLayerCollision(8,9,false);
		}
	}

	public bool IsJumping()
	{
		return (!grounded_ && jumpTimer_ > 0f);
	}

	public void SetPlayerDirection(PlayerDirection pd)
	{
		this.playerDir_ = pd;
		this.jump = false;
		SetGravityAndRotation();
		SetCamDirection(this.playerDir_);
	}

	public void SetCamDirection(PlayerDirection pd)
	{
		camFollow_.SetCamPlayerDirection(pd);
	}

	public void IncreaseMaxSpeed()
	{
		maxSpeed += maxSpeedIncrease;

		if(maxSpeed > absoluteMaxSpeed)
		{maxSpeed = absoluteMaxSpeed;}
	}

	public void PlayDeathSound()
	{
		gameManager_.CreateAdBanner();

		int deathIndex = UnityEngine.Random.Range(0, deathClips.Length);
		AudioSource.PlayClipAtPoint(deathClips[deathIndex], this.gameObject.transform.position);
	}

	public void SetVisibility(bool val)
	{
		for(int i = 0, count = spriteRendererList_.Count; i < count; ++i)
		{
			spriteRendererList_[i].renderer.enabled = val;
		}
	}

	public void ResetPortals()
	{
		for(int i = 0, count = portalList_.Count; i < count; ++i)
		{
			portalList_[i].ResetPortal();
		}
	}

	private void SetGravityAndRotation()
	{
		// Sets the global Physics2D.gravity, which reaches every 2D body in the scene, plus
		// mirroring and rotation; PD_Up points gravity along +x and turns 90 degrees, and
		// PD_UpUpside points it along -x, turns 270 degrees and mirrors x.
		Vector3 scale = this.gameObject.transform.localScale;

		if(playerDir_ == PlayerDirection.PD_Left)
		{
			Physics2D.gravity = new Vector2(0, -gravityValue_);
			scale = new Vector2(-pScale_, pScale_);
			
			this.gameObject.transform.eulerAngles = new Vector3(0f,0f,0f);
			jumpDir_ = new Vector2(0, jumpForce);
		}
		else if(playerDir_ == PlayerDirection.PD_RightUpside)
		{
			Physics2D.gravity = new Vector2(0, gravityValue_);
			scale = new Vector2(pScale_, -pScale_);
			
			this.gameObject.transform.eulerAngles = new Vector3(0f,0f,0f);
			jumpDir_ = new Vector2(0, -jumpForce);
		}
		else if(playerDir_ == PlayerDirection.PD_LeftUpside)
		{
			Physics2D.gravity = new Vector2(0, gravityValue_);
			scale = new Vector2(-pScale_, -pScale_);

			this.gameObject.transform.eulerAngles = new Vector3(0f,0f,0f);
			jumpDir_ = new Vector2(0, -jumpForce);
		}
		else if(playerDir_ == PlayerDirection.PD_Up)
		{
			Physics2D.gravity = new Vector2(gravityValue_, 0);
			scale = new Vector2(pScale_, pScale_);

			this.gameObject.transform.eulerAngles = new Vector3(0f,0f,90f);
			jumpDir_ = new Vector2(-jumpForce, 0);
		}
		else if(playerDir_ == PlayerDirection.PD_UpUpside)
		{
			Physics2D.gravity = new Vector2(-gravityValue_, 0);
			scale = new Vector2(-pScale_, pScale_);

			this.gameObject.transform.eulerAngles = new Vector3(0f,0f,270f);
			jumpDir_ = new Vector2(jumpForce, 0);
		}
		else
		{
			Physics2D.gravity = new Vector2(0, -gravityValue_);
			scale = new Vector2(pScale_, pScale_);
			
			this.gameObject.transform.eulerAngles = new Vector3(0f,0f,0f);
			jumpDir_ = new Vector2(0, jumpForce);
		}
		
		this.gameObject.transform.localScale = scale;
	}

	private void MovePlayer(float moveFloat)
	{
		if(!startMoving_){return;}

		SetGravityAndRotation();
		Vector3 gravityStep;

		if(!movingForward_ || moveFloat < float.Epsilon)
		{
			//if it's not moving forward, let gravity pull you down
			gravityStep = new Vector3(Time.deltaTime * Physics2D.gravity.x, Time.deltaTime * Physics2D.gravity.y);

			if(!grounded_)
			{
				moveDirection_ += gravityStep;
			}

			gravityStep.Normalize();
			// Only the gravity-axis part survives: in PD_Up gravity (90, 0) normalizes to (1, 0),
			// so x is kept and y is zeroed.
			moveDirection_ = new Vector3(moveDirection_.x * Mathf.Abs(gravityStep.x), moveDirection_.y * Mathf.Abs(gravityStep.y), 0f);
			charController_.Move(moveDirection_);
			return;
		}

		if(!anim.GetBool("Fall"))
		{
			anim.SetFloat("Speed", Mathf.Abs(moveFloat));
		}
		
		if(playerDir_ == PlayerDirection.PD_Right || playerDir_ == PlayerDirection.PD_RightUpside)
		{
			moveDirection_ = new Vector3(maxSpeed * moveFloat, moveDirection_.y, 0);
		}
		else if(playerDir_ == PlayerDirection.PD_Left || playerDir_ == PlayerDirection.PD_LeftUpside)
		{
			moveDirection_ = new Vector3(- maxSpeed * moveFloat, moveDirection_.y, 0);
		}
		else if(playerDir_ == PlayerDirection.PD_Up || playerDir_ == PlayerDirection.PD_UpUpside)
		{
			moveDirection_ = new Vector3(moveDirection_.x, maxSpeed * moveFloat, 0);
		}
		
		gravityStep = new Vector3(0,0,0);
		gravityStep.x = Time.deltaTime * Physics2D.gravity.x;
		gravityStep.y = Time.deltaTime * Physics2D.gravity.y;
		
		moveDirection_.x += gravityStep.x;
		moveDirection_.y += gravityStep.y;
		
		if(grounded_ && jumpTimer_ < 0f)
		{
			gravityStep = new Vector3(Physics2D.gravity.x, Physics2D.gravity.y);
			gravityStep.Normalize();
			// Grounded outside the jump window, the gravity axis is zeroed: for gravity (0, -1)
			// the factors are |0 - 1| = 1 for x and |1 - 1| = 0 for y, so fall speed cannot build
			// up.
			moveDirection_ = new Vector3(moveDirection_.x * Mathf.Abs(Mathf.Abs(gravityStep.x) - 1), moveDirection_.y * Mathf.Abs(Mathf.Abs(gravityStep.y) - 1), 0f);
		}
			
		charController_.Move(moveDirection_);
	}

	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		// In testMode_ any hit counts as ground. While moving forward, contact grounds the player
		// and refreshes the grace; while falling, it clears both.
		if(hit.gameObject.tag == "Ground" || testMode_)
		{
			if(movingForward_)
			{
				grounded_ = true;
				groundTimer_ = groundTimerMax_;
			}
			else
			{
				grounded_ = false;
				groundTimer_ = -1f;
			}
		}
	}
		
}

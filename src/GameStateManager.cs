using UnityEngine;

/// <summary>
/// Holds the score of the current run, the high score, the user's picture and whether the rankings
/// are shown.
/// </summary>
public class GameStateManager : MonoBehaviour {

	public static GameStateManager Instance;
	public static int HighScore;
	public static bool inRankings_;
	public static Texture UserTexture;

	[HideInInspector]
	public int score;
	public PlayerControl pc_;

	public static int Score {
		get { return Instance.score; }
	}

	void Awake () {
		Instance = this;
	}

	public static void AddScore() {
		Instance.score++;
	}

	/// <summary>
	/// Keeps the higher of the score and the high score; a beaten high score shows the player's
	/// new-high-score text until CanStartMoving hides it.
	/// </summary>
	public static void EndGame() {
		if(Instance.score > HighScore) {
			HighScore = Instance.score;
			TextMesh text = Instance.pc_.newHighscoreText_;
			text.color = new Color(text.color.r, text.color.g, text.color.b, 1);
		}
	}
}

/*
 * Shows either the current score or the high score from GameStateManager, updated every frame.
 * When highScoreBg_ is set, the texts draw on the UI layer one order above that background.
 */
using UnityEngine;

public class Score : MonoBehaviour {
	[HideInInspector]
	public int score_;
	TextMesh textMesh_;

	public bool isHighScore_;
	public SpriteRenderer highScoreBg_;
	public TextMesh highScoreText_;

	// Use this for initialization
	void Start () {
		textMesh_ = GetComponent<TextMesh>();
		if(highScoreBg_){
			if(highScoreText_) {
				highScoreText_.renderer.sortingLayerName = "UI";
				highScoreText_.renderer.sortingOrder = highScoreBg_.sortingOrder + 1;
			}
			renderer.sortingLayerName = "UI";
			renderer.sortingOrder = highScoreBg_.sortingOrder + 1;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(isHighScore_)
			score_ = GameStateManager.HighScore;
		else
			score_ = GameStateManager.Score;

		textMesh_.text = score_.ToString();
	}
}

/*
 * Ends the run when the player enters this trigger. It turns the player off and ends the game,
 * runs the ad check after 0.7 s, and shows the end buttons after another 0.8 s.
 */
using UnityEngine;
using System.Collections;

public class Remover : MonoBehaviour {

	public PlayerControl pc_;
	public CameraFollow camFollow_;

	void OnStart () {
	}

	void OnTriggerEnter(Collider col) {
		if(col.gameObject.tag == "Player") {
			pc_.PlayDeathSound();
			col.gameObject.SetActive(false);
			StartCoroutine("ReloadGame");
		}
	}

	IEnumerator ReloadGame() {
		GameStateManager.EndGame();

		yield return new WaitForSeconds(0.7f);

		pc_.CheckAdBuddizAd();

		yield return new WaitForSeconds(0.8f);

		pc_.ShowEndButtons(true);
	}
}

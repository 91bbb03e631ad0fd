using UnityEngine;

/// <summary>
/// A sign on a platform group; its sprite shows one friend's photo, or nothing.
/// </summary>
public class FriendPhotoSign : MonoBehaviour {

	public void SetPhoto(Texture2D texture) {
		SpriteRenderer photo = GetComponent<SpriteRenderer>();
		photo.enabled = texture != null;
		if(texture != null) {
			photo.sprite = Sprite.Create(texture, new Rect(0, 0, 128, 128), new Vector2(0.5f, 0.5f));
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the platform groups. A friend's photo goes on a sign of the group whose index equals the
/// friend's score.
/// </summary>
public class FriendPhotoController : MonoBehaviour {

	public int maxPhotosPerPlatformGroup_ = 3;
	public BackgroundRandomizer backgroundRandomizer_;
	List<PlatformGroup> platformGroupList_ = new List<PlatformGroup>();

	public void AddToNumPlatforms(PlatformGroup group) {
		platformGroupList_.Add(group);
	}

	/// <summary>
	/// Puts each friend with a picture on a free sign of its group, at most
	/// maxPhotosPerPlatformGroup_ a group, and empties the other signs; with show false, all.
	/// </summary>
	public void InitializePhotos(bool show) {
		for(int i = 0; i < platformGroupList_.Count; ++i)
		{
			PlatformGroup group = platformGroupList_[i];
			int used = 0;
			for(int j = 0; show && j < GameManager.friendDataList.Count && used < maxPhotosPerPlatformGroup_; ++j)
			{
				GameManager.FriendData friend = GameManager.friendDataList[j];
				if(friend.texture && friend.score == group.index_)
				{
					group.friendPhotoList_[used++].SetPhoto(friend.texture);
				}
			}
			for(; used < group.friendPhotoList_.Count; ++used)
			{
				group.friendPhotoList_[used].SetPhoto(null);
			}
		}
	}

	public void RandomizeEnvironment() {
		backgroundRandomizer_.RandomizeBackground();
		for(int i = 0; i < platformGroupList_.Count; ++i)
		{
			platformGroupList_[i].RandomizePlatforms();
		}
	}
}

/*
 * Hands itself to the photo controller, collects its sign components and picks a random tile look.
 * Start reads the group's index from its own name, fills friendPhotoList_ from the "Signs" child,
 * then calls RandomizePlatforms, which passes the current environment set to each "Platform"
 * child's randomizer.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
using System;

public class PlatformGroup : MonoBehaviour {
	public PlayerControl.PlayerDirection platformDirection_;
	[HideInInspector]
	public int index_;
	public FriendPhotoController fpc_;
	[HideInInspector]
	public List<FriendPhotoSign> friendPhotoList_ = new List<FriendPhotoSign>();

	void Start () {
		string [] split = this.gameObject.name.Split(new Char[] {'p'});
		// The index is the text between the first and second 'p' of the object name: "Grp5" splits
		// into "Gr" and "5", giving 5.
		index_ = int.Parse(split[1]);

		fpc_.AddToNumPlatforms(this);

		Transform floorTransform;
		for(int i = 0, childCount = this.gameObject.transform.childCount; i < childCount; ++i)
		{
			floorTransform = this.gameObject.transform.GetChild(i);

			if(floorTransform.name == "Signs")
			{
				for(int j = 0; j < fpc_.maxPhotosPerPlatformGroup_; ++j)
				{
					friendPhotoList_.Add(floorTransform.FindChild("Sign" + j).GetComponent<FriendPhotoSign>());
				}
			}
		}

		RandomizePlatforms();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void RandomizePlatforms()
	{
		Transform floorTransform;
		for(int i = 0, child_count =this.gameObject.transform.childCount; i < child_count; ++i)
		{
			floorTransform = this.gameObject.transform.GetChild(i);
			if(floorTransform.name == "Platform")
			{
			floorTransform.GetComponent<PlatformRandomizer>().RandomizePlatformTile(BackgroundRandomizer.currentEnvSet_);
			}
		}
	}
}

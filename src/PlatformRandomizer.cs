/*
 * Shows one random platform tile and one random grass tile from the variants of a given
 * environment set. Awake sorts the child tiles into per-set lists and hides them;
 * RandomizePlatformTile hides every variant through ResetPlatformTile, then activates one of each
 * kind.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
using System;

public class PlatformRandomizer : MonoBehaviour {

	public static int newStageChangeScoreLimit_ = 10;
	public static int envSetVariations_ = 2;
	private static int tileVariations_ = 4;
	private List<List<GameObject>> platformList_ = new List<List<GameObject>>();
	private List<List<GameObject>> grassList_ = new List<List<GameObject>>();

	// Use this for initialization
	void Awake () {
		for(int i = 0; i < envSetVariations_; i++)
		{
			platformList_.Add(new List<GameObject>());
			grassList_.Add(new List<GameObject>());
		}
		
		for(int i = 0, child_count = tileVariations_ * envSetVariations_ * 2; i < child_count; i++)
		{
			GameObject childGO = this.gameObject.transform.GetChild(i).gameObject;
			if(!childGO.activeSelf){continue;}
			string [] split = childGO.name.Split(new Char[] {'e'});
			// A child named "PlatformTile2" splits on 'e' into "PlatformTil" and "2", landing in
			// platformList_[1], since sets are numbered from 1 but stored from index 0. Inactive
			// children are skipped.
			int envSetNum = int.Parse(split[1]);
			if(split[0] == "PlatformTil")
			{
				platformList_[envSetNum - 1].Add(childGO);
			}
			else if(split[0] == "GrassTil")
			{
				grassList_[envSetNum - 1].Add(childGO);
			}
			childGO.SetActive(false);
		}
	}

	void Start()
	{

	}

	void Update()
	{
	}
	
	public void ResetPlatformTile()
	{
		for(int i = 0; i < envSetVariations_; i++)
		{
			for(int j = 0; j < tileVariations_; j++)
			{
				platformList_[i][j].SetActive(false);
				grassList_[i][j].SetActive(false);
			}
		}
	}

	public void RandomizePlatformTile(int index)
	{
		ResetPlatformTile();

		// Integer Random.Range excludes its upper bound, so each pick is 0 to 3, and the two picks
		// are independent.
		platformList_[index][UnityEngine.Random.Range(0, tileVariations_)].SetActive(true);
		grassList_[index][UnityEngine.Random.Range(0, tileVariations_)].SetActive(true);
	}
}

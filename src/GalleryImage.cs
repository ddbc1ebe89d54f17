/*
 * An artwork made of pieces, which counts as complete when every piece in pieceList is collected.
 */
using System.Collections.Generic;
using UnityEngine;

public class GalleryImage
{
	public int ID;
	public string name;
	public string artist;
	public int year;
	public RewardType rewardType;
	public enum RewardType{COIN, JEWEL};
	public int rewardAmount;
	public bool isRewardGot;
	public string imagePath;
	public List<GalleryImagePiece> pieceList;


	public bool IsComplete()
	{
		int collectedPieceCount = 0;
		foreach (GalleryImagePiece galleryImagePiece in pieceList)
		{
			if (galleryImagePiece.isCollected)
			{
				collectedPieceCount++;
			}
		}
		// An empty pieceList counts as complete, since zero collected equals zero pieces.
		if (collectedPieceCount == pieceList.Count)
		{
			return true;
		}
		return false;
	}

	public void SetPieceID()
	{
		// Copies this image's ID into each piece. parentImage is not set here.
		foreach (var item in pieceList)
		{
			item.galleryImageID = this.ID;
		}
	}

}

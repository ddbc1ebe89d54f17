/*
 * One collectible piece, linked to its image both by ID and by reference.
 */
using UnityEngine;

public class GalleryImagePiece
{
	public int galleryImageID;
	public int pieceID;
	public bool isCollected;
	public GalleryImage parentImage;
}

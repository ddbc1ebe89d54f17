/// <summary>
/// Pairs a gallery image with a selected piece so the two can be passed around as one value.
/// </summary>
public class GalleryPieceParentPare
{
	public GalleryImage imageParent;
	public GalleryImagePiece selectedPiece;

	public GalleryPieceParentPare(GalleryImage imageParent, GalleryImagePiece selectedPiece)
	{
		this.imageParent = imageParent;
		this.selectedPiece = selectedPiece;
	}
}

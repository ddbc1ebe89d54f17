using UnityEngine;
using UnityEngine.UI;

namespace MiveVex.UI
{
/// <summary>
/// 갤러리로 들어가는 버튼 클래스
/// </summary>
[RequireComponent(typeof(Collider))]
public class GalleryBtn : MonoBehaviour {
	/// <summary>
	/// Chapter this button opens in the gallery; read by other code through a collider hit.
	/// </summary>
	public int chapterID;
}
}

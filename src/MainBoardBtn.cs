/*
 * Keeps a 3D board model on the main board button in step with the selected board. Update polls
 * selectedBoardIndex, and on a change ChangeBoardData replaces the model with a copy of the shop's
 * board object. It then poses the copy and hands it to the item effector and the model viewer.
 */
using UnityEngine;
using MiveVex;
using MoreMountains.Tools;
using SimpleUI.ThreeD;

public class MainBoardBtn : MonoBehaviour
{
    [Header("보드 샾에서 보드 프리팹을 가져온다")]
    public BoardShop BoardsOverlay;
    public UIItemEffector ItemEffector;

    [Header("버튼 오브젝트들")]
    public CanvasMeshElement ModelViewer;
    public Transform ModelContainer;

    private int lastSelectedIndex;

    private void Awake()
    {
        // -1 matches no board index, so the first poll that finds user data builds the model.
        lastSelectedIndex = -1;
    }

    private void Update()
    {
        if (Singleton<GameDataManager>.IsExist() && Singleton<GameDataManager>.Instance.userData != null)
        {
            int selectedIndex = Singleton<GameDataManager>.Instance.userData.selectedBoardIndex;
            if (lastSelectedIndex != selectedIndex)
            {
                ChangeBoardData(Singleton<GameDataManager>.Instance.boardArray[selectedIndex]);
            }
            lastSelectedIndex = selectedIndex;
        }
    }

    private void ChangeBoardData(BoardData bd)
    {
        GameObject boardModel = null;
        foreach (Transform child in ModelContainer)
        {
            Destroy(child.gameObject);
        }

        boardModel = Instantiate(BoardsOverlay.GetBoardObject(bd.index).gameObject, ModelContainer);

        boardModel.transform.localEulerAngles = new Vector3(330f, 270f, 80f);
        boardModel.transform.localPosition = new Vector3(0f, 0f, 0f);

        MeshRenderer[] meshRenderers = boardModel.GetComponentsInChildren<MeshRenderer>();
        ItemEffector.Rotator = boardModel.transform;
        // The prefab needs at least one MeshRenderer; the first one found becomes the effector's
        // board renderer.
        ItemEffector.SetBoardRenderer(meshRenderers[0]);
        ItemEffector.SetLock(false);

        ModelViewer.rendererToScale = ModelContainer.GetComponentsInChildren<MeshRenderer>();
        ModelViewer.ScaleRenderer(1f);
    }
}

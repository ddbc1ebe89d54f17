/*
 * Shows a board reward screen. Open stores the board data and a finish callback, activates the
 * canvas and hands OpenBoardScreen to the open effect, which loads the board prefab, shows its
 * name and spins it. The OK button calls Close, which stops the spin, destroys the spawned board,
 * hides the canvas and then runs the finish callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;
using TMPro;

public class InGameUIRewardCanvas : MonoBehaviour
{
    public OpenEffect Effect;
    public GameObject RewardScreen;
    public TextMeshProUGUI BoardNameTextMesh;
    public Button OKButton;
    public Transform BoardSpawnTransform;
    private Action finishAction;
    private BoardData _bd;
    public void Open(BoardData bd, Action finishAction)
    {
        _bd = bd;
        gameObject.SetActive(true);
        Effect.Play(OpenBoardScreen);
        this.finishAction = finishAction;
    }
    /// <summary>
    /// Needs an earlier Open, since finishAction is invoked without a null check; it runs last,
    /// after the canvas is hidden.
    /// </summary>
    public void Close()
    {
        isBoardRotating = false;
        RewardScreen.SetActive(false);
        foreach (Transform board in BoardSpawnTransform)
        {
            Destroy(board.gameObject);
        }
        gameObject.SetActive(false);
        this.finishAction();
    }
    private bool isBoardRotating;
    private void Update()
    {
        if (isBoardRotating)
        {
            Vector3 euler = BoardSpawnTransform.localEulerAngles;
            // Adds 45 degrees per second around the local Y axis, which is a full turn every 8
            // seconds.
            float angleY = euler.y + (45f * Time.deltaTime);

            BoardSpawnTransform.localEulerAngles = new Vector3(euler.x, angleY, euler.z);
        }
    }
    private void OpenBoardScreen()
    {
        CameraBehavior.Instance.GetComponent<MobileBlur>().enabled = true;
        RewardScreen.SetActive(true);

        var boardName = _bd.name;
        var boardPrefabPath = _bd.prefabPath;

        Debug.Log("board name : " + boardName + " / prefabpath : " + boardPrefabPath);
        BoardNameTextMesh.text = boardName;
        
        // Each open instantiates a new board under the spawn transform; Close destroys it.
        GameObject boardObject = Instantiate(Resources.Load(boardPrefabPath) as GameObject, BoardSpawnTransform);
        Board board = boardObject.GetComponent<Board>();
        // Particles are switched off only when the prefab carries a Board component.
        if (board)
        {
            board.ParticleOff();
        }
        // The listener of an earlier open is replaced, so a click calls Close once.
        OKButton.onClick.RemoveAllListeners();
        OKButton.onClick.AddListener(() => { Close(); });

        isBoardRotating = true;
    }
}

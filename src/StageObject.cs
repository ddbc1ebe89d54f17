/*
 * Presents one chapter's 3D stage: its lock, progress flag, collected pictures and clear-reward
 * board. SetPurchased switches the visible parts for a given state. SetChapterProgress fills the
 * progress text, flag position, picture markers and completion markers from the chapter data.
 * PlayPurchaseAnim spins the object once, swaps to the purchased look halfway through, and then
 * calls the finish callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using MiveVex;

public class StageObject : MonoBehaviour
{ 
    /// <summary>
    /// Cached in Awake and rotated by PurchaseAnim.
    /// </summary>
    private Transform StageTransform;

    public enum State
    {
        LOCKED,
        UNLOCKED,
        PURCHASED,
    }

    /// <summary>
    /// Seconds taken by the full turn in PurchaseAnim.
    /// </summary>
    private float RotationTime = 2f;
 
    #region Variables
    public int id;
    public MeshRenderer[] fogObjectRenderer;

    public GameObject LockObject;       //미구매 상태
    public GameObject GalleryObject;    //구매는 했지만 진행상황은 달성하지 않은 스테이지
    public GameObject PlayObject;       //해당 스테이지로 진입할 수 있도록 하는 오브젝트

    [Space]
    public GameObject ProgressCompleteParticle;
    public TextMeshPro ProgressText;      //미구매 상태일때는 진행상황을 %로 표시                                       
    public GameObject ProgressFlag;

    [Space]
    public GameObject Picture1;
    [Space]
    public GameObject Picture2;
    [Space]
    public GameObject Picture3;
    public TextMeshPro PictureProgressText;
    public GameObject NewPictureIndicator;

    [Space]
    [Header("Complete Reward Parent")]
    public GameObject CompleteRewardParent;
    public Transform RewardBoardSpawnPosition;

    [Header("Progress Text")]
    public TextMeshPro ProgressFlagText;

    /// <summary>
    /// Local x of the progress flag at 100% and at 0%; SetChapterProgress interpolates between
    /// these two values.
    /// </summary>
    private float percent100XPosition = -14.458f;
    private float percent0XPosition= -1.46f;
    #endregion

    void Awake()
    {
        StageTransform = GetComponent<Transform>();
    }

    /// <summary>
    /// Reading .material gives each renderer its own material instance, so changes to the returned
    /// materials affect only this stage.
    /// </summary>
    public Material[] GetFogMaterials()
    {
        Material[] mats = new Material[fogObjectRenderer.Length];
        for(int i = 0;i< mats.Length;i++)
        {
            mats[i] = fogObjectRenderer[i].material;
        }

        return mats;
    }

    #region Purchased Animation
    public void PlayPurchaseAnim(AnimFinishAction finishAction, AnimFinishIndicator finishIndicator)
    {
        StartCoroutine(PurchaseAnim(finishAction, finishIndicator));     
    }

    /// <summary>
    /// EaseInOutSine drives a 0 to 360 degree turn around y. At half of RotationTime the turn is at
    /// 180, and SetPurchased swaps the parts there; isActivated keeps the swap to a single call.
    /// </summary>
    private IEnumerator PurchaseAnim(AnimFinishAction finishAction, AnimFinishIndicator finishIndicator)
    {
        float elapsedTime = 0;
        bool isActivated = false;

        for (elapsedTime = 0; elapsedTime < RotationTime; elapsedTime += Time.deltaTime)
        {
            float rotationY = garvirel.Ease.EaseInOutSine(elapsedTime, 0, 360, RotationTime);
            StageTransform.localEulerAngles = new Vector3(0, rotationY, 0);

            if(elapsedTime>=RotationTime/2f && isActivated == false)
            {
                SetPurchased(State.PURCHASED);

                isActivated = true;                
            }

            yield return null;
        }

        // After the loop, the rotation and the flag parent are reset to fixed values, because the
        // last frame stops just short of a full turn.
        ProgressFlag.transform.parent.transform.localEulerAngles = new Vector3(0, 180, 270);
        StageTransform.localEulerAngles = new Vector3(0, 0, 0);

        finishAction();
        // The indicator callback gets the UI order that the chapter data maps to this stage's id.
        finishIndicator(GameDataManager.Instance.chapterData.GetUIOrderIndexByID(id));
    }
    #endregion    

    /// <summary>
    /// UNLOCKED and PURCHASED set identical parts, and LOCKED shows only the lock; the play and
    /// gallery objects stay off in every state. ProgressFlagText is optional and is checked before
    /// each use.
    /// </summary>
    public void SetPurchased(State state)
    {
        switch (state)
        {
            case State.LOCKED:
                {
                    LockObject.SetActive(true);
                    PlayObject.SetActive(false);
                    GalleryObject.SetActive(false);
                    ProgressText.gameObject.SetActive(false);
                    if (ProgressFlagText)
                        ProgressFlagText.gameObject.SetActive(false);

                    ProgressFlag.transform.parent.transform.localEulerAngles = new Vector3(0, 180, 270);
                    break;
                }
            case State.UNLOCKED:
                {
                    LockObject.SetActive(false);
                    PlayObject.SetActive(false);
                    GalleryObject.SetActive(false);
                    ProgressText.gameObject.SetActive(false);
                    if (ProgressFlagText)
                        ProgressFlagText.gameObject.SetActive(true);
                    ProgressFlag.SetActive(true);

                    ProgressFlag.transform.parent.transform.localEulerAngles = new Vector3(0, 180, 270);
                    break;
                }
            case State.PURCHASED:
                {
                    LockObject.SetActive(false);
                    PlayObject.SetActive(false);
                    GalleryObject.SetActive(false);
                    ProgressText.gameObject.SetActive(false);
                    if (ProgressFlagText)
                        ProgressFlagText.gameObject.SetActive(true);
                    ProgressFlag.SetActive(true);

                    ProgressFlag.transform.parent.transform.localEulerAngles = new Vector3(0, 180, 270);
                    break;
                }
        }
    }
     

    /// <summary>
    /// Non-infinity progress is capped at the complete distance. Example: a high distance of 300
    /// out of 1200 gives 25%, and the flag sits a quarter of the way from the 0% to the 100%
    /// position.
    /// </summary>
    public void SetChapterProgress(Chapter ch, float highDistance, float completeDistance, bool hasNewPicture)
    {
        if(ch.isInfinityMode == false)
        {
            if (highDistance > completeDistance)
            {
                highDistance = completeDistance;
            }
        }
        
        float progressPercent = highDistance / completeDistance * 100;

        if (ch.isInfinityMode)
        {
            // Infinity chapters show the high score with separators instead of a percentage.
            ProgressText.text = string.Format("{0}", MiveVex.MiveVexUtil.NumericFormatCommaString((int)ch.highScore));
        }
        else
        {
            ProgressText.text = string.Format("{0}%", (int)progressPercent);
           
            if (ProgressFlagText)
                ProgressFlagText.text = string.Format("{0}%", (int)progressPercent); 
        }
        

        // Mathf.Lerp clamps its fraction, so the flag never passes the 100% position, even for
        // uncapped infinity progress.
        float posX = Mathf.Lerp(percent0XPosition, percent100XPosition, highDistance / completeDistance);
        ProgressFlag.transform.localPosition = new Vector3(posX, ProgressFlag.transform.localPosition.y, ProgressFlag.transform.localPosition.z);

        // The flag is hidden only at exactly 0 progress.
        if(progressPercent==0)
        {
            ProgressFlag.SetActive(false);
        }
        else
        {
            ProgressFlag.SetActive(true);
        }

        // Pictures 1 to 3 mirror the completion of the first three gallery images.
        if(ch.galleryImageList.Count>0)
        {
            if(ch.galleryImageList[0].IsComplete())
            {
                Picture1.SetActive(true);
            }
            else
            {
                Picture1.SetActive(false);
            }

            if (ch.galleryImageList[1].IsComplete())
            {
                Picture2.SetActive(true);
            }
            else
            {
                Picture2.SetActive(false);
            }

            if (ch.galleryImageList[2].IsComplete())
            {
                Picture3.SetActive(true);
            }
            else
            {
                Picture3.SetActive(false);
            }
        }

        int maxCount = 0;
        int count = 0;
        bool isNewPicture = false;

        // Counts the collected pieces over all galleries, and marks a new picture when any image
        // is complete but its reward has not been taken.
        foreach ( var gal in ch.galleryImageList)
        {
            if(gal.IsComplete() && gal.isRewardGot == false)
            {
                isNewPicture = true;
            }
                        
            foreach(var p in gal.pieceList)
            {
                if (p.isCollected)
                {
                    count++;
                }
                maxCount++;
            }
        }

        
        PictureProgressText.text = string.Format("{0}/{1}", count, maxCount);
        if(isNewPicture)
        {
            NewPictureIndicator.SetActive(true);
        }
        else
        {
            NewPictureIndicator.SetActive(false);
        }

        // The completion particle needs every piece collected and at least 100% distance. A
        // chapter with no pieces shows 0/0 and passes the piece check.
        if (maxCount == count && progressPercent>=100 )
        {
            ProgressCompleteParticle.SetActive(true);
        }
        else
        {
            ProgressCompleteParticle.SetActive(false);
        }


        //스테이지 해금시 Board 획득 오브젝트 활성화.

        if (CompleteRewardParent)
        {
            // The reward board is shown only when the previous chapter exists and is cleared;
            // otherwise CompleteRewardParent keeps its current state.
            var prevChapter = Chapter.GetPrevChapter(ch.chapterID);
            if (prevChapter != null)
            {
                if (prevChapter.IsClear())
                {
                    var rewardBoard = BoardData.GetChapterCompleteRewardBoard(ch.chapterID);
                    if(rewardBoard == null)
                    {
                        CompleteRewardParent.SetActive(false);
                    }
                    else
                    {
                        CompleteRewardParent.SetActive(true);
                        // The board of an earlier call is replaced by a new instance under the
                        // spawn position.
                        foreach (Transform old in RewardBoardSpawnPosition)
                        {
                            Destroy(old.gameObject);
                        }
                        // The prefab is loaded from Resources by the board's prefabPath, and its
                        // particles are turned off.
                        GameObject rb = Instantiate(Resources.Load(rewardBoard.prefabPath) as GameObject, RewardBoardSpawnPosition);
                        rb.GetComponent<Board>().ParticleOff();
                    }
                }  
            }
        } 
    }
}

/*
 * Lays out one stage caption per chapter in a horizontal row and moves the row in whole steps of
 * unitX. SetStages must supply the chapter list before Awake spawns the captions. SetIndex jumps
 * instantly, while SnapTo eases one step over SnapTime in a coroutine. Both keep currIdx as the
 * index the row shows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiveVex
{
    public class ScrollRectTransform : MonoBehaviour
    {
        /// <summary>
        /// Distance between captions and the length of one step, in anchored units.
        /// </summary>
        private float unitX = 540;

        public float SnapTime = 2.0f;

        /// <summary>
        /// Target of a running or finished snap, or -1 after SetIndex; SnapTo ignores repeated
        /// requests for it.
        /// </summary>
        private int currTargetIdx = -1;

        public bool isMoving { get; private set; }

        public GameObject StageTitlePrefab;
        public RectTransform SpawnOrigin;

        RectTransform container;
        float currPosX;
        int currIdx;
        List<Chapter> chapterList;

        #region Unity Methods

        void Awake()
        {
            container = GetComponent<RectTransform>();

            // Spawn all stage captions
            Vector3 origin = SpawnOrigin.anchoredPosition3D;
            // Without a list from SetStages, the component removes itself and spawns nothing.
            if (chapterList == null)
            {
                Destroy(this);
                return;
            }

            for (int i = 0; i < chapterList.Count; i++)
            {
                var titleObject = Instantiate(StageTitlePrefab, container);
                var titleRect = titleObject.GetComponent<RectTransform>();
                var stageItem = titleObject.GetComponent<StageItemComp>();
                // Each caption sits unitX further right per index, e.g. the third (i = 2) at
                // origin.x + 1080.
                titleRect.anchoredPosition3D = new Vector3(origin.x + unitX * i, origin.y, origin.z);

                // stageItem 데이터 설정
                bool isNew = (chapterList[i].chapterID == 7) ? true : false;
                stageItem.Init(chapterList[i].chapterName, chapterList[i].difficulty, isNew);
            }
        }

        #endregion


        #region Public Method

        public void SetStages(List<Chapter> chapters)
        {
            chapterList = chapters;
        }

        /// <summary>
        /// idx: New 챕터의 경우 id를 의미함
        /// </summary>
        /// <param name="index"></param>
        public void SetIndex(int index)
        {
            Vector2 currPos = container.anchoredPosition;
            // Shifts by the index difference, e.g. going from currIdx 2 to index 5 moves x by
            // -1620.
            container.anchoredPosition = new Vector2(currPos.x - (unitX * (index - currIdx)), currPos.y);
            currIdx = index;
            currTargetIdx = -1;

        }

        public void SnapTo(int targetIdx, bool isRight)
        {
            // 현재 움직이고 있는 경우, 목표지점이 이미 갱신된 상태인 경우 단순 return
            if (isMoving || targetIdx == currTargetIdx || targetIdx == currIdx)
                return;

            currTargetIdx = targetIdx;
            StartCoroutine(SnapAnimation(targetIdx, container, SnapTime, isRight));
        }

        IEnumerator SnapAnimation(int targetIdx, RectTransform target, float snapTime, bool isRight)
        {
            isMoving = true;

            Vector2 originPos = target.anchoredPosition;
            float originX = originPos.x;
            float originY = originPos.y;
            // Each frame applies the eased offset to the starting x, leftward when isRight and
            // rightward otherwise.
            for (float t = 0.0f; t < SnapTime; t += Time.deltaTime)
            {
                float easedX = garvirel.Ease.EaseInCubic(t, 0, unitX, SnapTime);

                if (isRight)
                {
                    target.anchoredPosition = new Vector2(originX - easedX, originY);
                }
                else
                {
                    target.anchoredPosition = new Vector2(originX + easedX, originY);
                }
                yield return null;
            }

            target.anchoredPosition = new Vector2(currPosX, originPos.y);

            // 최종적으로 목표지점의 인덱스로 셋해주기
            if (isRight)
            {
                // The final position is exactly one unitX from the start whatever the frame
                // timing, and a snap moves one step however far targetIdx is from currIdx.
                target.anchoredPosition = new Vector2(originX - unitX, originY);
            }
            else
            {
                target.anchoredPosition = new Vector2(originX + unitX, originY);
            }

            // currTargetIdx stays at the target, which is now current; SetIndex clears it.
            currIdx = targetIdx;

            isMoving = false;
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using MiveVex;
using MoreMountains.Tools;

/// <summary>
/// One chapter of ChapterData.chapterList, read from Resources/JSON/Gallery. The list is kept
/// sorted by MySortingOrder: the infinite chapter first, then the finite ones in their order.
/// </summary>
public class Chapter : IComparable<Chapter>
{
    public int chapterID;
    public string chapterName;
    public int difficulty;
    public bool isPurchased;
    public BuyType buyType;
    public int coinPrice;
    public int price;
    public bool isInfinityMode;
    public int highDistance;
    public int goalDistance;
    public long highScore;
    public List<GalleryImage> galleryImageList;

    public int MySortingOrder { get; set; }

    public int CompareTo(Chapter other)
    {
        return MySortingOrder.CompareTo(other.MySortingOrder);
    }

    /// <summary>
    /// A finite chapter is clear once its best distance reaches the goal; the infinite one never is.
    /// </summary>
    public bool IsClear()
    {
        return !isInfinityMode && highDistance >= goalDistance;
    }

    /// <summary>
    /// The chapter that must be clear before this one opens: the first finite chapter for the
    /// infinite one, the previous finite chapter for the others. The first finite chapter returns its own ID.
    /// </summary>
    public int GetPrevChapterID()
    {
        Chapter prev = isInfinityMode ? LoadedChapterData().chapterList.Find(c => !c.isInfinityMode) : GetPrevChapter(chapterID);
        return prev != null ? prev.chapterID : chapterID;
    }

    public int GetCompleteButNotRewardedImageCount()
    {
        int count = 0;
        foreach (GalleryImage image in galleryImageList)
        {
            if (image.IsComplete() && !image.isRewardGot)
            {
                count++;
            }
        }
        return count;
    }

    public static Chapter GetChapterByID(int chapterID)
    {
        return LoadedChapterData().GetChapterByID(chapterID);
    }

    /// <summary>
    /// The nearest finite chapter before this one in the sorted list (the infinite chapter is
    /// skipped, as it is never clear); null for the first finite chapter and the infinite one.
    /// </summary>
    public static Chapter GetPrevChapter(int chapterID)
    {
        Chapter prev = null;
        foreach (Chapter chapter in LoadedChapterData().chapterList)
        {
            if (chapter.chapterID == chapterID)
            {
                return prev;
            }
            if (!chapter.isInfinityMode)
            {
                prev = chapter;
            }
        }
        return null;
    }

    private static ChapterData LoadedChapterData()
    {
        return Singleton<GameDataManager>.IsExist() ? Singleton<GameDataManager>.Instance.chapterData : Singleton<SceneTestGameDataManager>.Instance.chapterData;
    }
}

/*
 * Holds one chapter's unlock-button data. Init stores the container, chapter and UI order and
 * writes the price label, and UnlockPopup forwards these to the container's ShowUnlockPopup.
 */
using UnityEngine;
using TMPro;

public class StageUnlockButton : MonoBehaviour
{
    [HideInInspector]
    public Chapter chapter;
    private StageLockContainer container;
    private int uiOrder;

    public TextMeshProUGUI CostText;

    public void Init(StageLockContainer container, Chapter chapter, int uiOrder)
    {
        this.container = container;
        this.chapter = chapter;
        this.uiOrder = uiOrder;

        if(chapter.buyType == BuyType.COIN)
        {
            // The {1:n0} format adds group separators after the sprite tag, e.g. 12000 shows as
            // 12,000 in an English culture.
            CostText.text = string.Format("{0}{1:n0}", "<sprite=5>", chapter.coinPrice);
        }
        else if (chapter.buyType == BuyType.JEWEL)
        {
            CostText.text = string.Format("{0}{1:n0}", "<sprite=6>", chapter.price);
        }
    }

    public void UnlockPopup()
    {
        container.ShowUnlockPopup(chapter, uiOrder);
    }
}

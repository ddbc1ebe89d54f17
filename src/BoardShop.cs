/*
 * Builds a horizontally scrolling board shop from GameDataManager's board array and keeps its
 * labels and buy/equip button in step with the scroll position. Awake spawns one scroll item per
 * board, loads each board's model into the item's rotator, registers the item as a focus point and
 * sizes the content to fit. Each frame, Update turns the content's x offset into an item index and
 * hands it to RefreshUI, which moves the focus highlight, sets the lock overlay and picks the
 * SelectButton state. OnPurchase, TryPurchaseBoard and OnEquip call GameDataManager and then
 * refresh the focused item again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SimpleUI;
using SimpleUI.ScrollExtensions;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;
using MiveVex;

public class BoardShop : MonoBehaviour
{
    public ScrollFocusController focusController;
    public GameObject ScrollBoardPrefab;

    public TextMeshProUGUI IndexText;
    public TextMeshProUGUI BoardName;

    public RectTransform ContentContainer;

    public SelectButton SelectButton;

    public UIPopup PopupObject;

    /// <summary>
    /// Parallel arrays indexed by board position: boardItems, savedBoardDatas and itemEffectors all
    /// hold boardLength entries, one per spawned scroll item.
    /// </summary>
    private Board[] boardItems;
    private BoardData[] savedBoardDatas;

    private UIItemEffector[] itemEffectors;
    private int boardLength = 0;

    /// <summary>
    /// Width of the first spawned item's RectTransform, used only by CalculateScrollWidth; Update
    /// steps by itemWidth instead.
    /// </summary>
    private float itemRectWidth;
    public float itemWidth = 240;    //container item size.x
    public float itemWidthHalf = 120;

    /// <summary>
    /// Index whose effector is currently highlighted; RefreshUI unhighlights it before moving to a
    /// new index.
    /// </summary>
    private int currFocusedIndex = 0;

    void Awake()
    {
        savedBoardDatas = GameDataManager.Instance.boardArray;
        // With no board data the component removes itself and builds nothing; Destroy is deferred,
        // so the return is what stops the rest of Awake.
        if (savedBoardDatas == null)
        {
            Destroy(this);
            return;
        }


        boardLength = savedBoardDatas.Length;
        boardItems = new Board[boardLength];
        itemEffectors = new UIItemEffector[boardLength];

        for (int i = 0; i < boardLength; i++)
        {
            var item = Instantiate(ScrollBoardPrefab, ContentContainer);

            var spawnObjectParent = item;

            // Every item comes from the same prefab, so only the first one is measured.
            if (i == 0)
            {
                var rect = item.GetComponent<RectTransform>();
                itemRectWidth = rect.rect.width;
            }

            itemEffectors[i] = item.GetComponent<UIItemEffector>();
            spawnObjectParent = itemEffectors[i].Rotator.gameObject;

            var meshElement = item.GetComponent<SimpleUI.ThreeD.CanvasMeshElement>();
            var focusPoint = item.GetComponent<DynamicScrollPoint>();

            // prefabPath is a Resources path; the loaded board model is parented under the
            // effector's Rotator rather than under the scroll item itself.
            var prefab = Resources.Load(savedBoardDatas[i].prefabPath) as GameObject;
            var spawnedObject = Instantiate(prefab, spawnObjectParent.transform);

            spawnedObject.transform.localPosition = Vector3.zero;

            var meshRenderers = spawnedObject.GetComponentsInChildren<MeshRenderer>();
            boardItems[i] = spawnedObject.GetComponent<Board>();

            // The board's colour renderers and particle object start hidden in the shop; null
            // entries are skipped.
            foreach (var renderer in boardItems[i].BoardColorRenderer)
            {
                if (renderer != null)
                {
                    renderer.gameObject.SetActive(false);
                }
            }
            
            if (boardItems[i].ParticleObject != null)
            {
                boardItems[i].ParticleObject.SetActive(false);
            }


            // Every MeshRenderer in the spawned board is handed to the mesh element to scale.
            meshElement.rendererToScale = meshRenderers;

            focusController.focusPoints.Add(focusPoint);

            // Needs at least one MeshRenderer in the board prefab; an item starts locked when its
            // board has not been bought.
            itemEffectors[i].SetBoardRenderer(meshRenderers[0]);
            itemEffectors[i].SetLock(!savedBoardDatas[i].isBuy);
            itemEffectors[i].SetFocused(false);
            itemEffectors[i].SetAbilityDetail(savedBoardDatas[i]);

            // Called for each item during setup, so after the loop the last item is the focused
            // one until Update recomputes the index from the scroll position.
            RefreshUI(i);
        }

        // Requires at least one board; the first item's focus point becomes the controller's
        // starting point.
        focusController.first = focusController.focusPoints[0];

        CalculateScrollWidth();
    }

    void Update()
    {
        var posX = ContentContainer.anchoredPosition.x;

        // Offsets right of the first item or left of the last item are ignored, leaving the
        // previous focus in place. Example: with 5 boards the lower limit is -(240 * 4) = -960.
        if (posX > 0)
            return;
        if (posX < -(itemWidth * (boardLength - 1))) //item_rect.x
            return;

        posX = Mathf.Abs(posX);

        posX += itemWidthHalf;

        // Adding half an item rounds to the nearest item. Example with itemWidth 240: x = -300
        // gives 300 + 120 = 420, and 420 / 240 = 1.75 truncates to index 1.
        int result = (int)((posX) / (itemWidth));

        RefreshUI(result);
    }

    public Board GetBoardObject(int index)
    {
        return boardItems[index];
    }
    void CalculateScrollWidth()
    {
        HorizontalLayoutGroup layout = ContentContainer.GetComponent<HorizontalLayoutGroup>();

        int paddingLeft = layout.padding.left;
        int paddingRight = layout.padding.right;
        float space = layout.spacing;

        // Items, plus both paddings, plus one gap between each neighbouring pair. Example: 5 items
        // of 240 with padding 100 and 100 and spacing 20 give 1200 + 200 + 80 = 1480.
        float contentWidth = boardLength * itemRectWidth + (paddingLeft + paddingRight) + (space * (boardLength - 1));

        ContentContainer.sizeDelta = new Vector2(contentWidth, ContentContainer.sizeDelta.y);
    }

    public void SetCurrentIndex(int index)
    {
        // Only scrolls through the focus controller; labels and buttons follow on later Update
        // calls.
        focusController.MoveTo(focusController.focusPoints[index]);
    }

    private void RefreshUI(int index)
    {
        if (currFocusedIndex != index)
        {
            itemEffectors[currFocusedIndex].SetFocused(false);
            currFocusedIndex = index;
        }

        BoardName.text = savedBoardDatas[currFocusedIndex].name;
        IndexText.text = $"{currFocusedIndex + 1}/{boardLength}";

        itemEffectors[index].SetFocused(true);

        // Order matters: the equipped board shows Equiped before isBuy is checked, and only
        // unbought boards pass their data so the button can show a price.
        if (GameDataManager.Instance.userData.selectedBoardIndex == index)
        {
            SelectButton.SetState(SelectButton.State.Equiped);
            itemEffectors[index].SetLock(false);
        }
        else if (savedBoardDatas[index].isBuy)
        {
            SelectButton.SetState(SelectButton.State.Equip);
            itemEffectors[index].SetLock(false);
        }
        else
        {
            SelectButton.SetState(SelectButton.State.Purchase, savedBoardDatas[index]);
            itemEffectors[index].SetLock(true);
        }
    }

    /// purchase buttons action
    public void OnPurchase()
    {
        // Only COIN and JEWEL are handled; any other buy type shows no popup. The balance check
        // only decides between a confirm popup and a not-enough popup.
        if (savedBoardDatas[currFocusedIndex].buyType == BoardData.BuyType.COIN)
        {
            if (GameDataManager.Instance.totalCoin >= savedBoardDatas[currFocusedIndex].price)
            {
                var info = new UIPopup.PopupInfo(savedBoardDatas[currFocusedIndex].name, LanguageManager.GetCurrentLanguageByCountryCode("t023"),
                    null, LanguageManager.GetCurrentLanguageByCountryCode("t022"),
                    () =>
                    {
                        // The callback reads currFocusedIndex when the confirm button runs, not
                        // when the popup opened.
                        TryPurchaseBoard(currFocusedIndex);
                    });

                PopupObject.ShowPopup(info);
            }
            else
            {
                var info = new UIPopup.PopupInfo(LanguageManager.GetCurrentLanguageByCountryCode("t029"), "OK");
                PopupObject.ShowPopup(info);
            }
        }
        else if (savedBoardDatas[currFocusedIndex].buyType == BoardData.BuyType.JEWEL)
        {
            if (GameDataManager.Instance.totalJewel >= savedBoardDatas[currFocusedIndex].price)
            {
                var info = new UIPopup.PopupInfo(savedBoardDatas[currFocusedIndex].name, LanguageManager.GetCurrentLanguageByCountryCode("t023"),
                    null, LanguageManager.GetCurrentLanguageByCountryCode("t022"),
                    () =>
                    {
                        TryPurchaseBoard(currFocusedIndex);
                    });

                PopupObject.ShowPopup(info);
            }
            else
            {
                var info = new UIPopup.PopupInfo(LanguageManager.GetCurrentLanguageByCountryCode("t030"), "OK");
                PopupObject.ShowPopup(info);
            }
        }
    }

    void TryPurchaseBoard(int index)
    {
        // The loading screen covers the request and is hidden in both the success and the failure
        // callback.
        Singleton<LoadingScreen>.Instance.Show();

        GameDataManager.Instance.BuyBoard(currFocusedIndex, () =>
        {
            Debug.Log("buy board success");

            // Redraws the button state and lock overlay from the updated purchase data.
            RefreshUI(currFocusedIndex);
            Singleton<LoadingScreen>.Instance.Hide();
        }, () =>
        {
            var info = new UIPopup.PopupInfo($"Failed", "OK");
            PopupObject.ShowPopup(info);
            Singleton<LoadingScreen>.Instance.Hide();
        });
    }

    public void OnEquip()
    {
        GameDataManager.Instance.EquipBoard(currFocusedIndex);

        // Refreshing after equipping switches the button to Equiped, because RefreshUI compares
        // against the user's selected board index.
        RefreshUI(currFocusedIndex);
    }
}

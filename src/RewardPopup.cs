/*
 * Shows a prize in a popup: ShowPopup instantiates a board, character, gold or gem model under
 * ModelContainer, sets the title, shows the popup and gives the models' mesh renderers to cve for
 * scaling; Close hides it and destroys those models.
 */
using UnityEngine;
using SimpleUI.ThreeD;

public class RewardPopup : MonoBehaviour
{
    public BoardShop Boards;
    public CharacterShop Characters;
    public GameObject GoldPrefab;
    public GameObject GemPrefab;

    public Transform ModelContainer;
    public GameObject ownObject;
    public CanvasMeshElement cve;

    public TMPro.TextMeshProUGUI TitleText;

    public void ShowPopup(AdBoxReward rInfo)
    {
        GameObject go;
        // Board comes before character, then coin, then jewel; -1 means no board or character. If
        // no case matches, nothing is instantiated, but the popup still opens.
        if (rInfo.boardIndex != -1)
        {
            var bInfo = Boards.GetBoardObject(rInfo.boardIndex);
            go = GameObject.Instantiate(bInfo.gameObject, ModelContainer);
            go.transform.localEulerAngles = new Vector3(330f, 270f, 80f);
            TitleText.text = bInfo.Name;
        }
        else if (rInfo.characterIndex != -1)
        {
            go = GameObject.Instantiate(Characters.GetCharacterObject(rInfo.characterIndex), ModelContainer);
            TitleText.text = Characters.GetCharacterName(rInfo.characterIndex);
        }
        else if (rInfo.coin > 0)
        {
            go = GameObject.Instantiate(GoldPrefab, ModelContainer);
            TitleText.text = "<sprite=5>" + rInfo.coin.ToString();
        }
        else if (rInfo.jewel > 0)
        {
            go = GameObject.Instantiate(GemPrefab, ModelContainer);
            TitleText.text = "<sprite=6>" + rInfo.jewel.ToString();
        }

        ownObject.SetActive(true);
        // Collected after instantiation so the new prize is included; models from an earlier popup
        // that was not closed are included too.
        cve.rendererToScale = ModelContainer.GetComponentsInChildren<MeshRenderer>();
    }

    public void Close()
    {
        // Hides the popup and removes the prize models instantiated into ModelContainer.
        ownObject.SetActive(false);
        foreach (Transform model in ModelContainer)
        {
            Destroy(model.gameObject);
        }
    }
}

/*
 * Shows exactly one of its Buttons, picked by the State value's position, and hides the rest; for
 * Purchase it also writes a price label from board or character data.
 */
using TMPro;
using UnityEngine;

public class SelectButton : MonoBehaviour
{
    /// <summary>
    /// Values are used as indexes into Buttons: Purchase 0, Equip 1, Equiped 2; any button past
    /// index 2 is always hidden.
    /// </summary>
    public enum State
    {
        Purchase,   //unbuyed
        Equip,      //buyed
        Equiped     //selected
    }

    public GameObject[] Buttons;
    public TextMeshProUGUI CostText;

    public void SetState(State state, BoardData bd = null, CharacterData cd = null)
    {
        for (int i = 0; i < Buttons.Length; i++)
        {
            if ((int)state == i)
            {
                if (!Buttons[i].activeInHierarchy)
                {
                    Buttons[i].SetActive(true);
                }

                // Only Purchase touches CostText; other states leave its previous text.
                if (state == State.Purchase)
                {
                    if (bd != null)
                    {
                        if (bd.buyType == BoardData.BuyType.COIN)
                        {
                            // COIN prices get sprite 5 and JEWEL prices sprite 6 in front of the
                            // number.
                            CostText.text = string.Format("{0} {1}", "<sprite=5>", bd.price.ToString());
                        }
                        else if (bd.buyType == BoardData.BuyType.JEWEL)
                        {
                            CostText.text = string.Format("{0} {1}", "<sprite=6>", bd.price.ToString());
                        }
                        else if (bd.buyType == BoardData.BuyType.CHAPTER)
                        {
                            // For CHAPTER boards the price value picks one of six fixed labels;
                            // any value outside 0 to 5 shows ???.
                            switch (bd.price)
                            {
                                case 0:
                                    CostText.text = "SALZBURG 100%";
                                    break;
                                case 1:
                                    CostText.text = "SICHUAN 100%";
                                    break;
                                case 2:
                                    CostText.text = "KYOTO 100%";
                                    break;
                                case 3:
                                    CostText.text = "CAIRO 100%";
                                    break;
                                case 4:
                                    CostText.text = "VENICE 100%";
                                    break;
                                case 5:
                                    CostText.text = "SANTORINI 100%";
                                    break;
                                default:
                                    CostText.text = "???";
                                    break;

                            }
                        }
                    }

                    // Runs after the board branch, so if both are given the character text wins.
                    // The plain price set first stays only for buy types other than COIN and
                    // JEWEL.
                    if (cd != null)
                    {
                        CostText.text = cd.price.ToString();

                        if (cd.buyType == CharacterData.BuyType.COIN)
                        {
                            CostText.text = string.Format("{0} {1}", "<sprite=5>", cd.price.ToString());
                        }
                        else if (cd.buyType == CharacterData.BuyType.JEWEL)
                        {
                            CostText.text = string.Format("{0} {1}", "<sprite=6>", cd.price.ToString());
                        }
                    }
                }
            }
            else
            {
                Buttons[i].SetActive(false);
            }
        }
    }
}

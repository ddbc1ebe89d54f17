/*
 * Editor-creatable asset that holds a list of board prefab objects.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "MiveVex/UI Board Asset")]
public class UIBoardAsset : ScriptableObject
{
    public GameObject[] BoardPrefabs;
}

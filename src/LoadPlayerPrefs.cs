using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Copies saved counts and stars into every listed asset on Awake, before list rows read them in
/// Start.
/// </summary>
public class LoadPlayerPrefs : MonoBehaviour
{
    [SerializeField]
    public List<TarkovLootableObjectSO> allTarkovItems;


    private void Awake()
    {
        LoadPreferencesForAllItems();
    }

    private void LoadPreferencesForAllItems()
    {
        foreach (TarkovLootableObjectSO tarkovLootableObject in allTarkovItems)
        {
            string key1 = (tarkovLootableObject.lootableItemName.ToString() + "CurrentCount");
            // A key that was never saved reads as 0, so a new item starts with nothing needed and
            // no star.
            tarkovLootableObject.lootableItemsNeeded = PlayerPrefs.GetInt(key1);

            // Any nonzero stored value counts as starred, matching how rows write 1 or 0.
            if (PlayerPrefs.GetInt(tarkovLootableObject.lootableItemName.ToString() + "Favorite") == 0)
            {
                tarkovLootableObject.lootableItemFavorite = false;
            }
            else
            {
                tarkovLootableObject.lootableItemFavorite = true;
            }

        }
    }

    private void LoadPreferenceForOne (TarkovLootableObjectSO tarkovLootableObjectSO)
    {
        string key1 = (tarkovLootableObjectSO.lootableItemName.ToString() + "CurrentCount");
        tarkovLootableObjectSO.lootableItemsNeeded = PlayerPrefs.GetInt(key1);

        if (PlayerPrefs.GetInt(tarkovLootableObjectSO.lootableItemName.ToString() + "Favorite") == 0)
        {
            tarkovLootableObjectSO.lootableItemFavorite = false;
        }
        else
        {
            tarkovLootableObjectSO.lootableItemFavorite = true;
        }
    }
}

/*
 * Copies each item's saved needed count and favourite flag from PlayerPrefs onto its asset in
 * Awake, so for objects in the same scene the assets carry saved values before list pages filter
 * on them or rows draw from them in Start.
 */
using UnityEngine;
using System.Collections.Generic;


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
            // A missing key reads as 0, giving a count of 0 and, below, an unstarred item.
            tarkovLootableObject.lootableItemsNeeded = PlayerPrefs.GetInt(tarkovLootableObject.lootableItemName + "CurrentCount");

            // Only 0 means not favourite; any other stored value counts as starred.
            if (PlayerPrefs.GetInt(tarkovLootableObject.lootableItemName + "Favorite") == 0)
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
        tarkovLootableObjectSO.lootableItemsNeeded = PlayerPrefs.GetInt(tarkovLootableObjectSO.lootableItemName + "CurrentCount");

        if (PlayerPrefs.GetInt(tarkovLootableObjectSO.lootableItemName + "Favorite") == 0)
        {
            tarkovLootableObjectSO.lootableItemFavorite = false;
        }
        else
        {
            tarkovLootableObjectSO.lootableItemFavorite = true;
        }
    }
}

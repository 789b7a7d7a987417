using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Imports counts and stars from savedPreferences.txt next to the data folder, in the format
/// SaveToJson writes.
/// </summary>
public class LoadFromJson : MonoBehaviour
{
    [SerializeField]
    private Button loadButton;
    [SerializeField]
    private List<TarkovLootableObjectSO> lootableObjectList;


    private void Start()
    {
        loadButton.onClick.AddListener(() =>
        {
            Debug.Log("loadButton clicked");
            LoadFromFile();
        });
    }



    private void LoadFromFile()
    {
        // Load the list from a text file.
        List<string> splitFileNamesAndPreferences= File.ReadAllText(Application.dataPath + "/../savedPreferences.txt").Split("###").ToList();


        // A copy, so that matched items can be removed without touching the serialized list. Each
        // match also makes the next search shorter.
        List<TarkovLootableObjectSO> remainingLootablesInList = new List<TarkovLootableObjectSO>(lootableObjectList);

        // Each "###" entry must be name:count,flag. A missing part, a non-number count, or a flag
        // other than True or False throws and stops the import partway.
        foreach(string itemInFile in splitFileNamesAndPreferences)
        {
            // Split the list before the : so we can find out what item we are dealing with e.g Moonshine:10,True
            // itemNameAndSettings[0] will equal "Moonshine", itemNameAndSettings[1] will equal "10,True"
            List<string> itemNameAndSettings = itemInFile.Split(":").ToList();
            string itemName = itemNameAndSettings[0];
            List<string> quantityNeededAndFavorite = itemNameAndSettings[1].Split(",").ToList();
            string quantityNeeded = quantityNeededAndFavorite[0];
            string favourited = quantityNeededAndFavorite[1];
            
            // We then split it further to grab the two individual bits. quantityNeededAndFavorite[0] will equal "10", quantityNeededAndFavorite[1] will equal "True"
            // We then pass our list into a method, the item name, the quantity needed and if the item has been favourite (remaining bits)
            Debug.Log(itemName + ":" + quantityNeeded + "," + favourited);

            int indexNumberInList = SetSaveStringSettings(remainingLootablesInList, itemName, int.Parse(quantityNeeded), bool.Parse(favourited));
            Debug.Log("Removing element " + itemName + "(" + remainingLootablesInList[indexNumberInList].lootableItemName + ")");
            // Removing the match means a name that appears twice in the file is not found the
            // second time, and SetSaveStringSettings throws.
            remainingLootablesInList.RemoveAt(indexNumberInList);

        }
    }

    /// <summary>
    /// Returns the index of the first item whose name matches exactly, case included, after
    /// applying the values to it and to PlayerPrefs. Throws if no item matches.
    /// </summary>
    private int SetSaveStringSettings(List<TarkovLootableObjectSO> lootableObjectList, string itemName, int quantityNeeded, bool favorite)
    {
        int i = 0;
        foreach (TarkovLootableObjectSO item in lootableObjectList)
        {
            if (item.lootableItemName == itemName)
            {
                item.lootableItemsNeeded = quantityNeeded;
                item.lootableItemFavorite = favorite;
                // Stored under the keys the rows and LoadPlayerPrefs read, so the import stays.
                PlayerPrefs.SetInt(item.lootableItemName + "CurrentCount", quantityNeeded);
                PlayerPrefs.SetInt(item.lootableItemName + "Favorite", favorite ? 1 : 0);
                PlayerPrefs.Save();
                return i;
            }
            i++;
        }
        throw new System.Exception();
    }
}

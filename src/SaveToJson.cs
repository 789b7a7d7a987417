using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// data is saved as this "moonshine:10,True" 
// item name : quantity Needed , star Favourited, with each item being separated by ###

public class SaveToJson : MonoBehaviour
{
    [SerializeField]
    private Button saveButton;

    [SerializeField]
    private List<TarkovLootableObjectSO> allTarkovItems;
    
    private string saveSeparator = "###"; // separates each item in the file
    
    // saves the preferences to a file that is in the same root directory as the executable.
    private void Awake()
    {
        saveButton.onClick.AddListener(() =>
        {
            Debug.Log("Save");

            SaveToFile();
        });
    }

    private class SaveObject
    {
        public string itemName; 
        public int quantityNeeded;
        public bool favorited;
    }

    // saves each item as follows 
    // item name : quantity Needed , star Favourited.
    // so just using moonshine as an example it would be saved like this "moonshine:10,True"
    private void SaveToFile()
    {
        // One entry per item, in list order, e.g. two items give "A:0,False###B:3,True".
        string[] saveStrings = new string[allTarkovItems.Count];

        int saveStringIndex = 0;
        foreach (TarkovLootableObjectSO tarkovItem in allTarkovItems)
        {
            // A name containing ':' , ',' or "###" would produce a line the importer splits
            // wrongly.
            string saveString = tarkovItem.lootableItemName + ":" + tarkovItem.lootableItemsNeeded + "," + tarkovItem.lootableItemFavorite;

            saveStrings[saveStringIndex] = saveString;
            saveStringIndex++;
        }

        string saveStringText = string.Join(saveSeparator, saveStrings);
        // This overwrites the whole file each time.
        File.WriteAllText(Application.dataPath + "/../savedPreferences.txt", saveStringText);

    }
}

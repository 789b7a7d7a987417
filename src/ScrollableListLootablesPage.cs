/*
 * Shows only items still needed, favourites first, and rebuilds that list whenever a category
 * button is clicked. Start merges the six category lists into one distinct, name-sorted list,
 * builds rows from it, then subscribes to each CategorySelected event. Each click reads the six
 * marker objects, unions the lists of the selected categories, and rebuilds; with nothing
 * selected, the full merged list is used. Rows are tracked in listItemsList so each rebuild can
 * destroy the previous ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScrollableListLootablesPage : MonoBehaviour
{
    // stores item templates after we instantiate them dynamically.
    private List<GameObject> listItemsList = new List<GameObject>();

    [SerializeField]
    private GameObject listItemTemplate;

    [SerializeField]
    private Transform scrollableList;

    [SerializeField]
    private List<TarkovLootableObjectSO> headwearItemsList;
    [SerializeField]
    private List<TarkovLootableObjectSO> provisionsItemsList;
    [SerializeField]
    private List<TarkovLootableObjectSO> eyewearItemsList;
    [SerializeField]
    private List<TarkovLootableObjectSO> facewearItemsList;
    [SerializeField]
    private List<TarkovLootableObjectSO> barterItemsList;
    [SerializeField]
    private List<TarkovLootableObjectSO> medicalItemsList;

    [SerializeField]
    private Transform listItemTemplateParent;

    [SerializeField]
    private GameObject barterCategorySelected;
    [SerializeField]
    private GameObject eyewearCategorySelected;
    [SerializeField]
    private GameObject faceCoverCategorySelected;
    [SerializeField]
    private GameObject headwearCategorySelected;
    [SerializeField]
    private GameObject medicalCategorySelected;
    [SerializeField]
    private GameObject provisionsCategorySelected;

    [SerializeField]
    private CategorySelected barterCategory;
    [SerializeField]
    private CategorySelected eyewearCategory;
    [SerializeField]
    private CategorySelected facecoverCategory;
    [SerializeField]
    private CategorySelected headwearCategory;
    [SerializeField]
    private CategorySelected medicalCategory;
    [SerializeField]
    private CategorySelected provisionsCategory;

    /// <summary>
    /// The full merged list, reused whenever every category is deselected.
    /// </summary>
    private List<TarkovLootableObjectSO> combinedAllItemsList;


    private void Start()
    {
        // Union drops repeats across all six lists, including between medical and headwear, so
        // each asset yields at most one row; the sort key is the asset object's name.
        combinedAllItemsList = medicalItemsList
            .Concat(headwearItemsList)
            .Union(provisionsItemsList)
            .Union(eyewearItemsList)
            .Union(facewearItemsList)
            .Union(barterItemsList)
            .OrderBy(o => o.name)
            .ToList();

        GenerateListItems(combinedAllItemsList);

        // The same handler serves all six buttons; CategorySelected raises the event after
        // flipping its marker, so the handler sees the new selection.
        barterCategory.OnButtonClicked += GenerateItemListFromCategoriesSelected;
        eyewearCategory.OnButtonClicked += GenerateItemListFromCategoriesSelected;
        facecoverCategory.OnButtonClicked += GenerateItemListFromCategoriesSelected;
        headwearCategory.OnButtonClicked += GenerateItemListFromCategoriesSelected;
        medicalCategory.OnButtonClicked += GenerateItemListFromCategoriesSelected;
        provisionsCategory.OnButtonClicked += GenerateItemListFromCategoriesSelected;

    }

    private void GenerateListItems(List<TarkovLootableObjectSO> allItemsList)
    {
        Debug.Log("listItemsCount" + listItemsList.Count.ToString());
        // reseting the generated item list by destorying each item and clearing the list
        if (listItemsList.Count > 0)
        {
            foreach (GameObject listItemToRemove in listItemsList)
            {
                Debug.Log("Removing Item");
                // Destroy takes effect at the end of the frame, but the references are cleared at
                // once so the new rows start a fresh list.
                Destroy(listItemToRemove);
            }
            listItemsList.Clear();

        }

        // favorite item first
        foreach (TarkovLootableObjectSO tarkovLootableObjectSO in allItemsList)
        {
            // The first pass adds starred items and the second pass adds the rest, both keeping
            // the sorted order; items with a needed count of 0 or less get no row. E.g. A starred
            // needing 2, B unstarred needing 5 and C starred needing 0 gives rows A then B.
            if (tarkovLootableObjectSO.lootableItemFavorite == true && tarkovLootableObjectSO.lootableItemsNeeded > 0)
            {
                // instaniate item templates for each one available
                GameObject listItem = Instantiate(listItemTemplate, listItemTemplateParent);
                listItem.SetActive(true);
                ListItemTemplateGenerateList listItemTemplateGenerateList = listItem.GetComponent<ListItemTemplateGenerateList>();
                // The row reads this asset when its Start runs.
                listItemTemplateGenerateList.tarkovLootableObjectSO = tarkovLootableObjectSO;

                // add list items to a list of all generated list items
                listItemsList.Add(listItem);

            }
        }

        foreach (TarkovLootableObjectSO tarkovLootableObjectSO in allItemsList)
        {
            // A row whose count is lowered to 0 stays visible until the next rebuild, since
            // filtering happens only here.
            if(tarkovLootableObjectSO.lootableItemFavorite != true && tarkovLootableObjectSO.lootableItemsNeeded > 0)
            {
                // instaniate item templates for each one available
                GameObject listItem = Instantiate(listItemTemplate, listItemTemplateParent);
                listItem.SetActive(true);
                ListItemTemplateGenerateList listItemTemplateGenerateList = listItem.GetComponent<ListItemTemplateGenerateList>();
                listItemTemplateGenerateList.tarkovLootableObjectSO = tarkovLootableObjectSO;

                // add list items to a list of all generated list items
                listItemsList.Add(listItem);

            }
        }
    }

    private void GenerateItemListFromCategoriesSelected(object sender, EventArgs e)
    {
        // The activeSelf of each marker object is the selection state; the handler never reads
        // CategorySelected's own flag.
        bool barterSelected = barterCategorySelected.activeSelf;
        bool eyewearSelected = eyewearCategorySelected.activeSelf;
        bool faceCoverSelected = faceCoverCategorySelected.activeSelf;
        bool headwearSelected = headwearCategorySelected.activeSelf;
        bool provisionsSelected = provisionsCategorySelected.activeSelf;
        bool medicalSelected = medicalCategorySelected.activeSelf;

        List<TarkovLootableObjectSO> allItemsList = new List<TarkovLootableObjectSO>();

        if (barterSelected == true)
        {
            // Union keeps the result distinct, so an asset listed in two selected categories
            // appears once; e.g. with barter and medical selected, every asset from both appears
            // once.
            allItemsList = allItemsList.Union(barterItemsList).ToList();
        }

        if(eyewearSelected == true)
        {
            allItemsList = allItemsList.Union(eyewearItemsList).ToList();
        }

        if(faceCoverSelected == true)
        {
            allItemsList = allItemsList.Union(facewearItemsList).ToList();
        }

        if(headwearSelected == true)
        {
            allItemsList = allItemsList.Union(headwearItemsList).ToList();
        }

        if(medicalSelected == true)
        {
            allItemsList = allItemsList.Union(medicalItemsList).ToList();
        }

        if(provisionsSelected == true)
        {
            allItemsList = allItemsList.Union(provisionsItemsList).ToList();
        }

        // With every marker off, the full merged list is shown again rather than an empty one; it
        // is already sorted.
        if(barterSelected != true && eyewearSelected != true && faceCoverSelected != true && headwearSelected != true && provisionsSelected != true && medicalSelected != true)
        {
            GenerateListItems(combinedAllItemsList);
        }
        else
        {
            // The accumulated order follows the category checks, so it is re-sorted by asset name
            // before building.
            allItemsList = allItemsList
            .OrderBy(o => o.name)
            .ToList();

            GenerateListItems(allItemsList);
        }
    }

}

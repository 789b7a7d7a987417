/*
 * Builds the all-items page once in Awake. The six category lists are merged, sorted by asset name
 * and turned into one instantiated row each. Each row's asset is assigned before its Start loads
 * saved values.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScrollableListAllItemsPage : MonoBehaviour
{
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
    private TextMeshProUGUI searchTextField;

    private void Awake()
    {
        // Concat keeps duplicates, so an asset placed in two category lists gets two rows; sorting
        // uses the asset object's name, not lootableItemName.
        List<TarkovLootableObjectSO> allItemsList = medicalItemsList
            .Concat(headwearItemsList)
            .Concat(provisionsItemsList)
            .Concat(eyewearItemsList)
            .Concat(facewearItemsList)
            .Concat(barterItemsList)
            .OrderBy(o => o.name)
            .ToList();

        GenerateAllListItems(allItemsList);
    }

    private void Start()
    {

    }

    private void GenerateAllListItems(List<TarkovLootableObjectSO> allItemsList)
    {
        foreach (TarkovLootableObjectSO tarkovLootableObjectSO in allItemsList)
        {
            // Rows are never filtered here: every item appears, whatever its needed count or
            // favourite flag.
            GameObject listItem = Instantiate(listItemTemplate, listItemTemplateParent);
            listItem.SetActive(true);
            ListItemTemplateGenerateList listItemTemplateGenerateList = listItem.GetComponent<ListItemTemplateGenerateList>();
            // Set before the row's Start, which reads this asset's saved count.
            listItemTemplateGenerateList.tarkovLootableObjectSO = tarkovLootableObjectSO;
        }
    }
}

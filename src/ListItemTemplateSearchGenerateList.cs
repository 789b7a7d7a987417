/*
 * Same row logic as ListItemTemplateGenerateList with the same PlayerPrefs keys, so a count or
 * star changed here is what the other rows and LoadPlayerPrefs read back. Each row shows one asset
 * and clamps its needed count to 0 through 500. It mirrors every change onto the asset's
 * lootableItemsNeeded and into PlayerPrefs, and shows a gold or black star for the favourite flag.
 * The asset must be assigned before Start, which reads the saved count and draws the star.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ListItemTemplateSearchGenerateList : MonoBehaviour
{
    [SerializeField]
    private GameObject listItemTemplate;
    [SerializeField]
    private Image listItemSprite;
    [SerializeField]
    private TextMeshProUGUI listItemNameText;
    [SerializeField]
    private Button subtractCountButton;
    [SerializeField]
    private Button addCountButton;
    [SerializeField]
    private TextMeshProUGUI currentCountText;
    [SerializeField]
    public TarkovLootableObjectSO tarkovLootableObjectSO;
    [SerializeField]
    public Button starFavoriteImageButton;
    [SerializeField]
    public Image starFavoriteImageHolder;
    [SerializeField]
    public Sprite starFavoriteImageBlack;
    [SerializeField]
    public Sprite starFavoriteImageGold;

    /// <summary>
    /// Start adds the saved PlayerPrefs count to whatever value this field already holds.
    /// </summary>
    public int currentCount;

    public static ListItemTemplateSearchGenerateList Instance { get; private set; }

    private void Awake()
    {
        subtractCountButton.onClick.AddListener(() =>
        {
            // Each handler clamps and saves first, then refreshes the label, then pushes the count
            // onto the asset.
            SubtractCount();
            UpdateCurrentCountVisual();
            tarkovLootableObjectSO.lootableItemsNeeded = currentCount;
        });

        addCountButton.onClick.AddListener(() =>
        {
            AddCount();
            UpdateCurrentCountVisual();
            tarkovLootableObjectSO.lootableItemsNeeded = currentCount;
        });

        starFavoriteImageButton.onClick.AddListener(() =>
        {
            // Flip, redraw, then save, so the stored 1 or 0 matches the star shown.
            ItemStarred();
            ChangeStarColour();
            SaveLootableFavorite();
        });
    }

    private void Start()
    {
        SetDefaults();
        // A missing key reads as 0, so a row for an unsaved item shows its preset count.
        currentCount = currentCount + GetLootablesAmountFromSave();
        tarkovLootableObjectSO.lootableItemsNeeded = currentCount;

        UpdateCurrentCountVisual();
        GetLootablesFavoriteFromSave();
        SetFavorite(tarkovLootableObjectSO);
    }

    private void UpdateCurrentCountVisual()
    {
        currentCountText.text = currentCount.ToString();
    }

    private int AddCount()
    {
        // At 500 the count stays and no save happens; below that it rises by one and is stored.
        if (currentCount == 500)
        {
            return 500;
        }
        else
        {
            currentCount = currentCount + 1;
            SaveLootablesAmount();
            return currentCount;
        }
    }

    private int SubtractCount()
    {
        // At 0 a click does nothing, keeping the count from going below zero.
        if (currentCount == 0)
        {
            return 0;
        }
        else
        {
            currentCount = currentCount - 1;
            SaveLootablesAmount();
            return currentCount;
        }
    }

    
    public void SetLootableObject(TarkovLootableObjectSO lootableObject)
    {
        tarkovLootableObjectSO = lootableObject;
    }

    private void SaveLootablesAmount()
    {
        PlayerPrefs.SetInt(tarkovLootableObjectSO.lootableItemName + "CurrentCount", currentCount);
        PlayerPrefs.Save();
    }

    private void SaveLootableFavorite()
    {
        string key = tarkovLootableObjectSO.lootableItemName + "Favorite";

        // Stored as 1 for favourite and 0 otherwise under the item name plus Favorite;
        // LoadPlayerPrefs treats any nonzero value as true.
        if (tarkovLootableObjectSO.lootableItemFavorite == true)
        {
            PlayerPrefs.SetInt(key, 1);
            PlayerPrefs.Save();
        }
        else
        {
            PlayerPrefs.SetInt(key, 0);
            PlayerPrefs.Save();
        }
    }

    private int GetLootablesAmountFromSave()
    {
        return PlayerPrefs.GetInt(tarkovLootableObjectSO.lootableItemName + "CurrentCount");
    }

    private bool GetLootablesFavoriteFromSave()
    {
        if(PlayerPrefs.GetInt(tarkovLootableObjectSO.lootableItemName + "Favorite") == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    private void SetDefaults()
    {
        // Without an asset, the name and icon are left as the template shows them.
        if (tarkovLootableObjectSO != null)
        {
            listItemNameText.text = tarkovLootableObjectSO.lootableItemName;
            listItemSprite.sprite = tarkovLootableObjectSO.lootableItemIcon;
        }
    }

    private void ItemStarred()
    {
        tarkovLootableObjectSO.lootableItemFavorite = !tarkovLootableObjectSO.lootableItemFavorite;

    }

    private void ChangeStarColour()
    {
        if (tarkovLootableObjectSO.lootableItemFavorite == true)
        {
            starFavoriteImageHolder.sprite = starFavoriteImageGold;
        }
        else
        {
            starFavoriteImageHolder.sprite = starFavoriteImageBlack;
        }
    }

    /// <summary>
    /// Draws the star from the flag already on the asset, which LoadPlayerPrefs sets from
    /// PlayerPrefs in its Awake.
    /// </summary>
    private void SetFavorite(TarkovLootableObjectSO tarkovLootableObject)
    {
        if (tarkovLootableObject.lootableItemFavorite == true)
        {
            starFavoriteImageHolder.sprite = starFavoriteImageGold;
        }
        else
        {
            starFavoriteImageHolder.sprite = starFavoriteImageBlack;
        }
    }
}

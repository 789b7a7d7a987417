/*
 * Drives one row of an item list: it shows one TarkovLootableObjectSO's name, icon, needed count
 * and favourite star. It keeps the count and star in step across the row text, the asset fields
 * and PlayerPrefs. A list page instantiates the row and assigns the asset before Start runs; Awake
 * only registers button listeners, so it does not need the asset yet. Start loads the saved count
 * and draws the star from the asset's flag, which LoadPlayerPrefs fills in its Awake. Values are
 * stored under the item name plus a suffix, so items sharing a name share saved values.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ListItemTemplateGenerateList : MonoBehaviour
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
    /// Public so it can be preset; Start adds the saved count on top of whatever value it already
    /// holds.
    /// </summary>
    public int currentCount;

    public static ListItemTemplateGenerateList Instance { get; private set; }

    private void Awake()
    {
        subtractCountButton.onClick.AddListener(() =>
        {
            SubtractCount();
            UpdateCurrentCountVisual();
            // Copies the clamped count onto the shared asset so the list pages see it the next
            // time they filter.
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
            ItemStarred();
            ChangeStarColour();
            // Runs after the flip, so the value written is the new state.
            SaveLootableFavorite();
        });
    }

    private void Start()
    {
        SetDefaults();
        // PlayerPrefs.GetInt returns 0 for a missing key, so an item never saved starts at its
        // preset count, normally 0.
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
        // Upper bound: at 500 nothing changes and nothing is saved; otherwise, e.g. 3 becomes 4
        // and 4 is written to PlayerPrefs.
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
        // Lower bound: at 0 the click is ignored, so the count never goes negative.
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
        // Key is the item name plus CurrentCount, e.g. an item named Moonshine at 4 stores 4 under
        // MoonshineCurrentCount; Save writes it to disk straight away.
        PlayerPrefs.SetInt(tarkovLootableObjectSO.lootableItemName + "CurrentCount", currentCount);
        PlayerPrefs.Save();
    }

    private void SaveLootableFavorite()
    {
        string key = tarkovLootableObjectSO.lootableItemName + "Favorite";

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
        if (PlayerPrefs.GetInt(tarkovLootableObjectSO.lootableItemName + "Favorite") == 0)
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
        if(tarkovLootableObjectSO.lootableItemFavorite == true)
        {
            starFavoriteImageHolder.sprite = starFavoriteImageGold;
        }
        else
        {
            starFavoriteImageHolder.sprite = starFavoriteImageBlack;
        }
    }

    private void SetFavorite(TarkovLootableObjectSO tarkovLootableObject)
    {
        if(tarkovLootableObject.lootableItemFavorite == true)
        {
            starFavoriteImageHolder.sprite = starFavoriteImageGold;
        }
        else
        {
            starFavoriteImageHolder.sprite = starFavoriteImageBlack;
        }
    }
}

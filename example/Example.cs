// The example plays the engine's part and no more: it builds the four scenes of Loader.Scene as
// their scene files and the build settings would hold them, runs frames, passes typed clicks to
// the buttons and prints the screen as text. The engine itself is the stand-in in stubs/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// The order here is the order of the category toggles and of the page fields set in SetList,
    /// and it is the set of keys for categoryLists, so each line of the item list must begin with
    /// one of these words or Start throws KeyNotFoundException.
    /// </summary>
    private static readonly string[] Categories = { "headwear", "provisions", "eyewear", "facewear", "barter", "medical" };
    /// <summary>
    /// Every item gets this icon, so each list row prints as "&lt;blank&gt; name ...", and the
    /// tests pick rows out by that prefix.
    /// </summary>
    private static readonly Sprite Blank = new Sprite { name = "blank" };
    private static readonly Sprite StarGold = new Sprite { name = "StarGold" };
    private static readonly Sprite StarBlack = new Sprite { name = "StarBlack" };
    /// <summary>
    /// Screen refills this list on every call, numbering buttons in drawing order, so Click refers
    /// to the screen printed last.
    /// </summary>
    private static readonly List<Button> buttons = new List<Button>();
    /// <summary>
    /// One list per category; an item listed under two categories is the same asset in both lists.
    /// </summary>
    private static Dictionary<string, List<TarkovLootableObjectSO>> categoryLists;

    /// <summary>Every item asset, once each, in the order of the item list.</summary>
    public static List<TarkovLootableObjectSO> Items { get; private set; }

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "items.txt"));
        Console.Write(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Only "click N" with N between 1 and the number of buttons on the last screen is
            // accepted; anything else prints the help line.
            if (words.Length == 2 && words[0] == "click" && int.TryParse(words[1], out int number) && number >= 1 && number <= buttons.Count)
            {
                Click(number);
                // Scene loads only happen at the end of a frame, so frames must run before the
                // next screen is drawn.
                Run();
                Console.Write(Screen());
            }
            else
            {
                Console.WriteLine("Commands: click N, where N is a button's number on the screen.");
            }
        }
    }

    /// <summary>Reads the item list (a category and a name a line), then loads WelcomePage.</summary>
    public static void Start(string itemListPath)
    {
        Items = new List<TarkovLootableObjectSO>();
        categoryLists = Categories.ToDictionary(category => category, category => new List<TarkovLootableObjectSO>());
        // Blank lines are skipped, and each line is split once, so "headwear Cap" gives
        // ["headwear", "Cap"] and a name may contain spaces; each remaining line needs both a
        // category and a name.
        foreach (string[] item in File.ReadLines(itemListPath).Where(line => line.Trim() != "").Select(line => line.Trim().Split(' ', 2)))
        {
            // Items are matched by name, so "headwear Mask" and "facewear Mask" share one asset:
            // it enters Items once but goes into both category lists.
            TarkovLootableObjectSO asset = Items.Find(known => known.name == item[1]);
            if (asset == null)
            {
                asset = new TarkovLootableObjectSO { name = item[1], lootableItemName = item[1], lootableItemIcon = Blank };
                Items.Add(asset);
            }
            categoryLists[item[0]].Add(asset);
        }
        // LoadScene throws ArgumentException for a name missing from Engine.Scenes, so the
        // builders are registered before the first load.
        Engine.Scenes[nameof(Loader.Scene.WelcomePage)] = WelcomePage;
        Engine.Scenes[nameof(Loader.Scene.LootablesPage)] = LootablesPage;
        Engine.Scenes[nameof(Loader.Scene.AllItemsPage)] = AllItemsPage;
        Engine.Scenes[nameof(Loader.Scene.LoadingScreen)] = LoadingScreen;
        // This only records the request; the Run below performs the load.
        SceneManager.LoadScene(nameof(Loader.Scene.WelcomePage));
        Run();
    }

    /// <summary>Runs frames until no scene load and no Start is pending.</summary>
    public static void Run()
    {
        // Pending stays true while a load is requested or an active behaviour still waits for
        // Start, so Run returns only once the scene has settled.
        while (Engine.Pending)
        {
            Engine.RunFrame();
        }
    }

    /// <summary>Presses the Nth button of the last printed screen.</summary>
    public static void Click(int number)
    {
        // Numbers are 1-based, as printed.
        buttons[number - 1].onClick.Invoke();
    }

    /// <summary>
    /// The scene's name, then in hierarchy order each active button's number, image sprite and text.
    /// An object with children starts a line of its own.
    /// </summary>
    public static string Screen()
    {
        // The numbers from the previous screen are dropped here.
        buttons.Clear();
        var lines = new List<string> { "== " + SceneManager.GetActiveScene().name + " ==" };
        var line = new List<string>();
        void EndLine()
        {
            if (line.Count > 0)
            {
                lines.Add(string.Join(" ", line));
                line.Clear();
            }
        }
        void Draw(GameObject gameObject)
        {
            // An inactive object is skipped together with its children, so the inactive row
            // templates print nothing and their buttons get no numbers.
            if (!gameObject.activeSelf)
            {
                return;
            }
            bool hasChildren = gameObject.transform.childCount > 0;
            // An object with children starts a new line and ends it after its subtree: a category
            // toggle with its marker prints as "[n] headwear (selected)" on a line of its own.
            if (hasChildren)
            {
                EndLine();
            }
            Button button = gameObject.GetComponent<Button>();
            if (button != null)
            {
                buttons.Add(button);
                line.Add("[" + buttons.Count + "]");
            }
            // Objects without an Image give null here rather than throwing.
            Sprite sprite = gameObject.GetComponent<Image>()?.sprite;
            if (sprite != null)
            {
                line.Add("<" + sprite.name + ">");
            }
            string text = gameObject.GetComponent<TextMeshProUGUI>()?.text;
            // Empty texts, such as the search field on AllItemsPage, add nothing to the line.
            if (!string.IsNullOrEmpty(text))
            {
                line.Add(text);
            }
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                Draw(gameObject.transform.GetChild(i).gameObject);
            }
            if (hasChildren)
            {
                EndLine();
            }
        }
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            Draw(root);
        }
        // Flushes whatever the last object left on the line.
        EndLine();
        return string.Join("\n", lines) + "\n";
    }

    /// <summary>
    /// Each scene builder runs after the new scene is made current and before the scene is woken,
    /// so every field set here is already in place when Awake runs, as it would be from a scene
    /// file.
    /// </summary>
    private static void WelcomePage()
    {
        Transform canvas = new GameObject("Canvas").transform;
        canvas.gameObject.AddComponent<LoadPlayerPrefs>().allTarkovItems = Items;
        // The buttons are added in this order, so they print as [1] Save, [2] Load, [3] Lootables
        // and [4] All items.
        Button save = AddButton("Save", canvas);
        Set(save.gameObject.AddComponent<SaveToJson>(), ("saveButton", save), ("allTarkovItems", Items));
        Button load = AddButton("Load", canvas);
        Set(load.gameObject.AddComponent<LoadFromJson>(), ("loadButton", load), ("lootableObjectList", Items));
        AddSceneButton("Lootables", Loader.Scene.LootablesPage, canvas);
        AddSceneButton("All items", Loader.Scene.AllItemsPage, canvas);
    }

    private static void LootablesPage()
    {
        Transform canvas = new GameObject("Canvas").transform;
        var page = canvas.gameObject.AddComponent<ScrollableListLootablesPage>();
        AddSceneButton("Back", Loader.Scene.WelcomePage, canvas);
        foreach (string category in Categories)
        {
            // The page names the facewear toggle and marker after face covers.
            string field = category == "facewear" ? "faceCover" : category;
            Button toggle = AddButton(category, canvas);
            GameObject marker = AddText("(selected)", toggle.transform).gameObject;
            var categorySelected = toggle.gameObject.AddComponent<CategorySelected>();
            Set(categorySelected, ("button", toggle), ("selected", marker));
            // Field names are derived from the category: "headwear" gives
            // "headwearCategorySelected" and "headwearCategory", while facewear gives
            // "faceCoverCategorySelected" and "facecoverCategory", because ToLower lowers the
            // whole name.
            Set(page, (field + "CategorySelected", marker), (field.ToLower() + "Category", categorySelected));
        }
        SetList(page, canvas, typeof(ListItemTemplateGenerateList));
    }

    private static void AllItemsPage()
    {
        Transform canvas = new GameObject("Canvas").transform;
        var page = canvas.gameObject.AddComponent<ScrollableListAllItemsPage>();
        AddSceneButton("Back", Loader.Scene.WelcomePage, canvas);
        // The search field is an empty text, so it takes no space on the printed screen.
        Set(page, ("searchTextField", AddText("", canvas)));
        SetList(page, canvas, typeof(ListItemTemplateGenerateList));
    }

    private static void LoadingScreen()
    {
        Transform canvas = new GameObject("Canvas").transform;
        AddText("Loading...", canvas);
        canvas.gameObject.AddComponent<LoaderCallback>();
    }

    /// <summary>The six category lists, and a content object holding the page's inactive row template.</summary>
    private static void SetList(MonoBehaviour page, Transform canvas, Type rowType)
    {
        // A new object is first placed under the current scene root, so it has to be moved under
        // the canvas.
        Transform content = new GameObject("Content").transform;
        content.SetParent(canvas);
        foreach (string category in Categories)
        {
            // For example "medicalItemsList"; every page load receives the same list objects that
            // Start filled.
            Set(page, (category + "ItemsList", categoryLists[category]));
        }
        // The template, the list content and the template parent are all the same object.
        Set(page, ("listItemTemplate", RowTemplate(rowType, content)), ("scrollableList", content), ("listItemTemplateParent", content));
    }

    /// <summary>An inactive row: icon, name, minus, count, plus and star, wired to a row component of rowType.</summary>
    public static GameObject RowTemplate(Type rowType, Transform parent)
    {
        var row = new GameObject(rowType.Name);
        row.transform.SetParent(parent);
        // Wake skips inactive objects, so the template's row component gets no Awake; only a copy
        // that is made active wakes.
        row.SetActive(false);
        var icon = new GameObject("Icon").AddComponent<Image>();
        icon.transform.SetParent(row.transform);
        TextMeshProUGUI nameText = AddText("", row.transform);
        Button subtract = AddButton("-", row.transform);
        TextMeshProUGUI countText = AddText("0", row.transform);
        Button add = AddButton("+", row.transform);
        // A null label gives a button with no text, named "Button", so the star prints only as its
        // sprite, as in "[7] <StarBlack>".
        Button star = AddButton(null, row.transform);
        var starImage = star.gameObject.AddComponent<Image>();
        starImage.sprite = StarBlack;
        // Each name must be a field of rowType; the same wiring serves any row type that declares
        // these fields.
        Set(row.AddComponent(rowType), ("listItemTemplate", row), ("listItemSprite", icon), ("listItemNameText", nameText),
            ("subtractCountButton", subtract), ("addCountButton", add), ("currentCountText", countText),
            ("starFavoriteImageButton", star), ("starFavoriteImageHolder", starImage),
            ("starFavoriteImageBlack", StarBlack), ("starFavoriteImageGold", StarGold));
        return row;
    }

    private static void AddSceneButton(string label, Loader.Scene target, Transform parent)
    {
        Button button = AddButton(label, parent);
        Set(button.gameObject.AddComponent<LoadSceneButton>(), ("button", button), ("target", target));
    }

    private static Button AddButton(string label, Transform parent)
    {
        var gameObject = new GameObject(label ?? "Button");
        gameObject.transform.SetParent(parent);
        if (label != null)
        {
            gameObject.AddComponent<TextMeshProUGUI>().text = label;
        }
        return gameObject.AddComponent<Button>();
    }

    private static TextMeshProUGUI AddText(string text, Transform parent)
    {
        var gameObject = new GameObject("Text");
        gameObject.transform.SetParent(parent);
        TextMeshProUGUI textComponent = gameObject.AddComponent<TextMeshProUGUI>();
        textComponent.text = text;
        return textComponent;
    }

    /// <summary>Sets serialized fields by name, as a scene file does.</summary>
    private static void Set(Component component, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
        {
            // GetField returns null for an unknown name, and SetValue on it then throws
            // NullReferenceException; private fields of base classes are not found by this lookup.
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        }
    }
}

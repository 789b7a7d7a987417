/*
 * Tests each job by driving the example's scenes in process: Start builds the welcome page, Press
 * clicks a button found by its label in the printed screen and runs frames, and the helpers parse
 * rows and counts out of that text. Each test gets a new temporary working directory with a fresh
 * item list, and in-memory PlayerPrefs are reset, because Example, Engine and PlayerPrefs keep
 * static state from one test to the next. Restart runs the example again in a separate process in
 * the same directory, so it sees only what was written to PlayerPrefs.txt.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// PlayerPrefs, the loaded scene and the working directory are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job, then the rules they rest on, through the example's scenes.</summary>
public class JobTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own directory.
    /// </summary>
    private readonly string directory = Directory.CreateTempSubdirectory().FullName;

    public JobTests()
    {
        // PlayerPrefs.txt, items.txt and savedPreferences.txt are all resolved against this
        // directory.
        Directory.SetCurrentDirectory(directory);
        // This replaces the in-memory values left by earlier tests; without it they would carry
        // over.
        PlayerPrefs.DeleteAll();
        // Mask is listed under two categories, so it is one asset that appears in two lists; Items
        // keeps the order Bandage, Cap, Mask, Bolts.
        File.WriteAllText("items.txt", "medical Bandage\nheadwear Cap\nheadwear Mask\nfacewear Mask\nbarter Bolts\n");
    }

    public void Dispose()
    {
        // Moves out of the directory first, so the one being deleted is not the working directory.
        Directory.SetCurrentDirectory(Path.GetTempPath());
        Directory.Delete(directory, true);
    }

    private static void Start() => Example.Start("items.txt");

    private static TarkovLootableObjectSO Item(string name) => Example.Items.Find(item => item.name == name);

    private static int ButtonNumber(string label, string row = null)
    {
        // With a row name, only that row's line is searched, for example "<blank> Cap [5] - 0 [6]
        // + [7] <StarBlack>".
        foreach (string line in Example.Screen().Split('\n').Where(line => row == null || line.StartsWith("<blank> " + row + " [")))
        {
            // Label "+" on that line gives 6, and "<Star" matches either star sprite.
            Match match = Regex.Match(line, @"\[(\d+)\] " + Regex.Escape(label));
            if (match.Success)
            {
                return int.Parse(match.Groups[1].Value);
            }
        }
        throw new InvalidOperationException("No button " + label + " on the screen");
    }

    private static void Press(string label, string row = null)
    {
        Example.Click(ButtonNumber(label, row));
        // Running frames lets any scene load the click asked for take place.
        Example.Run();
    }

    private static List<string> Rows(string screen = null) =>
        (screen ?? Example.Screen()).Split('\n').Where(line => line.StartsWith("<blank> ")).ToList();

    /// <summary>
    /// "&lt;blank&gt; " is 8 characters: in "&lt;blank&gt; Cap [5]" the text " [" starts at index
    /// 11, which leaves "Cap".
    /// </summary>
    private static List<string> RowNames() => Rows().Select(row => row.Substring(8, row.IndexOf(" [") - 8)).ToList();

    /// <summary>
    /// Last picks the final line when a name repeats, as Mask does on AllItemsPage.
    /// </summary>
    private static string Row(string name, string screen = null) => Rows(screen).Last(row => row.StartsWith("<blank> " + name + " ["));

    /// <summary>
    /// Reads the number between the "-" button and the next button.
    /// </summary>
    private static int Count(string name, string screen = null) => int.Parse(Regex.Match(Row(name, screen), @"\] - (\d+) \[").Groups[1].Value);

    /// <summary>Starts the example again in a new process, types the input and returns what it printed.</summary>
    private static string Restart(string input)
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.ArgumentList.Add(typeof(Example).Assembly.Location);
        start.ArgumentList.Add("items.txt");
        using Process process = Process.Start(start);
        process.StandardInput.Write(input);
        // Closing input makes ReadLine return null, so Main ends.
        process.StandardInput.Close();
        // Output is read before waiting, so a full output pipe cannot block the child process.
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    [Fact]
    public void Start_LoadsWelcomePageAndCopiesSavedPrefsOntoAssets()
    {
        PlayerPrefs.SetInt("CapCurrentCount", 4);
        PlayerPrefs.SetInt("CapFavorite", 1);
        Start();
        Assert.StartsWith("== WelcomePage ==\n[1] Save [2] Load [3] Lootables [4] All items\n", Example.Screen());
        Assert.Equal(4, Item("Cap").lootableItemsNeeded);
        Assert.True(Item("Cap").lootableItemFavorite);
        Assert.False(Item("Bolts").lootableItemFavorite);
    }

    [Fact]
    public void PageButtons_GoThroughLoadingScreenAndBack()
    {
        Start();
        Example.Click(ButtonNumber("Lootables"));
        var scenes = new List<string>();
        // Frames are run by hand to record the active scene after each one; Distinct then folds
        // repeated frames together.
        while (Engine.Pending)
        {
            Engine.RunFrame();
            scenes.Add(SceneManager.GetActiveScene().name);
        }
        Assert.Equal(new[] { "LoadingScreen", "LootablesPage" }, scenes.Distinct());
        Press("Back");
        Assert.Equal("WelcomePage", SceneManager.GetActiveScene().name);
        Press("All items");
        Assert.Equal("AllItemsPage", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LootablesPage_ListsCountedItemsStarredFirstThenByNameOnceEach()
    {
        // Cap has the lowest count but a star, so it comes first, and Bandage, with no count, is
        // not listed.
        PlayerPrefs.SetInt("BoltsCurrentCount", 2);
        PlayerPrefs.SetInt("MaskCurrentCount", 3);
        PlayerPrefs.SetInt("CapCurrentCount", 1);
        PlayerPrefs.SetInt("CapFavorite", 1);
        Start();
        Press("Lootables");
        Assert.Equal(new[] { "Cap", "Bolts", "Mask" }, RowNames());
        Assert.Equal(3, Count("Mask"));
    }

    [Fact]
    public void CategoryToggles_FilterTheListAndNoneSelectedShowsAll()
    {
        foreach (string name in new[] { "Bandage", "Bolts", "Cap", "Mask" })
        {
            PlayerPrefs.SetInt(name + "CurrentCount", 1);
        }
        Start();
        Press("Lootables");
        // Selected categories combine, and clearing them all shows every counted item again.
        Press("headwear");
        Assert.Contains("headwear (selected)", Example.Screen());
        Assert.Equal(new[] { "Cap", "Mask" }, RowNames());
        Press("barter");
        Assert.Equal(new[] { "Bolts", "Cap", "Mask" }, RowNames());
        Press("headwear");
        Assert.DoesNotContain("headwear (selected)", Example.Screen());
        Assert.Equal(new[] { "Bolts" }, RowNames());
        Press("barter");
        Assert.Equal(new[] { "Bandage", "Bolts", "Cap", "Mask" }, RowNames());
    }

    [Fact]
    public void AllItemsPage_ListsEveryItemOfEveryCategoryByName()
    {
        Start();
        Press("All items");
        // Mask appears twice, once for each category list that holds it.
        Assert.Equal(new[] { "Bandage", "Bolts", "Cap", "Mask", "Mask" }, RowNames());
    }

    [Fact]
    public void CountButtons_SaveTheCountAndItStaysAfterRestart()
    {
        Start();
        Press("All items");
        Press("+", "Cap");
        Press("+", "Cap");
        Assert.Equal(2, PlayerPrefs.GetInt("CapCurrentCount"));
        Press("-", "Cap");
        Assert.Equal(1, Count("Cap"));
        Assert.Equal(1, Item("Cap").lootableItemsNeeded);
        // The new process shows the count only if the earlier presses saved it to PlayerPrefs.txt.
        Assert.Equal(1, Count("Cap", Restart("click 4\n")));
    }

    [Fact]
    public void Count_StaysBetween0And500()
    {
        PlayerPrefs.SetInt("CapCurrentCount", 500);
        Start();
        Press("All items");
        Press("+", "Cap");
        Press("-", "Bandage");
        Assert.Equal(500, Count("Cap"));
        Assert.Equal(500, PlayerPrefs.GetInt("CapCurrentCount"));
        Assert.Equal(0, Count("Bandage"));
        Assert.Equal(0, Item("Bandage").lootableItemsNeeded);
    }

    [Fact]
    public void Star_TogglesGoldAndBlackAndIsSavedAs1Or0()
    {
        Start();
        Press("All items");
        Press("<Star", "Cap");
        Assert.EndsWith("<StarGold>", Row("Cap"));
        Assert.Equal(1, PlayerPrefs.GetInt("CapFavorite"));
        Press("<Star", "Cap");
        Assert.EndsWith("<StarBlack>", Row("Cap"));
        Assert.Equal(0, PlayerPrefs.GetInt("CapFavorite"));
    }

    [Fact]
    public void SearchRow_ChangesShowOnTheListRowOfTheSameItem()
    {
        Start();
        Transform canvas = SceneManager.GetActiveScene().GetRootGameObjects()[0].transform;
        GameObject template = Example.RowTemplate(typeof(ListItemTemplateSearchGenerateList), canvas);
        GameObject searchRow = UnityEngine.Object.Instantiate(template, canvas);
        // Activating the copy runs Awake; the item is assigned afterwards but before Run calls
        // Start.
        searchRow.SetActive(true);
        searchRow.GetComponent<ListItemTemplateSearchGenerateList>().tarkovLootableObjectSO = Item("Cap");
        Example.Run();
        // The search row is drawn on the welcome page, so its "+" and star are pressed there, and
        // All items then shows the effect on that item's list row.
        Press("+", "Cap");
        Press("<Star", "Cap");
        Press("All items");
        Assert.Equal(1, Count("Cap"));
        Assert.EndsWith("<StarGold>", Row("Cap"));
    }

    [Fact]
    public void Save_WritesEachItemAsNameCountStarInListOrder()
    {
        PlayerPrefs.SetInt("CapCurrentCount", 3);
        PlayerPrefs.SetInt("CapFavorite", 1);
        Start();
        Press("Save");
        // Mask is written once, in the order of Items.
        Assert.Equal("Bandage:0,False###Cap:3,True###Mask:0,False###Bolts:0,False", File.ReadAllText("savedPreferences.txt"));
    }

    [Fact]
    public void Load_ImportsIntoTheRowsAndTheyStayAfterReloadAndRestart()
    {
        File.WriteAllText("savedPreferences.txt", "Bandage:0,False###Cap:3,True###Mask:2,False###Bolts:0,False");
        Start();
        Press("Load");
        Press("Lootables");
        Press("Back");
        Press("Lootables");
        Assert.Equal(new[] { "Cap", "Mask" }, RowNames());
        Assert.Equal(3, Count("Cap"));
        Assert.EndsWith("<StarGold>", Row("Cap"));
        // Button 3 of the welcome page leads to Lootables.
        string restarted = Restart("click 3\n");
        Assert.Equal(3, Count("Cap", restarted));
        Assert.Equal(2, Count("Mask", restarted));
    }

    [Fact]
    public void Load_OfAnUnknownNameThrowsPartwayAndIsLogged()
    {
        File.WriteAllText("savedPreferences.txt", "Cap:3,True###Nope:1,False###Mask:2,False");
        Start();
        TextWriter standardOutput = Console.Out;
        var log = new StringWriter();
        // Debug.Log writes to the console, and the click event logs a listener's exception instead
        // of throwing it.
        Console.SetOut(log);
        try
        {
            Press("Load");
        }
        finally
        {
            Console.SetOut(standardOutput);
        }
        Assert.Contains("System.Exception", log.ToString());
        Assert.Equal(3, Item("Cap").lootableItemsNeeded);
        // Mask comes after the unknown name, so it is never imported.
        Assert.Equal(0, Item("Mask").lootableItemsNeeded);
        Assert.StartsWith("== WelcomePage ==", Example.Screen());
    }
}

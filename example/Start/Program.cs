// The start: does the engine's part for the boot scene. It registers the table of scenes, creates
// the boot object with the game's own components (as the boot scene holds them), runs frames until
// the first scene has loaded, and prints that scene and the player's values as the services hold
// them. Saves go under PERSISTENT_DATA_PATH.
using System;
using System.Linq;
using MrAsghar2;
using Sky.Audio;
using Sky.Tapsell;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>The build's scenes by build index; mission levels follow the named scenes.</summary>
    public static readonly string[] BuildScenes =
    {
        "sce_Boot", "sce_dastani_01", "sce_MainMenu", "sce_Minigame", "sce_NewGameMap",
        "sce_mapOne", "sce_mapTwo", "sce_mapThree", "sce_mapFour",
        "sce_level_09", "sce_level_10", "sce_level_11", "sce_level_12", "sce_level_13", "sce_level_14",
    };

    /// <summary>Creates the boot scene's objects; returns the game's context.</summary>
    public static MrAsgharContext Boot()
    {
        StubHost.SetBuildScenes(BuildScenes);
        var boot = new GameObject("Boot");
        boot.SetActive(false);
        boot.AddComponent<FadeInOutController>();
        boot.AddComponent<AudioContext2D>();
        // The store's Java side answers the object named AndroidBridge, which keeps itself across scenes.
        var store = new GameObject("AndroidBridge");
        store.AddComponent<InAppPurchases>().items = Enumerable.Range(0, 13)
            .Select(i => new StoreItems { id = "product_" + i, isConsumable = i < 10 }).ToArray();
        store.AddComponent<InAppPurchaseController>();
        boot.AddComponent<TapsellAdManager>();
        var context = boot.AddComponent<MrAsgharContext>();
        boot.SetActive(true);
        return context;
    }

    public static void Main()
    {
        Console.WriteLine("Saves in " + Application.persistentDataPath);
        bool firstRun = !new SaveLoadService().LoadProperty("FST", false);
        Console.WriteLine(firstRun ? "First run: the first-run values are granted and saved" : "Saved game found: nothing is granted");
        MrAsgharContext context = Boot();
        bool loaded = StubHost.RunUntil(() => SceneManager.GetActiveScene().name != "Boot", 30f);
        var props = context.playerPropertyService;
        Console.WriteLine("First scene: " + (loaded ? SceneManager.GetActiveScene().name : "(none)"));
        Console.WriteLine("coin " + props.GetItValue("coin") + ", energy " + props.GetItValue("energy")
            + ", fuel " + props.GetFatValue("fuel", 0f) + ", pChip " + props.GetItValue("pChip"));
    }
}

// The tests' fixture: the example's scenes on the engine stand-in, a new player each time.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    static Play() { Scenes.Setup(); }

    // a new player: an empty data folder, no save loaded, the clock running
    public static void Fresh()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "fg-tests", Guid.NewGuid().ToString("N"));
        GameData.gameSave = null;
        Time.timeScale = 1;
        Application.systemLanguage = SystemLanguage.English;
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Host.Frame();
    }

    // loads the menu scene as the game starts, and runs its first frame
    public static MenuControl Menu()
    {
        SceneManager.LoadScene(1);
        Host.Frame();
        return (MenuControl)Object.FindObjectOfType(typeof(MenuControl));
    }
}

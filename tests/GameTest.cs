using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program in its Start scene on a fresh PlayerPrefs file and plays it
/// through the host's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Engine.Reset();
        Engine.PrefsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        Program.Start();
    }

    public void Dispose() => File.Delete(Engine.PrefsFile);

    protected static GameData Save => GameManager.I.SaveGame;
    protected static string SaveData => PlayerPrefs.GetString("SaveData", "");

    protected static string Run(params string[] commands)
    {
        string screen = null;
        foreach (var command in commands) screen = Program.Run(command);
        return screen;
    }

    protected static bool Shown(string name) => GameObject.Find(name) != null;
    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected static string Text(string name) => Find<Text>(name).text;

    /// <summary>A new game named and waiting for its first phone call.</summary>
    protected static void NewGame() => Run("click StartButton", "wait 3", "type BarNameInput Joe's", "click OkButton");

    /// <summary>Saves a game at 1921, quarter 1, as changed, and opens it with the ResumeButton.</summary>
    protected static void Resume(Action<GameData> change = null)
    {
        NewGame();
        Save.Year = 1921;
        Save.Quarter = 1;
        change?.Invoke(Save);
        GameManager.I.saveManager.SaveData();
        SceneManager.LoadScene("Start");
        Run("wait 0.1", "click ResumeButton", "wait 3");
    }

    /// <summary>The amount and money of the summary row with that item, as "amount|money".</summary>
    protected static string Row(string item) => Program.OnScreen()
        .Select(g => g.GetComponent<SummaryLineItemUI>())
        .Where(r => r != null && r.itemText.text == item)
        .Select(r => r.amountText.text + "|" + r.moneyText.text)
        .Single();
}

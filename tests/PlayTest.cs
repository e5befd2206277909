using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs the play program's scenes with its own PlayerPrefs file and a fixed seed, and fails
/// on any error the game logs.
/// </summary>
public abstract class PlayTest : IDisposable
{
    static PlayTest()
    {
        Scenes.Register();
    }

    protected PlayTest()
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
        UnityEngine.Random.InitState(1);
        Debug.errors.Clear();
        Debug.logs.Clear();
        Application.quitRequested = false;
    }

    public void Dispose()
    {
        File.Delete(PlayerPrefs.FilePath);
        Assert.Empty(Debug.errors);
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static void Load(string scene)
    {
        SceneManager.LoadSceneNow(scene);
        Engine.RunUntilIdle();
    }

    protected static void Do(string command)
    {
        Assert.Null(Play.Command(command));
        Engine.RunUntilIdle();
    }

    protected static BattleField Field => Find<BattleField>("BattleField");

    /// <summary>Replaces the card at index with one from the pool of that card's id.</summary>
    protected static CardController Put(int index, string id)
    {
        Field.GetCardByIndex(index).DestroyCard();
        Engine.Frame();
        return Field.SpawnCard(index, id);
    }
}

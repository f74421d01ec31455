using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs the engine stand-in afresh on its own data folder, with the start's scenes and
/// no ad ready; it fails if the game's code threw.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        foreach (string name in new[] { "UNITY_ADS_READY", "ADCOLONY_READY", "ADCOLONY_AMOUNT", "CHARTBOOST_READY" })
        {
            Environment.SetEnvironmentVariable(name, null);
        }
        Engine.Reset(dataPath);
        Scenes.Register();
        GameManager.SetGameMode(GameManager.enGameMode.Arcade);
        GarageManager.SetUpgradeMode(false);
        SceneState.setInverseCamera(false);
        typeof(GuiInGarage).GetField("m_currentFreecoinLimit", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0f);
        typeof(GuiInGarage).GetField("m_currentFreecoinPercentage", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0.1f);
    }

    public void Dispose()
    {
        Exception[] thrown = Engine.exceptions.ToArray();
        Engine.Reset(dataPath);
        Directory.Delete(dataPath, true);
        Assert.Empty(thrown);
    }

    /// <summary>
    /// Opens the garage as the start does and runs its first frames.
    /// </summary>
    protected GuiInGarage OpenGarage()
    {
        Engine.LoadScene(Scenes.Garage);
        Engine.RunFrames(2);
        return UnityEngine.Object.FindObjectOfType<GuiInGarage>();
    }

    /// <summary>
    /// Loads a race scene and runs it into its countdown.
    /// </summary>
    protected RoarCar StartRace(string track = "road1")
    {
        Engine.LoadScene(track);
        Engine.RunFrames(2);
        return GameManager.instance.playerCar;
    }

    /// <summary>
    /// One of the start's input lines: press NAME, key KEYCODE, axis NAME VALUE, type TEXT, wait S.
    /// </summary>
    protected static void Input(string line)
    {
        Program.Run(line);
    }

    protected static bool Shown(string name)
    {
        return null != GameObject.Find(name);
    }

    /// <summary>
    /// Interstitials shown so far, AdMob's and Chartboost's.
    /// </summary>
    protected static int Interstitials()
    {
        return AdmobHandler.shownCount + ChartboostSDK.Chartboost.interstitialsShown;
    }

    protected static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<UILabel>().text;
    }

    /// <summary>
    /// Reads a field the scene holds, public or not.
    /// </summary>
    protected static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }
}

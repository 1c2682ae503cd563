using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds scenes through host/ in a fresh engine and PlayerPrefs folder and steps the loop in game
/// time.
/// </summary>
public static class Kit
{
    public static string NewData()
    {
        return Directory.CreateTempSubdirectory("game-test-").FullName;
    }

    public static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>A client scene on a new engine; data keeps PlayerPrefs across a restart.</summary>
    public static GameManager Client(string data = null, int port = 7777, int seed = 1)
    {
        EngineLoop.Reset(data ?? NewData());
        UnityEngine.Random.InitState(seed);
        GameManager gm = ClientScene.Build("localhost", port);
        EngineLoop.Frame(0.02f);
        return gm;
    }

    public static void Run(float seconds)
    {
        EngineLoop.Advance(seconds);
    }

    /// <summary>Steps frames until the condition holds; fails after maxSeconds of game time.</summary>
    public static void Until(Func<bool> condition, float maxSeconds = 30f, string what = "condition")
    {
        float end = Time.time + maxSeconds;
        while (!condition())
        {
            Assert.True(Time.time < end, "timed out waiting for " + what);
            EngineLoop.Frame(0.02f);
        }
    }

    public static void Click(Button button)
    {
        Assert.True(button.gameObject.activeInHierarchy && button.interactable, button.name + " is not clickable");
        button.onClick.Invoke();
    }
}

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

    /// <summary>A client scene on a new engine (with the master server's scene first when server is
    /// set); data keeps PlayerPrefs across a restart.</summary>
    public static GameManager Client(string data = null, int port = 7777, int seed = 1, bool server = false)
    {
        EngineLoop.Reset(data ?? NewData());
        UnityEngine.Random.InitState(seed);
        if (server)
            ServerScene.Build(port);
        GameManager gm = ClientScene.Build("localhost", port);
        EngineLoop.Frame(0.02f);
        return gm;
    }

    /// <summary>A client past the first-run panels: game type chosen, welcome closed.</summary>
    public static GameManager Menu(string data = null, int gameType = 1, int port = 7777, bool server = false)
    {
        GameManager gm = Client(data, port, 1, server);
        if (gm.gameTypePanel.panel.activeSelf)
        {
            Click(gm.gameTypePanel.btnGameTypes[gameType]);
            gm.firstRunPanel.Close();
        }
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

/// <summary>Plays the human seat of a single game as a player does: card clicks and the play button.</summary>
public static class Human
{
    public static void ClickCard(CardControl card)
    {
        card.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
    }

    /// <summary>One human move when it is the human's turn: a matching card clicked twice, else the
    /// play button; a suit is named when asked. Returns false when it was not the human's turn.</summary>
    public static bool Move(GameManager gm)
    {
        Table table = gm.Table();
        if (gm.suitSelector.gameObject.activeInHierarchy)
        {
            Kit.Click(gm.suitSelector.btnHearts);
            return true;
        }
        if (!table.isPlayerTurn || table.gameState == GameState.EndOfRound)
            return false;
        foreach (CardControl card in gm.hands[0].cardControls)
        {
            if (table.isCardMatch(card.card))
            {
                ClickCard(card);
                ClickCard(card);
                return true;
            }
        }
        Kit.Click(gm.gameBoardPanel.buttonPlay);
        return true;
    }

    /// <summary>Plays until the table reaches state (or a later end state).</summary>
    public static void PlayUntil(GameManager gm, GameState state, float maxSeconds = 600f)
    {
        Kit.Until(() =>
        {
            GameState s = gm.Table().gameState;
            if (s == state || s == GameState.EndOfGame)
                return true;
            Move(gm);
            return false;
        }, maxSeconds, state.ToString());
    }
}

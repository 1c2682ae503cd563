using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The master server's scene, built in code: MasterServer with its prefabs and its status UI (the
/// info texts, Restart and Stop buttons and the port field), linked as the inspector links them.
/// Everything is built under an inactive root, which is then activated, as a scene load wakes it;
/// MasterServer.Start starts the server on the first frame.
/// </summary>
public static class ServerScene
{
    public static MasterServer Build(int port)
    {
        GameObject root = Ui.Root("Server");
        GameObject prefabs = Ui.Root("Prefabs"); // never activated: the prefabs never wake

        MasterServer server = Ui.Obj(root, "MasterServer").AddComponent<MasterServer>();
        server.networkPort = port;
        server.minimumClientVersion = 1.0f; // the client host sets Application.version "1.0"
        server.remotePlayerPrefab = Prefab<RemotePlayer>(prefabs, "RemotePlayer");
        server.tablePrefab = Prefab<ServerTable>(prefabs, "ServerTable");
        server.openTablePrefab = Prefab<OpenTable>(prefabs, "OpenTable");

        GameObject canvas = Ui.Obj(root, "Canvas");
        canvas.AddComponent<Canvas>();
        server.info = Ui.Text(canvas, "info", "");
        server.info2 = Ui.Text(canvas, "info2", "");
        server.btnRestart = Ui.Button(canvas, "btnRestart", "Restart");
        server.btnStop = Ui.Button(canvas, "btnStop", "Stop");
        server.inputPort = Ui.Input(canvas, "inputPort", port.ToString());

        root.SetActive(true);
        return server;
    }

    static GameObject Prefab<T>(GameObject holder, string name) where T : Component
    {
        GameObject go = Ui.Obj(holder, name);
        go.AddComponent<T>();
        return go;
    }
}

using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's part: `client` builds the client scene, `server` the master server scene, in code,
/// then runs the engine loop with the console.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        if (args.Length == 0 || (args[0] != "client" && args[0] != "server"))
        {
            Console.Error.WriteLine("usage: Host client [--address A] [--port P] [--data DIR] | server [--port P] [--data DIR]");
            return 2;
        }
        string address = "localhost";
        int port = 7777;
        string data = Path.Combine(Directory.GetCurrentDirectory(), "data-" + args[0]);
        for (int i = 1; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--address") address = args[i + 1];
            else if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--data") data = args[i + 1];
        }

        EngineLoop.Reset(Path.GetFullPath(data));
        if (args[0] == "client")
            ClientScene.Build(address, port);
        else
            ServerScene.Build(port);
        EngineLoop.Run();
        return 0;
    }
}

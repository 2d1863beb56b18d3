using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Starts the game as the host does: a fresh engine, the Initializer object, frames until the first
/// screen is loaded. server null = an unused loopback port (no server); folder null = a new save folder.
/// Returns the persistentDataPath, to start again on the same save.
/// </summary>
public static class GameStart
{
    public static string Repo = FindRepo(AppContext.BaseDirectory);

    static string FindRepo(string dir) =>
        File.Exists(Path.Combine(dir, "Assembly-CSharp.csproj")) ? dir : FindRepo(Path.GetDirectoryName(dir));

    public static string Run(string server = null, string folder = null)
    {
        FrameDriver.Reset();
        FrameDriver.PersistentDataPath = folder ?? Directory.CreateTempSubdirectory("gamestart").FullName;
        FrameDriver.ResourcesFolder = Path.Combine(Repo, "src", "Resources");
        ServerData.address = server ?? "http://127.0.0.1:" + UnusedPort() + "/";
        new GameObject("Initializer").AddComponent<Initializer>();
        Assert.True(FrameDriver.RunUntil(() => SceneManager.GetActiveScene().name == "PlayerSearch"), "the start did not reach the first screen");
        return FrameDriver.PersistentDataPath;
    }

    public static int UnusedPort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }
}

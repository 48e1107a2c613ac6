/*
 * Boots the app under test for one test: each instance gets its own data folder, optionally starts
 * the in-process server on a loopback port, routes engine output into Log, then boots the host
 * against that port. Tests then drive it with command strings through Do, inspect scene objects
 * through Find, Get, Text and Box, and call Dispose to stop the server. Tests run one at a time
 * because they share static state such as Current and Engine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A run of the app through the host's scenes, with the server stand-in in-process on a free
// loopback port (offline: nothing listens there).
public sealed class App : IDisposable
{
    public readonly List<string> Log = new List<string>();
    public readonly string Data;
    readonly ApiServer.Server server;

    public App(bool online = true, Action<JsonObject> edit = null, string data = null)
    {
        // A fresh folder per instance unless the caller passes one, so saved photos and files from
        // one test don't show up in another.
        Data = data ?? Path.Combine(Path.GetTempPath(), "arcards-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Data);
        // The port is picked even when offline, so the booted URL always points at a loopback
        // port; offline nothing is bound to it, and requests fail.
        int port = FreePort();
        if (online)
        {
            var settings = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "appinfo.json"))).AsObject();
            // The edit callback changes only the "app" object, before the settings are written, so
            // the server reads the edited copy.
            if (edit != null) edit(settings["app"].AsObject());
            string file = Path.Combine(Data, "settings.json");
            File.WriteAllText(file, settings.ToJsonString());
            server = new ApiServer.Server(port, file, ServerLogPath);
            server.Start();
        }
        // Set before Boot so that output produced while booting is captured too.
        Engine.Output = Log.Add;
        Host.Boot("http://127.0.0.1:" + port + "/v1/", Data);
    }

    public static int FreePort()
    {
        // Port 0 lets the OS choose an unused port; the listener is stopped at once so the caller
        // can bind that port itself.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public string ServerLogPath { get { return Path.Combine(Data, "server-log.txt"); } }
    public string ServerLog { get { return File.Exists(ServerLogPath) ? File.ReadAllText(ServerLogPath) : string.Empty; } }
    public string Scene { get { return Application.loadedLevelName; } }
    public string Screen { get { return Host.Screen(); } }
    public void Do(params string[] commands) { foreach (var c in commands) Host.Run(c); }
    public void Open(string scene) { Engine.LoadLevel(scene); }
    public static GameObject Find(string name) { return GameObject.Find(name); }
    /// <summary>
    /// The named object must exist; if only the component is missing, the result is null, which the
    /// AR tests check for.
    /// </summary>
    public static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
    public string Text(string name) { return Get<UILabel>(name).text; }
    /// <summary>
    /// Null whenever no message box is open.
    /// </summary>
    public MsgBox Box { get { return UnityEngine.Object.FindObjectOfType<MsgBox>(); } }
    public void NoErrors() { Assert.Empty(Engine.Errors); }
    public void Dispose() { if (server != null) server.Stop(); }
}

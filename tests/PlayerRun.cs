using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the built player as a process with a command script and returns all it printed; and the helpers the tests share.
static class PlayerRun
{
    public const string Top = "{\"category\":\"13\",\"subcategory\":\"T恤\",\"skuId\":\"sku-top01\",\"dealPrice\":\"99.00\",\"texture\":\"http://server.example:8271/cloth/top01_tex.json\",\"model\":\"http://server.example:8271/cloth/top01_mesh.json\",\"user\":\"u001\",\"mutex\":\"\",\"brandId\":\"brand01\"}";

    // The output split at each echoed command: [0] is what start-up printed, [i] the i-th command and what it printed.
    public static string[] Sections(string output) => ("\n" + output.Replace("\r", "")).Split("\n> ");
    // The repo root (the tests live one folder below it).
    public static string Root([System.Runtime.CompilerServices.CallerFilePath] string here = "") => Path.GetDirectoryName(Path.GetDirectoryName(here));
    public static string Tmp() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "fitting-test-" + System.Guid.NewGuid().ToString("N"))).FullName;
    public static GameObject Go(string name, Transform parent = null) { var g = new GameObject(name); g.transform.SetParent(parent, false); return g; }
    public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Step(); }
    // body on a temp dir, env k = value(dir) or the dir; then k restored, stub server stopped, dir deleted.
    public static void InTmp(string k, System.Action<string> body, System.Func<string, string> value = null)
    {
        var dir = Tmp(); var keep = System.Environment.GetEnvironmentVariable(k);
        try { System.Environment.SetEnvironmentVariable(k, value?.Invoke(dir) ?? dir); body(dir); }
        finally { System.Environment.SetEnvironmentVariable(k, keep); StubServer.StubHost.Stop(); Directory.Delete(dir, true); }
    }

    // The engine and every TSingleton cleared, as at the program's start.
    public static void ResetAll()
    {
        Engine.Reset();
        foreach (System.Type t in typeof(LoadUI).Assembly.GetTypes().Where(t => t.BaseType is { IsGenericType: true } b && b.GetGenericTypeDefinition() == typeof(TSingleton<>)))
            t.BaseType.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    // body, in-process, with the app's data folder, a temp persistent folder (its argument), the stub server and the phone's user;
    // the scene is the body's to load. Everything is put back after it.
    public static void InApp(string user, System.Action<string> body)
    {
        string root = Root(), dir = Tmp();
        var env = new[] { "UNITY_DATA_PATH", "UNITY_PERSISTENT_PATH", "WWW_HOSTS" };
        var keep = env.Select(System.Environment.GetEnvironmentVariable).ToArray();
        ResetAll();
        try
        {
            System.Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(root, "Fitting", "Data"));
            System.Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", dir);
            int p = StubServer.StubHost.Start(Path.Combine(root, "stubs", "Server", "data"));
            System.Environment.SetEnvironmentVariable("WWW_HOSTS", $"server.example:8271=127.0.0.1:{p},assetserver.example=127.0.0.1:{p}");
            Phone.User = user;
            body(dir);
        }
        finally
        {
            StubServer.StubHost.Stop();
            Engine.Reset();
            for (int i = 0; i < env.Length; i++) System.Environment.SetEnvironmentVariable(env[i], keep[i]);
            Directory.Delete(dir, true);
        }
    }

    // A loopback server of the test's own: answer(path, n) gives the status and body of its n-th request (from 0).
    public static HttpListener Serve(System.Func<string, int, (int, string)> answer, out int port)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start(); port = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop();
        var l = new HttpListener();
        l.Prefixes.Add("http://127.0.0.1:" + port + "/");
        l.Start();
        new Thread(() =>
        {
            try
            {
                for (int n = 0; ; n++)
                {
                    var c = l.GetContext();
                    var (status, text) = answer(c.Request.Url.AbsolutePath, n);
                    c.Response.StatusCode = status;
                    c.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(text));
                    c.Response.Close();
                }
            }
            catch (System.Exception) { }
        }) { IsBackground = true }.Start();
        return l;
    }

    public static string Run(string args, string script)
    {
        var psi = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "player.dll") + " " + args)
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
            StandardOutputEncoding = System.Text.Encoding.UTF8, WorkingDirectory = Root(), StandardInputEncoding = new System.Text.UTF8Encoding(false),
        };
        using var p = Process.Start(psi);
        var err = p.StandardError.ReadToEndAsync();
        p.StandardInput.Write(script.Replace("\r", ""));
        p.StandardInput.Close();
        string output = p.StandardOutput.ReadToEnd();
        Assert.True(p.WaitForExit(120000), "player did not quit");
        return output + err.Result;
    }
}

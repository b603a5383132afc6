using System.Diagnostics;
using System.IO;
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

using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the built player as a process with a command script and returns all it printed.
static class PlayerRun
{
    public static string Run(string args, string script, [System.Runtime.CompilerServices.CallerFilePath] string here = "")
    {
        var psi = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "player.dll") + " " + args)
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
            StandardOutputEncoding = System.Text.Encoding.UTF8, WorkingDirectory = Path.GetDirectoryName(Path.GetDirectoryName(here)), StandardInputEncoding = new System.Text.UTF8Encoding(false),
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

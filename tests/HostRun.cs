// Runs the start (host/) as a user would: a process on its own save folder, commands in, printed text out.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

public static class HostRun
{
    static readonly string HostDll = typeof(Program).Assembly.Location;

    public static string NewSave() => Directory.CreateTempSubdirectory("game-save-").FullName;

    /// <summary>Starts the game on the save folder, sends the commands and "quit", and returns what it printed.</summary>
    public static string Run(string save, params string[] commands)
    {
        var psi = new ProcessStartInfo("dotnet", $"\"{HostDll}\" \"{save}\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = Path.GetDirectoryName(HostDll),
        };
        using var process = Process.Start(psi);
        Task<string> output = process.StandardOutput.ReadToEndAsync();
        Task<string> log = process.StandardError.ReadToEndAsync();
        foreach (string command in commands.Append("quit")) process.StandardInput.WriteLine(command);
        process.StandardInput.Close();
        if (!process.WaitForExit(180000)) { process.Kill(true); throw new TimeoutException(log.Result); }
        Log = log.Result;
        return output.Result;
    }

    /// <summary>The save folder's PlayerPrefs file: key to value.</summary>
    public static Dictionary<string, string> Prefs(string save) => File.ReadLines(Path.Combine(save, "PlayerPrefs.txt"))
        .Select(l => l.Split('\t')).Where(p => p.Length == 3).ToDictionary(p => p[1], p => p[2]);

    /// <summary>What the last run wrote to standard error (Debug.Log lines).</summary>
    public static string Log { get; private set; }
}

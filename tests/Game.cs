using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>The built example, played through its standard input and read from its screen lines.</summary>
internal sealed class Game : IDisposable
{
    private readonly Process _process;

    /// <param name="prefs">Saved values (key=value lines) to launch with, in a file of this game's own.</param>
    public Game(string prefs = "") : this(Path.GetTempFileName(), prefs)
    {
    }

    private Game(string prefsFile, string prefs)
    {
        PrefsFile = prefsFile;
        if (prefs != null) File.WriteAllText(prefsFile, prefs);
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        start.Environment["PLAYERPREFS"] = prefsFile;
        _process = Process.Start(start);
        Output = "";
        Read();
    }

    public string PrefsFile { get; }

    /// <summary>All that was printed at launch or by the last Do, its screen lines included.</summary>
    public string Output { get; private set; }

    public string this[string key] => Screen[key];

    private Dictionary<string, string> Screen { get; set; }

    public static string LaunchedDaysAgo(double days)
    {
        return "first_launch=" + DateTime.Now.AddDays(-days).Ticks + "\n";
    }

    /// <summary>Quits this game and launches it again with the values it saved.</summary>
    public Game Relaunch()
    {
        Dispose();
        return new Game(PrefsFile, null);
    }

    public Game Do(params string[] commands)
    {
        Output = "";
        foreach (string command in commands)
        {
            _process.StandardInput.WriteLine(command);
            Read();
        }
        return this;
    }

    /// <summary>The right step: climb when the next stair lies the way the player faces, else turn.</summary>
    public Game Step(int count = 1)
    {
        for (int i = 0; i < count; i++) Do(this["next"][0] == this["facing"][0] ? "climb" : "turn");
        return this;
    }

    public Game WrongStep()
    {
        return Do(this["next"][0] == this["facing"][0] ? "turn" : "climb");
    }

    private void Read()
    {
        var output = new StringBuilder();
        string line;
        do
        {
            line = _process.StandardOutput.ReadLine() ?? throw new InvalidOperationException("the game ended:\n" + output);
            output.AppendLine(line);
        } while (!line.StartsWith("screen:"));
        Output += output;
        Screen = line.Split(' ').Skip(1).Select(p => p.Split('=')).ToDictionary(p => p[0], p => p[1]);
    }

    public void Dispose()
    {
        if (_process.HasExited) return;
        _process.StandardInput.Close();
        _process.WaitForExit();
    }
}

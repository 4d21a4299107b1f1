using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Plays the game through the host, as a player would: each launch is a new process that reads
/// the commands and prints what happens. Launches of one GameRun share a progress folder.
/// </summary>
public class GameRun
{
    public readonly string prefsDir = Path.Combine(Path.GetTempPath(), "puzzle-tests", Guid.NewGuid().ToString("N"));
    public readonly Dictionary<string, string> environment = new Dictionary<string, string>();

    public GameRun(string prefs = null)
    {
        Directory.CreateDirectory(prefsDir);
        if (prefs != null)
            File.WriteAllText(PrefsFile, prefs);
    }

    public string PrefsFile => Path.Combine(prefsDir, "prefs.json");

    /// <summary>A run where the levels up to count are completed.</summary>
    public static GameRun WithCompleted(int count, string more = "") => WithStates(new string('1', count), more);

    /// <summary>A run whose levels have these states in order ('0' uncompleted, '1' completed, '2' skipped).</summary>
    public static GameRun WithStates(string states, string more = "")
    {
        var levels = new List<string>();
        for (int i = 0; i < states.Length; i++)
            levels.Add("{\\\"id\\\":\\\"" + (i + 1) + "\\\",\\\"s\\\":" + states[i] + ",}");
        return new GameRun("{\"Preset.Info\":\"{\\\"lvs\\\":[" + string.Join(",", levels) + "]}\"" + more + "}");
    }

    public string Launch(string commands)
    {
        var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        info.Environment["PLAYERPREFS_DIR"] = prefsDir;
        info.Environment["http_proxy"] = "http://127.0.0.1:9";
        info.Environment["LANG"] = "C.UTF-8";
        foreach (var pair in environment)
            info.Environment[pair.Key] = pair.Value;
        using Process process = Process.Start(info);
        var error = process.StandardError.ReadToEndAsync();
        process.StandardInput.Write(commands.Replace("; ", "\n") + "\n");
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        Assert.True(process.WaitForExit(60000), "the host did not end");
        Assert.DoesNotContain("error:", output + error.Result);
        return output;
    }

    public static string FirstScene(string output) => Regex.Match(output, @"scene: (\w+)").Groups[1].Value;

    /// <summary>The last line that `show` printed for the named object, or for the first one of that name below parent.</summary>
    public static string Line(string output, string name, string parent = null)
    {
        if (parent != null)
        {
            Match below = Regex.Match(output, @"^( *)" + Regex.Escape(parent) + @"( .*)?\n((\1 .*\n)*)", RegexOptions.Multiline);
            return below.Success ? Regex.Match(below.Groups[3].Value, @"^ *" + Regex.Escape(name) + @"( .*)?$", RegexOptions.Multiline).Value.Trim() : null;
        }
        MatchCollection matches = Regex.Matches(output, @"^ *" + Regex.Escape(name) + @"( .*)?$", RegexOptions.Multiline);
        return matches.Count == 0 ? null : matches[matches.Count - 1].Value.Trim();
    }
}

/*
 * Tests the console host end to end, and also the data builder. One test reads the example command
 * line from the README one folder above the tests, runs Program.Main on it with the console
 * captured, and checks what each step printed. The other test builds serialized data and checks
 * that empty array slots stay null and that a class referring to its own type stops nesting.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class HostTests
{
    /// <summary>
    /// CallerFilePath fills path at compile time with this source file's path, so the README is
    /// found next to the source tree rather than the build output.
    /// </summary>
    private static string Source([CallerFilePath] string path = "")
    {
        return path;
    }

    // The README's example, run by the host's own start: each step shows in what it prints.
    [Fact]
    public void ReadmeExampleRunsFromTitleToGameAndBack()
    {
        string readme = Path.Combine(Path.GetDirectoryName(Source()), "..", "README.md");
        // Takes the quoted argument of the first matching command. If nothing matches,
        // Groups[1].Value is empty and Main gets an empty string.
        string example = Regex.Match(File.ReadAllText(readme), "dotnet run --project host -- \"([^\"]+)\"").Groups[1].Value;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString()));
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Program.Main(new[] { example });
        }
        finally
        {
            // Restored in finally so that, if Main throws, later tests do not keep writing into
            // the StringWriter.
            Console.SetOut(console);
        }
        // Each piece after the first begins right after a newline followed by "> ", so an index
        // counts those markers in the output.
        string[] steps = output.ToString().Split("\n> ");
        Assert.Contains("ui: title, press a button | place: A00_TitleScreen", steps[2]);
        Assert.Matches("ui: game \\| place: A00_TitleScreen \\| player: \\(0.0, 0.0, -3.0\\)", steps[7]);
        Assert.Contains("player: (-4.5, 0.0, 3.0)", steps[9]);
        Assert.Contains("ui: inventory", steps[10]);
        Assert.Matches("place: A01_Cloitre(.|\\n)*saved: .*places_0.cos", steps[15]);
        Assert.Contains("sounds: Play_pnj_talk, Play_rune_new_alert", steps[17]);
        Assert.Contains("ui: journal", steps[18]);
        Assert.Contains("ui: game", steps[21]);
        Assert.Contains("ui: main menu", steps[23]);
        Assert.Contains("ui: title, press a button | place: A00_TitleScreen | player: none", steps[25]);
    }

    [Serializable]
    public class Link
    {
        public Link next;
    }

    // Data as the builder completes it: slots left empty stay empty, a class holding its own type ends.
    [Fact]
    public void SerializedDataKeepsEmptySlotsAndEndsOnItsOwnType()
    {
        TerminalDefinition def = Builder.Serialized(new TerminalDefinition { speechs = new TerminalDefinition.TerminalSpeech[2] });
        Assert.Null(def.speechs[0]);
        Assert.Equal("", def.linkTriggerName);

        Link link = Builder.Serialized(new Link());
        int depth = 0;
        for (; link.next != null; link = link.next)
        {
            depth++;
        }
        // The chain must be filled at least one level deep yet end within twenty levels.
        Assert.InRange(depth, 1, 20);
    }
}

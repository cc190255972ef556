using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The start: Unity's player for the game. Commands come from the arguments (separated by ';') or, without
// arguments, from standard input, one a line:
//   accept         accept the EULA of the splash screen
//   click X Y      click at the screen point (X, Y), from the bottom left of a 1920x1080 screen
//   move X Y       move the mouse to (X, Y)
//   press ACTION   press and release an input action (Journal, Inventory, Escape, Pause, Action, Valid...)
//   frames N       run N frames (60 a second)
//   quit           stop
public static class Program
{
    public static int Main(string[] args)
    {
        IEnumerable<string> commands = args.Length > 0 ? string.Join(" ", args).Split(';') : ReadLines(Console.In);
        GameHost.Start();
        GameHost.Frames(10);
        Console.WriteLine(GameHost.Describe());
        foreach (string line in commands)
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            if (!GameHost.Command(line) || StandIn.HasQuit)
            {
                break;
            }
            Console.WriteLine(GameHost.Describe());
        }
        return 0;
    }

    private static IEnumerable<string> ReadLines(TextReader reader)
    {
        for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
        {
            yield return line;
        }
    }
}

using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in world is one per process: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the host does, with its own data folder.
public static class Boot
{
    public const string NEW_GAME = "accept; frames 60; click 960 540; click 960 640; click 960 760; click 960 540; frames 120";

    public static void Start()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString()));
        GameHost.Start();
        GameHost.Frames(10);
    }

    // The commands, separated by ';', as the host takes them.
    public static void Run(string commands)
    {
        foreach (string command in commands.Split(';'))
        {
            GameHost.Command(command);
        }
    }

    // Title, new game on the first slot: the player stands at the start portal.
    public static GameController NewGame()
    {
        Start();
        Run(NEW_GAME);
        return GameController.GetInstance();
    }
}

// The start: plays Unity's part for the game's scripts. It builds the scenes, runs the frames and
// takes typed commands, one a line, then prints what changed that a player would see or the game
// saved.
using System;
using System.Collections.Generic;
using UnityEngine;

Scenes.Register();
Host.Load(args.Length > 0 ? args[0] : "StartScene");
Host.Frame();
var before = Commands.PrintChanges(new Dictionary<string, string>());
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    if (Console.IsInputRedirected)
    {
        Console.WriteLine("> " + line);
    }
    try
    {
        Commands.Run(line);
    }
    catch (Exception e)
    {
        Console.WriteLine("Can't run \"" + line.Trim() + "\": " + e.Message);
    }
    Host.Frame();
    before = Commands.PrintChanges(before);
}
Host.Quit();
Commands.PrintChanges(before);

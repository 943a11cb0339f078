using System;
using System.IO;

/// <summary>
/// The start: does the engine's part for the game's scripts and reads typed commands.
/// dotnet run --project example -- [--data DIR] [--seed N]
/// </summary>
static class Program
{
    static void Main(string[] args)
    {
        string data = "save";
        int? seed = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data") data = args[i + 1];
            else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
        }
        var game = new GameConsole(data, seed);
        string line;
        while (!game.Ended && (line = Console.ReadLine()) != null)
        {
            string output = game.Run(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
    }
}

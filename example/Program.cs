using System;
using UnityStandIn;

/// <summary>
/// Loads the scene named by the first argument and plays the commands read from standard input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Action build = args.Length > 0 ? Scenes.Get(args[0]) : null;
        if (build == null)
        {
            Console.WriteLine("usage: dotnet run --project example -- SCENE < commands.txt");
            Console.WriteLine("scenes: " + string.Join(", ", Scenes.Names));
            return 1;
        }

        Player.Load(build);
        Player.Run(Console.In);
        return 0;
    }
}
